using System;

namespace cysaLin.Objects
{
    public class NewsLetterManager
    {
        /// <summary>
        /// The newsletter a composer's worker puts into its mail (MailComposer.SetHtml reads it on
        /// the same thread), its sessions shown as previews. Per thread, so composers working at
        /// the same time do not take each other's.
        /// </summary>
        [ThreadStatic]
        internal static string NewsLetterBody;

        public static string getNewsLetterInMailBody()
        {
            return NewsLetterBody;
        }
    }
}
