using System;
using cysaLin.Objects;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace cysaLin
{
    /// <summary>
    /// The add-in as Outlook loads it: prepares the shared configuration, signs in, checks for
    /// updates, and gives every new compose window its MailComposer.
    /// </summary>
    public partial class ThisAddIn
    {
        /// <summary>
        /// The Outlook the add-in runs in.
        /// </summary>
        public static Outlook.Application outlookApp;

        /// <summary>
        /// Mail merge: copies go out at once (true) or are deferred to DeferredTime (false).
        /// </summary>
        public static bool SendNow = true;

        /// <summary>
        /// Mail merge: copies per batch; 0 or less sends without batches.
        /// </summary>
        public static int DeferredMailBunch = 0;

        /// <summary>
        /// Mail merge: minutes between two batches.
        /// </summary>
        public static int DeferredMailInterval = 0;

        /// <summary>
        /// Mail merge: when deferred copies go out; each full batch moves it on by the interval.
        /// </summary>
        public static DateTime DeferredTime { get; set; }

        /// <summary>
        /// Checks for an update every Config.UpdaterInterval minutes.
        /// </summary>
        private System.Windows.Forms.Timer updateTimer;

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {
            outlookApp = this.Application;
            Config.HostApplication = this.Application;
            Config.MailComposerConfigrationList = new System.Collections.Generic.List<MailComposerConfigration>();
            this.Application.Inspectors.NewInspector += new Outlook.InspectorsEvents_NewInspectorEventHandler(this.Inspectors_NewInspector);
            this.Application.ItemSend += new Outlook.ApplicationEvents_11_ItemSendEventHandler(this.Application_ItemSend);
            LoginManager.Instance.AutoLogin(false);
            updateTimer = new System.Windows.Forms.Timer();
            updateTimer.Interval = Config.UpdaterInterval * 60 * 1000;
            updateTimer.Tick += delegate { Common.CheckUpdates(); };
            updateTimer.Start();
        }

        /// <summary>
        /// A new mail window gets its configuration and its composer.
        /// </summary>
        private void Inspectors_NewInspector(Outlook.Inspector Inspector)
        {
            Outlook.MailItem mailItem = Inspector.CurrentItem as Outlook.MailItem;
            if (mailItem == null)
            {
                return;
            }
            MailComposerConfigration configration = new MailComposerConfigration();
            configration.MailComposerGuid = Guid.NewGuid();
            configration.ComposerMailItem = mailItem;
            Config.MailComposerConfigrationList.Add(configration);
            Config.QueueMailComposerIds.Enqueue(configration.MailComposerGuid);
            try
            {
                configration.MailComposerObject = new MailComposer(Inspector, configration.MailComposerGuid);
            }
            catch (Exception ex)
            {
                Config.MailComposerConfigrationList.Remove(configration);
                Common.ShowException(ex);
            }
        }

        /// <summary>
        /// A mail goes out: its composer has its say first.
        /// </summary>
        private void Application_ItemSend(object Item, ref bool Cancel)
        {
            MailComposerConfigration configration = Config.MailComposerConfigrationList.Find(c => c.ComposerMailItem == Item);
            if (configration != null && configration.MailComposerObject != null)
            {
                configration.MailComposerObject.ItemSend(ref Cancel);
            }
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
            updateTimer.Dispose();
            Config.Dispose();
        }

        #region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        #endregion
    }
}
