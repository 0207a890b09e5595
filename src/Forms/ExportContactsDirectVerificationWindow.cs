/*
 * Shows the contacts passed to the constructor in a grid with a Remove check box and makes the
 * user name one mailing list to export them to: either an existing list chosen in the combo box or
 * a new list named in the text box. The constructor fills and binds the contacts table, then loads
 * the mailing lists from ContactsManager into a second table bound to the combo box. The check box
 * switches which of the two inputs is enabled, both on Load and on every change. BtnOk_Click
 * accepts OK only when the active input holds a choice, and FormClosing cancels any close while
 * DialogResult is still None. The caller then reads the chosen list and the contacts that were not
 * ticked through the public properties.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using cysaLin.ContactsService;
using cysaLin.Objects;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using Common = cysaLin.Objects.Common;

#endregion

namespace cysaLin.Forms
{
    /// <summary>
    /// Summary description for ExportContactsDirectVerificationWindow.
    /// </summary>
    public class ExportContactsDirectVerificationWindow : BaseVerificationWindow
    {
        /// <summary>
        /// One row per contact passed in; the grid edits its Remove column, and SelectedContacts
        /// reads it back.
        /// </summary>
        private DataTable tblContacts;
        private DevExpress.XtraGrid.GridControl grdContacts;
        private DevExpress.XtraGrid.Views.Grid.GridView grdContactsView;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailRemove;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailFirstName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailLastName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailEmail;
        private Label lblContacts;
        private ComboBox lstContactListUpdate;
        private Label label1;
        private TextBox txtContactListName;
        private CheckBox chkExportToNewMailingList;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Groups returned by ContactsManager, kept only to build tblGroupContactList; null when
        /// the request returned nothing.
        /// </summary>
        private ContactGroupTransport[] contactGroups;
        /// <summary>
        /// Placeholder row plus one row per group, bound to lstContactListUpdate with
        /// GroupContactID as the value and GroupName as the text.
        /// </summary>
        private DataTable tblGroupContactList;

        /// <summary>
        /// contacts must not be null, because FillTable and the label both read its Length.
        /// </summary>
        public ExportContactsDirectVerificationWindow(ContactsRecordView[] contacts)
        {
            InitializeComponent();

            //
            // Create table to show Outlook contacts
            //
            tblContacts = new DataTable("Contacts");
            // Columns must exist before FillTable writes rows by column name.
            InitializeTable(tblContacts);
            FillTable(tblContacts, contacts);
            grdContacts.DataSource = tblContacts;

            // The count is taken from the array passed in, so it does not change when the user
            // later ticks Remove.
            lblContacts.Text = "You selected " + contacts.Length.ToString() + " contact(s) to export to SolvoMex:";

            //
            // Create list with Group contacts
            //
            InitializeGroupContactList();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only Remove, First_Name, Last_Name and Email have grid columns; Reference holds the
        /// ContactsRecordView itself, so GetSelectedContacts can return the original objects
        /// without looking them up by ID.
        /// </summary>
        protected override void InitializeTable(DataTable table)
        {
            // Add columns
            DataColumn colContactID = new DataColumn("Contact_ID", typeof(Int32));
            DataColumn colRemove = new DataColumn("Remove", typeof(bool));
            DataColumn colFirstName = new DataColumn("First_Name", typeof(string));
            DataColumn colLastName = new DataColumn("Last_Name", typeof(string));
            DataColumn colEmail = new DataColumn("Email", typeof(string));
            DataColumn colCompany = new DataColumn("Company", typeof(string));
            DataColumn colReference = new DataColumn("Reference", typeof(ContactsRecordView));

            table.Columns.AddRange(new DataColumn[] {colContactID, colRemove, colFirstName, colLastName, colEmail, colCompany, colReference});
        }

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grdContacts = new DevExpress.XtraGrid.GridControl();
            this.grdContactsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnSendEmailRemove = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSendEmailFirstName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSendEmailLastName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSendEmailEmail = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.lblContacts = new System.Windows.Forms.Label();
            this.lstContactListUpdate = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtContactListName = new System.Windows.Forms.TextBox();
            this.chkExportToNewMailingList = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.grdContacts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Click += new System.EventHandler(this.BtnOk_Click);
            // 
            // grdContacts
            // 
            this.grdContacts.Location = new System.Drawing.Point(0, 32);
            this.grdContacts.MainView = this.grdContactsView;
            this.grdContacts.Name = "grdContacts";
            this.grdContacts.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.grdContacts.Size = new System.Drawing.Size(552, 254);
            this.grdContacts.TabIndex = 7;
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
            this.gridColumnSendEmailRemove.FieldName = "Remove";
            this.gridColumnSendEmailRemove.Name = "gridColumnSendEmailRemove";
            this.gridColumnSendEmailRemove.Visible = true;
            this.gridColumnSendEmailRemove.VisibleIndex = 0;
            this.gridColumnSendEmailRemove.Width = 67;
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
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // lblContacts
            // 
            this.lblContacts.Location = new System.Drawing.Point(8, 8);
            this.lblContacts.Name = "lblContacts";
            this.lblContacts.Size = new System.Drawing.Size(536, 25);
            this.lblContacts.TabIndex = 6;
            this.lblContacts.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lstContactListUpdate
            // 
            this.lstContactListUpdate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.lstContactListUpdate.FormattingEnabled = true;
            this.lstContactListUpdate.Location = new System.Drawing.Point(327, 302);
            this.lstContactListUpdate.MaxDropDownItems = 10;
            this.lstContactListUpdate.Name = "lstContactListUpdate";
            this.lstContactListUpdate.Size = new System.Drawing.Size(217, 21);
            this.lstContactListUpdate.TabIndex = 8;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 310);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(226, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Select existing mailing List to export contacts:";
            // 
            // txtContactListName
            // 
            this.txtContactListName.Location = new System.Drawing.Point(327, 329);
            this.txtContactListName.Name = "txtContactListName";
            this.txtContactListName.Size = new System.Drawing.Size(217, 21);
            this.txtContactListName.TabIndex = 10;
            // 
            // chkExportToNewMailingList
            // 
            this.chkExportToNewMailingList.AutoSize = true;
            this.chkExportToNewMailingList.Location = new System.Drawing.Point(12, 333);
            this.chkExportToNewMailingList.Name = "chkExportToNewMailingList";
            this.chkExportToNewMailingList.Size = new System.Drawing.Size(152, 17);
            this.chkExportToNewMailingList.TabIndex = 12;
            this.chkExportToNewMailingList.Text = "Export to new Mailing List:";
            this.chkExportToNewMailingList.UseVisualStyleBackColor = true;
            this.chkExportToNewMailingList.CheckedChanged += new System.EventHandler(this.chkExportToNew_CheckedChanged);
            // 
            // ExportContactsDirectVerificationWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(586, 401);
            this.Controls.Add(this.txtContactListName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lstContactListUpdate);
            this.Controls.Add(this.grdContacts);
            this.Controls.Add(this.lblContacts);
            this.Controls.Add(this.chkExportToNewMailingList);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "ExportContactsDirectVerificationWindow";
            this.Text = "Verification : Export Outlook contacts to Solvomex";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExportContactsDirectVerificationWindow_FormClosing);
            this.Load += new System.EventHandler(this.ExportContactsDirectVerificationWindow_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdContacts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Private functions

        private void FillTable(DataTable table, ContactsRecordView[] contacts)
        {
            for (int i = 0; i < contacts.Length; i++)
            {
                ContactsRecordView contact = contacts[i];
                DataRow row = table.NewRow();

                // Every row starts unticked, so with no user action all contacts are exported.
                row["Remove"] = false;
                row["Contact_ID"] = contact.Contact_ID;
                row["First_Name"] = contact.First_Name;
                row["Last_Name"] = contact.Last_Name;
                row["Email"] = contact.Email1;
                row["Company"] = contact.Company;
                row["Reference"] = contact;

                table.Rows.Add(row);
            }
        }

        private ContactsRecordView[] GetSelectedContacts(DataTable table)
        {
            // Keeps the rows whose box is not ticked, for example 5 contacts with 2 ticked give 3;
            // if every box is ticked, the result is an empty array.
            DataRow[] rows = table.Select("Remove = false");
            ContactsRecordView[] contacts = new ContactsRecordView[rows.Length];

            for (int i = 0; i < rows.Length; i++)
            {
                DataRow row = rows[i];
                contacts[i] = (ContactsRecordView)row["Reference"];
            }

            return (contacts);
        }
        #endregion

        #region Public properties

        public ContactsRecordView[] SelectedContacts
        {
            get { return (GetSelectedContacts(tblContacts)); }
        }


        public string getContactListName
        {
            get { return this.txtContactListName.Text; }
        }

        public bool WhetherToCreateNewList
        {
            get { return this.chkExportToNewMailingList.Checked; }
        }

        /// <summary>
        /// Null when nothing is selected, as after the check box sets SelectedIndex to -1 or when
        /// loading the groups failed.
        /// </summary>
        public string getGroupContactId
        {
            get { return (string) this.lstContactListUpdate.SelectedValue; }
        }

        #endregion

        private void InitializeGroupContactList()
        {
            try
            {
                this.contactGroups = ContactsManager.GetAllGroupContactsList();
                // Create table
                this.tblGroupContactList = new DataTable("ExportViewings");

                DataColumn colGroupContactID = new DataColumn("GroupContactID", typeof (string));
                DataColumn colGroupName = new DataColumn("GroupName", typeof (string));

                this.tblGroupContactList.Columns.AddRange(new DataColumn[] { colGroupContactID, colGroupName });

                // The placeholder goes at index 0, so any real group has an index of 1 or more;
                // BtnOk_Click relies on this.
                DataRow row = this.tblGroupContactList.NewRow();
                row["GroupContactID"] = 0;
                row["GroupName"] = "Please select a contact list";
                

                tblGroupContactList.Rows.InsertAt(row, 0);

                // A failed request, already shown to the user, gives no lists: only the
                // placeholder is offered.
                foreach (ContactGroupTransport contactGroup in contactGroups ?? new ContactGroupTransport[0])
                {
                    DataRow rowForContactGroup = this.tblGroupContactList.NewRow();
                    rowForContactGroup["GroupContactID"] = contactGroup.GroupContactID;
                    rowForContactGroup["GroupName"] = contactGroup.GroupName;
                    this.tblGroupContactList.Rows.Add(rowForContactGroup);
                }

                // Marks the rows as unchanged before binding the table to the combo box.
                this.tblGroupContactList.AcceptChanges();

                this.lstContactListUpdate.DataSource = tblGroupContactList;
                this.lstContactListUpdate.DisplayMember = "GroupName";
                this.lstContactListUpdate.ValueMember = "GroupContactID";
            }
            catch (Exception exception)
            {
                // Any other failure in loading the groups is only logged, leaving the combo box
                // empty, and the dialog still opens.
                ApplicationLog.AddFlat(this, LogSource.Exception,
                                       "Enter SelectSourceOfContact window InitializeGroupContactListExcel method   :  " +
                                       exception.StackTrace);
            }
        }

        /// <summary>
        /// Applies the initial check box state to the text box and combo box before the user acts.
        /// </summary>
        private void ExportContactsDirectVerificationWindow_Load(object sender, EventArgs e)
        {
            chkExportToNew_CheckedChanged(sender, e);
        }

        private void chkExportToNew_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkExportToNewMailingList.Checked)
            {
                this.txtContactListName.Enabled = true;
                this.txtContactListName.Focus();
                this.lstContactListUpdate.Enabled = false;
                // Clears the combo box choice so getGroupContactId gives no stale list while a new
                // list is requested.
                this.lstContactListUpdate.SelectedIndex = -1;
            }
            else
            {
                this.lstContactListUpdate.Enabled = true;
                this.lstContactListUpdate.Focus();
                this.txtContactListName.Enabled = false;
                this.txtContactListName.Text = "";
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            if (chkExportToNewMailingList.Checked)
            {
                // A name made only of spaces passes this check.
                if (string.IsNullOrEmpty(this.txtContactListName.Text.ToString()))
                {
                    Common.ShowError("Please specify the mailing list name");
                    // btnOk's own DialogResult is None, so a refused OK keeps the dialog open; OK is
                    // set below only when the check passes.
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
            else
            {
                // Rejects both no selection (-1) and the placeholder at index 0.
                if (this.lstContactListUpdate.SelectedIndex < 1)
                {
                    Common.ShowError("Please select the mailing list to which the selected contacts have to be exported");
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
            this.DialogResult = DialogResult.OK;
        }

        private void ExportContactsDirectVerificationWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close attempt while DialogResult is None is cancelled, so the window stays open
            // until BtnOk_Click sets OK or something else sets another result.
            if (this.DialogResult == DialogResult.None)
            {
                e.Cancel = true;
            }
        }
    }
}
