using System;
using System.IO;
using Microsoft.Office.Tools.Outlook;
using Outlook = Microsoft.Office.Interop.Outlook;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace cysaLin.Tests
{
    /// <summary>
    /// Every test class starts from a clean test home (test.runsettings gives the tests a home
    /// of their own): no registry keys, saved session, log or stand-in state.
    /// </summary>
    public abstract class AddInTest
    {
        static AddInTest()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            if (home == null || !home.Contains("solvomex-test-home"))
            {
                throw new InvalidOperationException("Run the tests with test.runsettings.");
            }
            foreach (string folder in new[] { ".mono", ".local", ".config" })
            {
                if (Directory.Exists(Path.Combine(home, folder))) Directory.Delete(Path.Combine(home, folder), true);
            }
        }
    }

    /// <summary>
    /// Starts the add-in once, as the host program does.
    /// </summary>
    public static class Host
    {
        private static Outlook.Application outlook;

        /// <summary>The stand-in Outlook with the add-in loaded into it, signed in through the
        /// normal user's saved session.</summary>
        public static Outlook.Application Outlook
        {
            get
            {
                if (outlook == null)
                {
                    SavedSession.SavedSession.Write("normal.user");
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
