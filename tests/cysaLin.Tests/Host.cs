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

        /// <summary>Starts the add-in if needed, then signs in again from the user's saved
        /// session as a new start does: every manager loads afresh.</summary>
        public static void SignIn(string username)
        {
            var outlook = Outlook;
            SavedSession.SavedSession.Write(username);
            foreach (var type in typeof(cysaLin.Objects.LoginManager).Assembly.GetTypes())
            {
                var instance = type.GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
                if (instance != null && instance.FieldType == type) instance.SetValue(null, null);
            }
            cysaLin.Objects.Config.LastSelectedSignatureId = 0;
            cysaLin.Objects.LoginManager.Instance.AutoLogin(false);
        }

        /// <summary>The composer of a mail's window.</summary>
        public static cysaLin.Objects.MailComposer ComposerOf(Outlook.MailItem mail)
        {
            return cysaLin.Objects.Config.MailComposerConfigrationList.Find(c => c.ComposerMailItem == mail).MailComposerObject;
        }

        /// <summary>A control of the mail window's SolvoMex toolbar, by its caption or tag.</summary>
        public static T Toolbar<T>(Outlook.MailItem mail, string name) where T : Microsoft.Office.Core.CommandBarControl
        {
            foreach (Microsoft.Office.Core.CommandBarControl c in mail.GetInspector.CommandBars["SolvoMex Toolbar"].Controls)
            {
                if (c.Tag == name || c.Caption == name) return (T)c;
            }
            throw new ArgumentException(name);
        }

        /// <summary>Picks the combo entry with that text, as the user does.</summary>
        public static void Choose(Microsoft.Office.Core.CommandBarComboBox combo, string text)
        {
            for (int i = 1; i <= combo.ListCount; i++)
            {
                if (combo.get_List(i) == text) { combo.Choose(i); return; }
            }
            throw new ArgumentException(text);
        }

        /// <summary>The pages the browser was asked for.</summary>
        public static string[] BrowserPages()
        {
            return File.Exists(SHDocVw.InternetExplorer.LogPath) ? File.ReadAllLines(SHDocVw.InternetExplorer.LogPath) : new string[0];
        }

        /// <summary>Runs test with the services stand-in's data changed so, then puts the data
        /// back as it was.</summary>
        public static void WithServerData(Action<ServerStandIn.ServerDataSet> change, Action test)
        {
            var before = ServerStandIn.ServerData.Snapshot();
            var data = ServerStandIn.ServerData.Snapshot();
            change(data);
            WriteServerData(data);
            try
            {
                test();
            }
            finally
            {
                WriteServerData(before);
            }
        }

        private static void WriteServerData(ServerStandIn.ServerDataSet data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ServerStandIn.ServerData.WorkingFile));
            var settings = new System.Xml.XmlWriterSettings { Indent = true, NewLineHandling = System.Xml.NewLineHandling.Entitize };
            using (var writer = System.Xml.XmlWriter.Create(ServerStandIn.ServerData.WorkingFile, settings))
            {
                new System.Xml.Serialization.XmlSerializer(typeof(ServerStandIn.ServerDataSet)).Serialize(writer, data);
            }
            ServerStandIn.ServerData.Reload();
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
