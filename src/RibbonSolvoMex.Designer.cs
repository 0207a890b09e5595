namespace cysaLin
{
    partial class RibbonSolvoMex : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        public RibbonSolvoMex()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabSolvoMex = this.Factory.CreateRibbonTab();
            this.grpAccount = this.Factory.CreateRibbonGroup();
            this.btnLogin = this.Factory.CreateRibbonButton();
            this.btnLogout = this.Factory.CreateRibbonButton();
            this.grpPortal = this.Factory.CreateRibbonGroup();
            this.btnViewingReport = this.Factory.CreateRibbonButton();
            this.btnEditSignature = this.Factory.CreateRibbonButton();
            this.btnEmailTemplates = this.Factory.CreateRibbonButton();
            this.grpAbout = this.Factory.CreateRibbonGroup();
            this.btnAbout = this.Factory.CreateRibbonButton();
            this.btnHelp = this.Factory.CreateRibbonButton();
            this.btnCheckForUpdates = this.Factory.CreateRibbonButton();
            //
            // tabSolvoMex
            //
            this.tabSolvoMex.Groups.Add(this.grpAccount);
            this.tabSolvoMex.Groups.Add(this.grpPortal);
            this.tabSolvoMex.Groups.Add(this.grpAbout);
            this.tabSolvoMex.Label = "SolvoMex";
            this.tabSolvoMex.Name = "tabSolvoMex";
            //
            // grpAccount
            //
            this.grpAccount.Items.Add(this.btnLogin);
            this.grpAccount.Items.Add(this.btnLogout);
            this.grpAccount.Label = "Account";
            this.grpAccount.Name = "grpAccount";
            this.btnLogin.Label = "Login";
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnLogin_Click);
            this.btnLogout.Label = "Logout";
            this.btnLogout.Name = "btnLogout";
            this.btnLogout.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnLogout_Click);
            //
            // grpPortal
            //
            this.grpPortal.Items.Add(this.btnViewingReport);
            this.grpPortal.Items.Add(this.btnEditSignature);
            this.grpPortal.Items.Add(this.btnEmailTemplates);
            this.grpPortal.Label = "Portal";
            this.grpPortal.Name = "grpPortal";
            this.btnViewingReport.Label = "Viewing Report";
            this.btnViewingReport.Name = "btnViewingReport";
            this.btnViewingReport.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnViewingReport_Click);
            this.btnEditSignature.Label = "Edit Signature";
            this.btnEditSignature.Name = "btnEditSignature";
            this.btnEditSignature.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnEditSignature_Click);
            this.btnEmailTemplates.Label = "Email Templates";
            this.btnEmailTemplates.Name = "btnEmailTemplates";
            this.btnEmailTemplates.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnEmailTemplates_Click);
            //
            // grpAbout
            //
            this.grpAbout.Items.Add(this.btnAbout);
            this.grpAbout.Items.Add(this.btnHelp);
            this.grpAbout.Items.Add(this.btnCheckForUpdates);
            this.grpAbout.Label = "About";
            this.grpAbout.Name = "grpAbout";
            this.btnAbout.Label = "About SolvoMex";
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnAbout_Click);
            this.btnHelp.Label = "Help";
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnHelp_Click);
            this.btnCheckForUpdates.Label = "Check for Updates";
            this.btnCheckForUpdates.Name = "btnCheckForUpdates";
            this.btnCheckForUpdates.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnCheckForUpdates_Click);
            //
            // RibbonSolvoMex
            //
            this.Name = "RibbonSolvoMex";
            this.RibbonType = "Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.tabSolvoMex);
        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabSolvoMex;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpAccount;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnLogin;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnLogout;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpPortal;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnViewingReport;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnEditSignature;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnEmailTemplates;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnHelp;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnCheckForUpdates;
    }
}
