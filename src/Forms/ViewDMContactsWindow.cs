using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using cysaLin.ContactsService;
using cysaLin.Exceptions;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    /// <summary>
    /// Lists the user's SolvoMex contacts, each with a tick to e-mail it and one to add it to the
    /// address book; the caller reads the Selection properties after an OK result. In import
    /// mode (viewMode false) only the address book tick is offered.
    /// </summary>
    public class ViewDMContactsWindow : BaseDialogForm
    {
        private readonly bool viewMode;
        private DataTable tblContacts;

        private DevExpress.XtraGrid.GridControl grdContacts;
        private DevExpress.XtraGrid.Views.Grid.GridView grdContactsView;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmail;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnAddToAB;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnFirstName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnLastName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnCompany;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnTitle;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnEmail;
        private System.Windows.Forms.Label lblContacts;
        private System.Windows.Forms.Panel pnlButtons;
        private SimpleButton btnOk;
        private SimpleButton btnCancel;
        protected SimpleButton btnExportContact;
        protected SimpleButton btnImportContact;

        public ViewDMContactsWindow(bool viewMode)
        {
            this.viewMode = viewMode;
            // This must run before the column changes and LoadContacts below, which use the
            // controls it creates.
            InitializeComponent();

            tblContacts = new DataTable("Contacts");
            // These names must match the grid columns' FieldName values and the filter in
            // GetTicked. Contact has no grid column; it carries the ContactInfo back to the
            // caller.
            tblContacts.Columns.Add("SendEmail", typeof(bool));
            tblContacts.Columns.Add("AddToAB", typeof(bool));
            tblContacts.Columns.Add("First_Name", typeof(string));
            tblContacts.Columns.Add("Last_Name", typeof(string));
            tblContacts.Columns.Add("Company", typeof(string));
            tblContacts.Columns.Add("Title", typeof(string));
            tblContacts.Columns.Add("Email", typeof(string));
            tblContacts.Columns.Add("Contact", typeof(ContactInfo));

            // In import mode the SendEmail column is hidden, so its ticks stay false and
            // SelectionSendEmail is empty.
            if (!viewMode)
            {
                gridColumnSendEmail.Visible = false;
                gridColumnAddToAB.Caption = "Import";
                btnOk.Text = "Import selected contacts";
            }
            LoadContacts();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.grdContacts = new DevExpress.XtraGrid.GridControl();
            this.grdContactsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnSendEmail = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnAddToAB = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridColumnFirstName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnLastName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnCompany = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnTitle = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnEmail = new DevExpress.XtraGrid.Columns.GridColumn();
            this.lblContacts = new System.Windows.Forms.Label();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnExportContact = new DevExpress.XtraEditors.SimpleButton();
            this.btnImportContact = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.grdContacts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // grdContacts
            // 
            this.grdContacts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdContacts.MainView = this.grdContactsView;
            this.grdContacts.Name = "grdContacts";
            this.grdContacts.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.grdContacts.Size = new System.Drawing.Size(786, 480);
            this.grdContacts.TabIndex = 1;
            this.grdContacts.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdContactsView});
            // 
            // grdContactsView
            // 
            this.grdContactsView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnSendEmail,
            this.gridColumnAddToAB,
            this.gridColumnFirstName,
            this.gridColumnLastName,
            this.gridColumnCompany,
            this.gridColumnTitle,
            this.gridColumnEmail});
            this.grdContactsView.GridControl = this.grdContacts;
            this.grdContactsView.Name = "grdContactsView";
            this.grdContactsView.OptionsView.ShowGroupPanel = false;
            this.grdContactsView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gridColumnLastName, DevExpress.Data.ColumnSortOrder.Ascending)});
            // 
            // gridColumnSendEmail
            // 
            this.gridColumnSendEmail.Caption = "Send email";
            this.gridColumnSendEmail.ColumnEdit = this.repositoryItemCheckEdit1;
            this.gridColumnSendEmail.FieldName = "SendEmail";
            this.gridColumnSendEmail.Name = "gridColumnSendEmail";
            this.gridColumnSendEmail.Visible = true;
            this.gridColumnSendEmail.VisibleIndex = 0;
            this.gridColumnSendEmail.Width = 70;
            // 
            // gridColumnAddToAB
            // 
            this.gridColumnAddToAB.Caption = "Add to address book";
            this.gridColumnAddToAB.ColumnEdit = this.repositoryItemCheckEdit1;
            this.gridColumnAddToAB.FieldName = "AddToAB";
            this.gridColumnAddToAB.Name = "gridColumnAddToAB";
            this.gridColumnAddToAB.Visible = true;
            this.gridColumnAddToAB.VisibleIndex = 1;
            this.gridColumnAddToAB.Width = 120;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // gridColumnFirstName
            // 
            this.gridColumnFirstName.Caption = "First name";
            this.gridColumnFirstName.FieldName = "First_Name";
            this.gridColumnFirstName.Name = "gridColumnFirstName";
            this.gridColumnFirstName.OptionsColumn.AllowEdit = false;
            this.gridColumnFirstName.OptionsColumn.ReadOnly = true;
            this.gridColumnFirstName.Visible = true;
            this.gridColumnFirstName.VisibleIndex = 2;
            this.gridColumnFirstName.Width = 100;
            // 
            // gridColumnLastName
            // 
            this.gridColumnLastName.Caption = "Last name";
            this.gridColumnLastName.FieldName = "Last_Name";
            this.gridColumnLastName.Name = "gridColumnLastName";
            this.gridColumnLastName.OptionsColumn.AllowEdit = false;
            this.gridColumnLastName.OptionsColumn.ReadOnly = true;
            this.gridColumnLastName.Visible = true;
            this.gridColumnLastName.VisibleIndex = 3;
            this.gridColumnLastName.Width = 100;
            // 
            // gridColumnCompany
            // 
            this.gridColumnCompany.Caption = "Company";
            this.gridColumnCompany.FieldName = "Company";
            this.gridColumnCompany.Name = "gridColumnCompany";
            this.gridColumnCompany.OptionsColumn.AllowEdit = false;
            this.gridColumnCompany.OptionsColumn.ReadOnly = true;
            this.gridColumnCompany.Visible = true;
            this.gridColumnCompany.VisibleIndex = 4;
            this.gridColumnCompany.Width = 120;
            // 
            // gridColumnTitle
            // 
            this.gridColumnTitle.Caption = "Title";
            this.gridColumnTitle.FieldName = "Title";
            this.gridColumnTitle.Name = "gridColumnTitle";
            this.gridColumnTitle.OptionsColumn.AllowEdit = false;
            this.gridColumnTitle.OptionsColumn.ReadOnly = true;
            this.gridColumnTitle.Visible = true;
            this.gridColumnTitle.VisibleIndex = 5;
            this.gridColumnTitle.Width = 110;
            // 
            // gridColumnEmail
            // 
            this.gridColumnEmail.Caption = "Email address";
            this.gridColumnEmail.FieldName = "Email";
            this.gridColumnEmail.Name = "gridColumnEmail";
            this.gridColumnEmail.OptionsColumn.AllowEdit = false;
            this.gridColumnEmail.OptionsColumn.ReadOnly = true;
            this.gridColumnEmail.Visible = true;
            this.gridColumnEmail.VisibleIndex = 6;
            this.gridColumnEmail.Width = 180;
            // 
            // lblContacts
            // 
            this.lblContacts.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblContacts.Name = "lblContacts";
            this.lblContacts.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.lblContacts.Size = new System.Drawing.Size(786, 32);
            this.lblContacts.TabIndex = 0;
            this.lblContacts.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnExportContact);
            this.pnlButtons.Controls.Add(this.btnImportContact);
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(786, 44);
            // 
            // btnExportContact
            // 
            this.btnExportContact.Location = new System.Drawing.Point(8, 10);
            this.btnExportContact.Name = "btnExportContact";
            this.btnExportContact.Size = new System.Drawing.Size(170, 25);
            this.btnExportContact.TabIndex = 2;
            this.btnExportContact.Text = "Export contacts from Outlook...";
            this.btnExportContact.Click += new System.EventHandler(this.btnExportContact_Click);
            // 
            // btnImportContact
            // 
            this.btnImportContact.Location = new System.Drawing.Point(186, 10);
            this.btnImportContact.Name = "btnImportContact";
            this.btnImportContact.Size = new System.Drawing.Size(170, 25);
            this.btnImportContact.TabIndex = 3;
            this.btnImportContact.Text = "Import contacts to Outlook...";
            this.btnImportContact.Click += new System.EventHandler(this.btnImportContact_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(488, 10);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(160, 25);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(656, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 25);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // ViewDMContactsWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(786, 556);
            this.Controls.Add(this.grdContacts);
            this.Controls.Add(this.lblContacts);
            this.Controls.Add(this.pnlButtons);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new System.Drawing.Size(648, 400);
            this.Name = "ViewDMContactsWindow";
            this.Text = "My SolvoMex Contacts";
            ((System.ComponentModel.ISupportInitialize)(this.grdContacts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Fills the table with the user's contacts from the service; the ticks start cleared.
        /// </summary>
        private void LoadContacts()
        {
            // Cleared first so a reload after an export replaces the rows instead of adding to
            // them; any ticks are lost.
            tblContacts.Rows.Clear();
            foreach (ContactsRecordTransport contact in ContactsManager.GetAllContacts())
            {
                ContactInfo info = new ContactInfo();
                info.Contact_ID = contact.Contact_ID;
                info.First_Name = contact.First_Name;
                info.Last_Name = contact.Last_Name;
                info.Company = contact.Company;
                // BusinessTitle, AddressLine1 and Email1 fill Title, Address and Email. Phone is
                // not copied.
                info.Title = contact.BusinessTitle;
                info.Address = contact.AddressLine1;
                info.Email = contact.Email1;

                DataRow row = tblContacts.NewRow();
                row["SendEmail"] = false;
                row["AddToAB"] = false;
                row["First_Name"] = info.First_Name;
                row["Last_Name"] = info.Last_Name;
                row["Company"] = info.Company;
                row["Title"] = info.Title;
                row["Email"] = info.Email;
                row["Contact"] = info;
                tblContacts.Rows.Add(row);
            }
            grdContacts.DataSource = tblContacts;
            // With 12 rows this reads "You have 12 contact(s). ...".
            lblContacts.Text = viewMode
                ? "You have " + tblContacts.Rows.Count + " contact(s). Tick those to email and those to add to your address book:"
                : "You have " + tblContacts.Rows.Count + " contact(s). Tick those to import into your address book:";
        }

        private ContactInfo[] GetTicked(string column)
        {
            // Reads the table, not the grid's view sorted by last name.
            return tblContacts.Select(column + " = true").Select(row => (ContactInfo)row["Contact"]).ToArray();
        }

        public ContactInfo[] SelectionSendEmail
        {
            get { return GetTicked("SendEmail"); }
        }

        public ContactInfo[] SelectionAddToAB
        {
            get { return GetTicked("AddToAB"); }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Pushes a tick still being edited in the focused row into the table. Without this,
            // that last change could be missing from the Selection properties.
            grdContactsView.UpdateCurrentRow();
            CloseDialog(DialogResult.OK);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            CloseDialog(DialogResult.Cancel);
        }

        /// <summary>
        /// Exports Outlook contacts to the user's SolvoMex contacts, then lists them again.
        /// </summary>
        private void btnExportContact_Click(object sender, EventArgs e)
        {
            try
            {
                // The list is reloaded only if the export succeeds, so the new contacts appear and
                // earlier ticks are cleared.
                ContactsManager.ExportOutlookContacts(false);
                LoadContacts();
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }
        }

        private void btnImportContact_Click(object sender, EventArgs e)
        {
            try
            {
                // A cancel by the user is not reported. Any other failure is shown.
                ContactsManager.ShowImportDMContactsWindow();
            }
            catch (CanceledByUserException)
            {
            }
            catch (Exception ex)
            {
                Common.ShowException(ex);
            }
        }
    }
}
