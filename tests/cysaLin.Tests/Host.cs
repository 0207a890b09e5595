using System;
using System.IO;
using Microsoft.Office.Tools.Outlook;
using Outlook = Microsoft.Office.Interop.Outlook;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace cysaLin.Tests
{
    /// <summary>
    /// Starts the add-in once, as the host program does, with every state file in a fresh
    /// folder of its own.
    /// </summary>
    public static class Host
    {
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "solvomex-tests-" + Guid.NewGuid().ToString("N"));
        private static Outlook.Application outlook;

        static Host()
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("SOLVOMEX_OUTLOOK_STORE", Path.Combine(Folder, "OutlookStore.xml"));
            Environment.SetEnvironmentVariable("SOLVOMEX_BROWSER_LOG", Path.Combine(Folder, "browser.log"));
            Environment.SetEnvironmentVariable("SOLVOMEX_SERVER_DATA", Path.Combine(Folder, "ServerData.xml"));
        }

        /// <summary>The stand-in Outlook with the add-in loaded into it.</summary>
        public static Outlook.Application Outlook
        {
            get
            {
                if (outlook == null)
                {
                    outlook = new Outlook.Application();
                    new ThisAddIn(new Factory()).StartUp(outlook);
                }
                return outlook;
            }
        }

        /// <summary>A new mail in its compose window, as New Mail opens it.</summary>
        public static Outlook.MailItem NewMail()
        {
            var mail = (Outlook.MailItem)Outlook.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);
            mail.Display();
            return mail;
        }
    }
}
