namespace cysaLin
{
    partial class RibbonMailComposer : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        public RibbonMailComposer()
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
            this.grpContent = this.Factory.CreateRibbonGroup();
            this.ddlSession = this.Factory.CreateRibbonDropDown();
            this.grpSignature = this.Factory.CreateRibbonGroup();
            this.ddlSignature = this.Factory.CreateRibbonDropDown();
            this.btnRemoveSignature = this.Factory.CreateRibbonButton();
            //
            // tabSolvoMex
            //
            this.tabSolvoMex.Groups.Add(this.grpContent);
            this.tabSolvoMex.Groups.Add(this.grpSignature);
            this.tabSolvoMex.Label = "SolvoMex";
            this.tabSolvoMex.Name = "tabSolvoMex";
            //
            // grpContent
            //
            this.grpContent.Items.Add(this.ddlSession);
            this.grpContent.Label = "Content";
            this.grpContent.Name = "grpContent";
            this.ddlSession.Label = "Inserted content";
            this.ddlSession.Name = "ddlSession";
            this.ddlSession.Enabled = false;
            //
            // grpSignature
            //
            this.grpSignature.Items.Add(this.ddlSignature);
            this.grpSignature.Items.Add(this.btnRemoveSignature);
            this.grpSignature.Label = "Signature";
            this.grpSignature.Name = "grpSignature";
            this.ddlSignature.Label = "Banner";
            this.ddlSignature.Name = "ddlSignature";
            this.ddlSignature.SelectionChanged += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.ddlSignature_SelectionChanged);
            this.btnRemoveSignature.Label = "Remove Signature";
            this.btnRemoveSignature.Name = "btnRemoveSignature";
            this.btnRemoveSignature.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnRemoveSignature_Click);
            //
            // RibbonMailComposer
            //
            this.Name = "RibbonMailComposer";
            this.RibbonType = "Microsoft.Outlook.Mail.Compose";
            this.Tabs.Add(this.tabSolvoMex);
        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tabSolvoMex;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpContent;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown ddlSession;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup grpSignature;
        internal Microsoft.Office.Tools.Ribbon.RibbonDropDown ddlSignature;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnRemoveSignature;
    }
}
