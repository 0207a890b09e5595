/*
 * Shows the contacts passed to the constructor in a grid where each row has a Remove check box and
 * lets the caller read back the contacts left unticked. The constructor builds a table with one
 * row per contact, keeping each ContactsRecordView in a Reference column, and binds it to the
 * grid. SelectedContacts filters that table on Remove each time it is read.
 */
using System;
using System.ComponentModel;
using System.Data;
using DevExpress.LookAndFeel;
using cysaLin.Objects;

namespace cysaLin.Forms
{
	/// <summary>
	/// Summary description for ExportContactsVerificationWindow.
	/// </summary>
	public class ExportContactsVerificationWindow : BaseVerificationWindow
	{
		private DataTable tblContacts;
		private DevExpress.XtraGrid.GridControl grdContacts;
		private DevExpress.XtraGrid.Views.Grid.GridView grdContactsView;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailRemove;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailFirstName;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailLastName;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailEmail;
		private System.Windows.Forms.Label lblContacts;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// contacts must not be null, because FillTable and the label both read its Length.
		/// </summary>
		public ExportContactsVerificationWindow(ContactsRecordView[] contacts)
		{
			InitializeComponent();

			//
			// Create table to show Outlook contacts
			//
			this.tblContacts = new DataTable("Contacts");
			// The columns must exist before FillTable writes rows by column name.
			this.InitializeTable(tblContacts);
			this.FillTable(tblContacts, contacts);
            this.grdContacts.DataSource = this.tblContacts;

            // The count covers every contact passed in and does not follow later ticks in Remove.
            this.lblContacts.Text = "You selected " + contacts.Length.ToString() + " contact(s) to export to SolvoMex:";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Of these columns, only Remove, First_Name, Last_Name and Email are shown in the grid;
        /// Reference keeps the original object for GetSelectedContacts.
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

            table.Columns.AddRange(new DataColumn[] { colContactID, colRemove, colFirstName, colLastName, colEmail, colCompany, colReference });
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
			this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.gridColumnSendEmailFirstName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumnSendEmailLastName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumnSendEmailEmail = new DevExpress.XtraGrid.Columns.GridColumn();
			this.lblContacts = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.grdContacts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(295, 304);
			this.btnCancel.Name = "btnCancel";
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(183, 304);
			this.btnOk.Name = "btnOk";
			// 
			// grdContacts.EmbeddedNavigator
			// 
            this.grdContacts.EmbeddedNavigator.Name = "";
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
			// lblContacts
			// 
			this.lblContacts.Location = new System.Drawing.Point(8, 8);
			this.lblContacts.Name = "lblContacts";
			this.lblContacts.Size = new System.Drawing.Size(536, 25);
			this.lblContacts.TabIndex = 6;
			this.lblContacts.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ExportContactsVerificationWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(552, 342);
			this.Controls.Add(this.grdContacts);
			this.Controls.Add(this.lblContacts);
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.Name = "ExportContactsVerificationWindow";
			this.Controls.SetChildIndex(this.btnOk, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.lblContacts, 0);
			this.Controls.SetChildIndex(this.grdContacts, 0);
			((System.ComponentModel.ISupportInitialize)(this.grdContacts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Private functions
		private void FillTable(DataTable table, ContactsRecordView[] contacts)
		{
			for(int i = 0; i < contacts.Length; i++)
			{
				ContactsRecordView contact = contacts[i];
				DataRow row = table.NewRow();

				// Rows start unticked, so all contacts are returned unless the user ticks some.
				row["Remove"]		= false;
				row["Contact_ID"]	= contact.Contact_ID;
				row["First_Name"]	= contact.First_Name;
				row["Last_Name"]	= contact.Last_Name;
				row["Email"]		= contact.Email1;
				row["Company"]		= contact.Company;
                row["Reference"]	= contact;

				table.Rows.Add(row);
			}
		}

		private ContactsRecordView[] GetSelectedContacts(DataTable table)
		{
			// Keeps only the unticked rows, for example 4 contacts with 1 ticked give 3; if all
			// are ticked, the array is empty.
			DataRow[] rows = table.Select("Remove = false");
			ContactsRecordView[] contacts = new ContactsRecordView[rows.Length];

			for(int i = 0; i < rows.Length; i++)
			{
				DataRow row = rows[i];
				contacts[i] = (ContactsRecordView)row["Reference"];
			}

			return(contacts);
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets the contacts that were not marked for removal
		/// </summary>
		public ContactsRecordView[] SelectedContacts
		{
			// Builds a new array on each read from the table's current Remove values.
			get
			{
				return(GetSelectedContacts(this.tblContacts));
			}
		}
		#endregion
	}
}
