using System.Collections.Specialized;

namespace cysaLin.Objects
{
    public class EncryptedNameValueCollection : NameValueCollection
    {
        public EncryptedNameValueCollection(NameValueCollection col) : base(col) { }

        /// <summary>
        ///  Note that this will return null if the key does not exist.
        /// </summary>
        public override string Get(string name)
        {
            string val = null;
            // Not efficient but convinient. Since this class is 
            // for sending data via HTTP there's probably not going
            // to be a huge number of items.
            string encKey = null;

            // Keys are stored encrypted, so each lookup decrypts every key and compares it with
            // the plain name. The comparison is case-sensitive and the first match wins.
            foreach (string key in AllKeys)
            {
                if (name == Common.Decrypt(key))
                {
                    encKey = key;
                    break;
                }
            }

            if (encKey != null)
            {
                string encVal = base.Get(encKey);
                if (encVal != null)
                {
                    val = Common.Decrypt(encVal);
                }
            }

            return val;
        }
    }
}
