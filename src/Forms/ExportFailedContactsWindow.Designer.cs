namespace cysaLin.Forms
{
    partial class ExportFailedContactsWindow
    {
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraGrid.GridControl grdContacts;
        private DevExpress.XtraGrid.Views.Grid.GridView grdContactsView;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnFailedContactsFirstName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnFailedContactsLastName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnFailedContactsEmail;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnFailedContactsCompany;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.grdContacts = new DevExpress.XtraGrid.GridControl();
            this.grdContactsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridColumnFailedContactsFirstName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnFailedContactsLastName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnFailedContactsEmail = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnFailedContactsCompany = new DevExpress.XtraGrid.Columns.GridColumn();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.grdContacts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(480, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "The following contacts already exist in SolvoMex and were not exported:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grdContacts
            // 
            this.grdContacts.EmbeddedNavigator.Name = "";
            this.grdContacts.Location = new System.Drawing.Point(0, 32);
            this.grdContacts.MainView = this.grdContactsView;
            this.grdContacts.Name = "grdContacts";
            this.grdContacts.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.grdContacts.Size = new System.Drawing.Size(552, 254);
            this.grdContacts.TabIndex = 1;
            this.grdContacts.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdContactsView});
            // 
            // grdContactsView
            // 
            this.grdContactsView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnFailedContactsEmail,
            this.gridColumnFailedContactsFirstName,
            this.gridColumnFailedContactsLastName,
            this.gridColumnFailedContactsCompany});
            this.grdContactsView.GridControl = this.grdContacts;
            this.grdContactsView.Name = "grdContactsView";
            this.grdContactsView.OptionsView.ShowGroupPanel = false;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // gridColumnFailedContactsFirstName
            // 
            this.gridColumnFailedContactsFirstName.Caption = "First name";
            this.gridColumnFailedContactsFirstName.FieldName = "First_Name";
            this.gridColumnFailedContactsFirstName.Name = "gridColumnFailedContactsFirstName";
            this.gridColumnFailedContactsFirstName.OptionsColumn.AllowEdit = false;
            this.gridColumnFailedContactsFirstName.OptionsColumn.ReadOnly = true;
            this.gridColumnFailedContactsFirstName.Visible = true;
            this.gridColumnFailedContactsFirstName.VisibleIndex = 1;
            this.gridColumnFailedContactsFirstName.Width = 115;
            // 
            // gridColumnFailedContactsLastName
            // 
            this.gridColumnFailedContactsLastName.Caption = "Last name";
            this.gridColumnFailedContactsLastName.FieldName = "Last_Name";
            this.gridColumnFailedContactsLastName.Name = "gridColumnFailedContactsLastName";
            this.gridColumnFailedContactsLastName.OptionsColumn.AllowEdit = false;
            this.gridColumnFailedContactsLastName.OptionsColumn.ReadOnly = true;
            this.gridColumnFailedContactsLastName.Visible = true;
            this.gridColumnFailedContactsLastName.VisibleIndex = 2;
            this.gridColumnFailedContactsLastName.Width = 118;
            // 
            // gridColumnFailedContactsEmail
            // 
            this.gridColumnFailedContactsEmail.Caption = "Email address";
            this.gridColumnFailedContactsEmail.FieldName = "Email1";
            this.gridColumnFailedContactsEmail.Name = "gridColumnFailedContactsEmail";
            this.gridColumnFailedContactsEmail.OptionsColumn.AllowEdit = false;
            this.gridColumnFailedContactsEmail.OptionsColumn.ReadOnly = true;
            this.gridColumnFailedContactsEmail.Visible = true;
            this.gridColumnFailedContactsEmail.VisibleIndex = 0;
            this.gridColumnFailedContactsEmail.Width = 168;
            // 
            // gridColumnFailedContactsCompany
            // 
            this.gridColumnFailedContactsCompany.Caption = "Company";
            this.gridColumnFailedContactsCompany.FieldName = "Company";
            this.gridColumnFailedContactsCompany.Name = "gridColumnFailedContactsCompany";
            this.gridColumnFailedContactsCompany.OptionsColumn.AllowEdit = false;
            this.gridColumnFailedContactsCompany.OptionsColumn.ReadOnly = true;
            this.gridColumnFailedContactsCompany.Visible = true;
            this.gridColumnFailedContactsCompany.VisibleIndex = 3;
            this.gridColumnFailedContactsCompany.Width = 137;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(240, 304);
            this.btnClose.Name = "btnClose";
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "&Close";
            // 
            // ExportFailedContactsWindow
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(554, 344);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.grdContacts);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportFailedContactsWindow";
            this.Text = "Export result";
            ((System.ComponentModel.ISupportInitialize)(this.grdContacts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
