namespace cysaLin.Forms
{
    partial class ImportContactsVerificationWindow
    {
        private System.Data.DataTable tblContacts;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailRemove;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailFirstName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailLastName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailEmail;
        private DevExpress.XtraGrid.GridControl grdContacts;
        private DevExpress.XtraGrid.Views.Grid.GridView grdContactsView;
        private System.Windows.Forms.Label lblContacts;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing == true)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblContacts = new System.Windows.Forms.Label();
            this.grdContacts = new DevExpress.XtraGrid.GridControl();
            this.grdContactsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnSendEmailRemove = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridColumnSendEmailFirstName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSendEmailLastName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSendEmailEmail = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdContacts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(296, 296);
            this.btnCancel.Name = "btnCancel";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(184, 296);
            this.btnOk.Name = "btnOk";
            // 
            // lblContacts
            // 
            this.lblContacts.Location = new System.Drawing.Point(8, 9);
            this.lblContacts.Name = "lblContacts";
            this.lblContacts.Size = new System.Drawing.Size(536, 25);
            this.lblContacts.TabIndex = 0;
            this.lblContacts.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grdContacts
            // 
            this.grdContacts.EmbeddedNavigator.Name = "";
            this.grdContacts.Location = new System.Drawing.Point(0, 34);
            this.grdContacts.MainView = this.grdContactsView;
            this.grdContacts.Name = "grdContacts";
            this.grdContacts.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.grdContacts.Size = new System.Drawing.Size(552, 254);
            this.grdContacts.TabIndex = 0;
            this.grdContacts.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdContactsView});
            // 
            // grdContactsView
            // 
            this.grdContactsView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnSendEmailRemove,
            this.gridColumnSendEmailFirstName,
            this.gridColumnSendEmailLastName,
            this.gridColumnSendEmailEmail});
            this.grdContactsView.GridControl = this.grdContacts;
            this.grdContactsView.Name = "grdContactsView";
            this.grdContactsView.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumnSendEmailRemove
            // 
            this.gridColumnSendEmailRemove.Caption = "Remove";
            this.gridColumnSendEmailRemove.ColumnEdit = this.repositoryItemCheckEdit1;
            this.gridColumnSendEmailRemove.FieldName = "Remove";
            this.gridColumnSendEmailRemove.Name = "gridColumnSendEmailRemove";
            this.gridColumnSendEmailRemove.Visible = true;
            this.gridColumnSendEmailRemove.VisibleIndex = 0;
            this.gridColumnSendEmailRemove.Width = 67;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // gridColumnSendEmailFirstName
            // 
            this.gridColumnSendEmailFirstName.Caption = "First name";
            this.gridColumnSendEmailFirstName.FieldName = "First_Name";
            this.gridColumnSendEmailFirstName.Name = "gridColumnSendEmailFirstName";
            this.gridColumnSendEmailFirstName.OptionsColumn.AllowEdit = false;
            this.gridColumnSendEmailFirstName.OptionsColumn.ReadOnly = true;
            this.gridColumnSendEmailFirstName.Visible = true;
            this.gridColumnSendEmailFirstName.VisibleIndex = 1;
            this.gridColumnSendEmailFirstName.Width = 117;
            // 
            // gridColumnSendEmailLastName
            // 
            this.gridColumnSendEmailLastName.Caption = "Last name";
            this.gridColumnSendEmailLastName.FieldName = "Last_Name";
            this.gridColumnSendEmailLastName.Name = "gridColumnSendEmailLastName";
            this.gridColumnSendEmailLastName.OptionsColumn.AllowEdit = false;
            this.gridColumnSendEmailLastName.OptionsColumn.ReadOnly = true;
            this.gridColumnSendEmailLastName.Visible = true;
            this.gridColumnSendEmailLastName.VisibleIndex = 2;
            this.gridColumnSendEmailLastName.Width = 132;
            // 
            // gridColumnSendEmailEmail
            // 
            this.gridColumnSendEmailEmail.Caption = "Email address";
            this.gridColumnSendEmailEmail.FieldName = "Email";
            this.gridColumnSendEmailEmail.Name = "gridColumnSendEmailEmail";
            this.gridColumnSendEmailEmail.OptionsColumn.AllowEdit = false;
            this.gridColumnSendEmailEmail.OptionsColumn.ReadOnly = true;
            this.gridColumnSendEmailEmail.Visible = true;
            this.gridColumnSendEmailEmail.VisibleIndex = 3;
            this.gridColumnSendEmailEmail.Width = 215;
            // 
            // ImportContactsVerificationWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(554, 336);
            this.Controls.Add(this.grdContacts);
            this.Controls.Add(this.lblContacts);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportContactsVerificationWindow";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this.lblContacts, 0);
            this.Controls.SetChildIndex(this.grdContacts, 0);
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            ((System.ComponentModel.ISupportInitialize)(this.grdContacts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
