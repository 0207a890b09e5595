using System.Resources;

namespace cysaLin.Objects
{
    /// <summary>
    /// The add-in's texts (Properties/Strings.resx), read by key.
    /// </summary>
    public class AddinResourceManager
    {
        /// <summary>
        /// The base name is the resource's full name in this assembly; an unknown key gives null,
        /// not an exception.
        /// </summary>
        private static readonly ResourceManager strings =
            new ResourceManager("cysaLin.Properties.Strings", typeof(AddinResourceManager).Assembly);

        private AddinResourceManager()
        {
        }

        public static string GetString(string key)
        {
            return strings.GetString(key);
        }
    }
}
