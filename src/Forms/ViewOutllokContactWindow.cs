/*
 * Shows Outlook contacts in a paged grid where the user can filter, sort and tick them, then hands
 * back the ticked records. The constructor loads every contact into one DataTable.
 * UpdateContactsGrid filters and sorts that table, then copies one page of rows into a second
 * table that is bound to the grid. The grid only ever holds one page, so SaveSelection copies
 * ticks into a shared list before each rebuild and RestoreSelection puts them back afterwards. The
 * event handlers change the shared filter, sort and paging fields and then call
 * UpdateContactsGrid.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using cysaLin.Objects;
using cysaLin.Controls;

namespace cysaLin.Forms
{
	public class ViewOutllokContactWindow : BaseDialogForm
	{
		/// <summary>
		/// Matches the "100" that cbPerPage shows at start-up.
		/// </summary>
		private const int DefaultContactsPerPage = 100;

		private DevExpress.XtraGrid.GridControl grdContacts;
		private DevExpress.XtraGrid.Views.Grid.GridView grdContactsView;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnImport;
		private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnFirstName;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnLastName;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnCompany;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnTitle;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnEmail;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnPhone;
		private DevExpress.XtraEditors.SimpleButton btnAdd;
		private DevExpress.XtraEditors.SimpleButton btnCancel;
		private DevExpress.XtraGrid.Columns.GridColumn gridColumnCategory;
		/// <summary>
		/// Ticked records from every page; membership is checked with Contains, so a record stays
		/// ticked when its page is rebuilt.
		/// </summary>
		private System.Collections.ArrayList selectedContacts;
		private System.Windows.Forms.Label lblTotal;
		private QuickSearchControl quickSearchControl;
		private PageNavigationControl pageNavigationControl;
		private System.Windows.Forms.Label label1;
		private DevExpress.XtraEditors.ComboBoxEdit cbPerPage;
		/// <summary>
		/// Holds every loaded contact; its Import column is never changed after loading, so copied
		/// rows always start unticked.
		/// </summary>
		private System.Data.DataTable tblContacts;
		/// <summary>
		/// Same schema as tblContacts but only the rows of the current page; this is the grid's
		/// data source.
		/// </summary>
		private System.Data.DataTable tblGridSource;

		/// <summary>
		/// Used as the sort expression in DataTable.Select, so it must be a column name of
		/// tblContacts.
		/// </summary>
		private string sortBy = "Last_Name";

		private string sortOrder = "ASC";

		/// <summary>
		/// Empty means no initial-letter filter.
		/// </summary>
		private string firstLetter = String.Empty;

		/// <summary>
		/// Null or empty means no e-mail filter; when set it replaces the letter filter rather than
		/// combining with it.
		/// </summary>
		private string emailKeyword = null;

		/// <summary>
		/// One-based page number.
		/// </summary>
		private int currentPage = 1;

		private int totalPages = 1;

		private int totalContacts = 0;

		private int contactsPerPage = ViewOutllokContactWindow.DefaultContactsPerPage;

		private System.Windows.Forms.Label label3;
		private DevExpress.XtraEditors.TextEdit tbKeyword;
		private DevExpress.XtraEditors.SimpleButton btnSearch;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// SelectedContacts must be created before UpdateContactsGrid, because SaveSelection uses
		/// it.
		/// </summary>
		public ViewOutllokContactWindow(OutlookContactsCollection contacts)
		{
			InitializeComponent();

			selectedContacts = new ArrayList();

			InitializeContactsTable();
			FillContactsTable(contacts);
			UpdateContactsGrid();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.quickSearchControl = new cysaLin.Controls.QuickSearchControl();
			this.pageNavigationControl = new cysaLin.Controls.PageNavigationControl();
			this.grdContacts = new DevExpress.XtraGrid.GridControl();
			this.grdContactsView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColumnImport = new DevExpress.XtraGrid.Columns.GridColumn();
			this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
			this.gridColumnFirstName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumnLastName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumnCompany = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumnTitle = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumnEmail = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumnCategory = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColumnPhone = new DevExpress.XtraGrid.Columns.GridColumn();
			this.btnAdd = new DevExpress.XtraEditors.SimpleButton();
			this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.lblTotal = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cbPerPage = new DevExpress.XtraEditors.ComboBoxEdit();
			this.label3 = new System.Windows.Forms.Label();
			this.tbKeyword = new DevExpress.XtraEditors.TextEdit();
			this.btnSearch = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)(this.grdContacts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbPerPage.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbKeyword.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// quickSearchControl
			// 
			this.quickSearchControl.Location = new System.Drawing.Point(8, 8);
			this.quickSearchControl.Name = "quickSearchControl";
			this.quickSearchControl.Size = new System.Drawing.Size(568, 16);
			this.quickSearchControl.TabIndex = 0;
			this.quickSearchControl.LinkClicked += new cysaLin.Controls.LinkClickedEventHandler(this.quickSearchControl_LinkClicked);
			// 
			// pageNavigationControl
			// 
			this.pageNavigationControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.pageNavigationControl.Location = new System.Drawing.Point(8, 548);
			this.pageNavigationControl.MaxPages = 10;
			this.pageNavigationControl.Name = "pageNavigationControl";
			this.pageNavigationControl.PageCount = 1;
			this.pageNavigationControl.PageNumber = 1;
			this.pageNavigationControl.Size = new System.Drawing.Size(624, 17);
			this.pageNavigationControl.TabIndex = 1;
			this.pageNavigationControl.PageNumberChanged += new System.EventHandler(this.pageNavigationControl_PageNumberChanged);
			// 
			// grdContacts
			// 
			this.grdContacts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grdContacts.Location = new System.Drawing.Point(1, 60);
			this.grdContacts.MainView = this.grdContactsView;
			this.grdContacts.Name = "grdContacts";
			this.grdContacts.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
			this.grdContacts.Size = new System.Drawing.Size(784, 480);
			this.grdContacts.TabIndex = 0;
			this.grdContacts.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdContactsView});
			// 
			// grdContactsView
			// 
			this.grdContactsView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnImport,
            this.gridColumnFirstName,
            this.gridColumnLastName,
            this.gridColumnCompany,
            this.gridColumnTitle,
            this.gridColumnEmail,
            this.gridColumnCategory,
            this.gridColumnPhone});
			this.grdContactsView.GridControl = this.grdContacts;
			this.grdContactsView.Name = "grdContactsView";
			this.grdContactsView.OptionsCustomization.AllowFilter = false;
			this.grdContactsView.OptionsCustomization.AllowSort = false;
			this.grdContactsView.OptionsMenu.EnableColumnMenu = false;
			this.grdContactsView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
			this.grdContactsView.OptionsView.ShowGroupPanel = false;
			this.grdContactsView.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
            new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.gridColumnLastName, DevExpress.Data.ColumnSortOrder.Ascending)});
			this.grdContactsView.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.grdContactsView_CustomDrawColumnHeader);
			this.grdContactsView.Click += new System.EventHandler(this.grdContactsView_Click);
			// 
			// gridColumnImport
			// 
			this.gridColumnImport.Caption = "Export";
			this.gridColumnImport.ColumnEdit = this.repositoryItemCheckEdit1;
			this.gridColumnImport.FieldName = "Import";
			this.gridColumnImport.MinWidth = 45;
			this.gridColumnImport.Name = "gridColumnImport";
			this.gridColumnImport.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.True;
			this.gridColumnImport.Visible = true;
			this.gridColumnImport.VisibleIndex = 0;
			this.gridColumnImport.Width = 62;
			// 
			// repositoryItemCheckEdit1
			// 
			this.repositoryItemCheckEdit1.AutoHeight = false;
			this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
			this.repositoryItemCheckEdit1.EditValueChanged += new System.EventHandler(this.repositoryItemCheckEdit1_EditValueChanged);
			// 
			// gridColumnFirstName
			// 
			this.gridColumnFirstName.Caption = "First name";
			this.gridColumnFirstName.FieldName = "First_Name";
			this.gridColumnFirstName.Name = "gridColumnFirstName";
			this.gridColumnFirstName.OptionsColumn.AllowEdit = false;
			this.gridColumnFirstName.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.gridColumnFirstName.OptionsColumn.ReadOnly = true;
			this.gridColumnFirstName.Visible = true;
			this.gridColumnFirstName.VisibleIndex = 1;
			this.gridColumnFirstName.Width = 89;
			// 
			// gridColumnLastName
			// 
			this.gridColumnLastName.Caption = "Last name";
			this.gridColumnLastName.FieldName = "Last_Name";
			this.gridColumnLastName.Name = "gridColumnLastName";
			this.gridColumnLastName.OptionsColumn.AllowEdit = false;
			this.gridColumnLastName.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.gridColumnLastName.OptionsColumn.ReadOnly = true;
			this.gridColumnLastName.Visible = true;
			this.gridColumnLastName.VisibleIndex = 2;
			this.gridColumnLastName.Width = 89;
			// 
			// gridColumnCompany
			// 
			this.gridColumnCompany.Caption = "Company";
			this.gridColumnCompany.FieldName = "Company";
			this.gridColumnCompany.Name = "gridColumnCompany";
			this.gridColumnCompany.OptionsColumn.AllowEdit = false;
			this.gridColumnCompany.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.gridColumnCompany.OptionsColumn.ReadOnly = true;
			this.gridColumnCompany.Visible = true;
			this.gridColumnCompany.VisibleIndex = 3;
			this.gridColumnCompany.Width = 89;
			// 
			// gridColumnTitle
			// 
			this.gridColumnTitle.Caption = "Title";
			this.gridColumnTitle.FieldName = "Title";
			this.gridColumnTitle.Name = "gridColumnTitle";
			this.gridColumnTitle.OptionsColumn.AllowEdit = false;
			this.gridColumnTitle.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.gridColumnTitle.OptionsColumn.ReadOnly = true;
			this.gridColumnTitle.Visible = true;
			this.gridColumnTitle.VisibleIndex = 4;
			this.gridColumnTitle.Width = 89;
			// 
			// gridColumnEmail
			// 
			this.gridColumnEmail.Caption = "Email address";
			this.gridColumnEmail.FieldName = "Email";
			this.gridColumnEmail.Name = "gridColumnEmail";
			this.gridColumnEmail.OptionsColumn.AllowEdit = false;
			this.gridColumnEmail.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.gridColumnEmail.OptionsColumn.ReadOnly = true;
			this.gridColumnEmail.Visible = true;
			this.gridColumnEmail.VisibleIndex = 5;
			this.gridColumnEmail.Width = 89;
			// 
			// gridColumnCategory
			// 
			this.gridColumnCategory.Caption = "Category";
			this.gridColumnCategory.FieldName = "Category";
			this.gridColumnCategory.Name = "gridColumnCategory";
			this.gridColumnCategory.OptionsColumn.AllowEdit = false;
			this.gridColumnCategory.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.gridColumnCategory.OptionsColumn.ReadOnly = true;
			this.gridColumnCategory.Visible = true;
			this.gridColumnCategory.VisibleIndex = 6;
			this.gridColumnCategory.Width = 71;
			// 
			// gridColumnPhone
			// 
			this.gridColumnPhone.Caption = "Phone number";
			this.gridColumnPhone.FieldName = "Phone";
			this.gridColumnPhone.Name = "gridColumnPhone";
			this.gridColumnPhone.OptionsColumn.AllowEdit = false;
			this.gridColumnPhone.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
			this.gridColumnPhone.OptionsColumn.ReadOnly = true;
			this.gridColumnPhone.Visible = true;
			this.gridColumnPhone.VisibleIndex = 7;
			this.gridColumnPhone.Width = 112;
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAdd.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnAdd.Location = new System.Drawing.Point(488, 571);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(128, 25);
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Text = "Add selected contacts";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(648, 571);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(128, 25);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblTotal
			// 
			this.lblTotal.Location = new System.Drawing.Point(8, 32);
			this.lblTotal.Name = "lblTotal";
			this.lblTotal.Size = new System.Drawing.Size(152, 18);
			this.lblTotal.TabIndex = 4;
			this.lblTotal.Text = "lblTotal";
			this.lblTotal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(184, 34);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 18);
			this.label1.TabIndex = 4;
			this.label1.Text = "Contacts per page:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbPerPage
			// 
			this.cbPerPage.EditValue = "100";
			this.cbPerPage.Location = new System.Drawing.Point(288, 34);
			this.cbPerPage.Name = "cbPerPage";
			this.cbPerPage.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbPerPage.Properties.Items.AddRange(new object[] {
            "10",
            "20",
            "50",
            "100",
            "200",
            "500",
            "1000",
            "All"});
			this.cbPerPage.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbPerPage.Size = new System.Drawing.Size(56, 20);
			this.cbPerPage.TabIndex = 3;
			this.cbPerPage.SelectedIndexChanged += new System.EventHandler(this.cbPerPage_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(394, 32);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(152, 21);
			this.label3.TabIndex = 7;
			this.label3.Text = "Search email ids like:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tbKeyword
			// 
			this.tbKeyword.Location = new System.Drawing.Point(552, 34);
			this.tbKeyword.Name = "tbKeyword";
			this.tbKeyword.Size = new System.Drawing.Size(136, 20);
			this.tbKeyword.TabIndex = 8;
			this.tbKeyword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbKeyword_KeyDown);
			// 
			// btnSearch
			// 
			this.btnSearch.Location = new System.Drawing.Point(694, 32);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(75, 23);
			this.btnSearch.TabIndex = 9;
			this.btnSearch.Text = "&Search";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// ViewOutllokContactWindow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(786, 608);
			this.Controls.Add(this.btnSearch);
			this.Controls.Add(this.tbKeyword);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cbPerPage);
			this.Controls.Add(this.lblTotal);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.grdContacts);
			this.Controls.Add(this.pageNavigationControl);
			this.Controls.Add(this.quickSearchControl);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.label1);
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.MinimumSize = new System.Drawing.Size(648, 536);
			this.Name = "ViewOutllokContactWindow";
			this.Text = "Export Contacts from Outlook to SolvoMex";
			((System.ComponentModel.ISupportInitialize)(this.grdContacts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grdContactsView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbPerPage.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbKeyword.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		private void InitializeContactsTable()
		{
			tblContacts = new DataTable("Contacts");

			DataColumn columnImport = new DataColumn("Import", typeof(System.Boolean));
			DataColumn columnFirstName = new DataColumn("First_Name", typeof(System.String));
			DataColumn columnLastName = new DataColumn("Last_Name", typeof(System.String));
			DataColumn columnCompany = new DataColumn("Company", typeof(System.String));
			DataColumn columnTitle = new DataColumn("Title", typeof(System.String));
			DataColumn columnEmail = new DataColumn("Email", typeof(System.String));
			DataColumn columnCategory = new DataColumn("Category", typeof(System.String));
			DataColumn columnPhone = new DataColumn("Phone", typeof(System.String));
			// Stores the record object itself, so a selection follows the record rather than its
			// row position.
			DataColumn columnContact = new DataColumn("Contact", typeof(ContactsRecordView));

			tblContacts.Columns.AddRange(new DataColumn[] { columnImport, columnFirstName, columnLastName, columnCompany, columnTitle, columnEmail, columnCategory, columnPhone, columnContact });

			// Clone copies only the schema, so the page table starts empty.
			tblGridSource = tblContacts.Clone();
		}

		private void FillContactsTable(OutlookContactsCollection contacts)
		{
			tblContacts.Rows.Clear();

			for (int i = 0; i < contacts.Count; i++)
			{
				Microsoft.Office.Interop.Outlook.ContactItem contactItem = (Microsoft.Office.Interop.Outlook.ContactItem)contacts[i];

				ContactsRecordView recView = OutlookSynchronize.Instance.GetContactsRecordView(contactItem);

				DataRow row = tblContacts.NewRow();

				row["Import"] = false;
				row["First_Name"] = recView.First_Name;
				row["Last_Name"] = recView.Last_Name;
				row["Company"] = recView.Company;
				row["Title"] = recView.BusinessTitle;
				row["Email"] = recView.Email1;
				// The category shown is the name of the Outlook folder that holds the contact.
				Microsoft.Office.Interop.Outlook.MAPIFolder folder = (Microsoft.Office.Interop.Outlook.MAPIFolder)contactItem.Parent;
				row["Category"] = folder.Name;
				row["Phone"] = recView.Phone1;

				row["Contact"] = recView;

				tblContacts.Rows.Add(row);
			}

			// Rows are marked unchanged after loading.
			tblContacts.AcceptChanges();
		}

		/// <summary>
		/// Doubles quotes because the filter wraps the value in single quotes, and brackets the
		/// wildcard and bracket characters so they match literally; "O'Br*" becomes "O''Br[*]".
		/// </summary>
		private static string EscapeLikeValue(string value)
		{
			StringBuilder result = new StringBuilder();

			foreach (char ch in value)
			{
				if (ch == '\'')
					result.Append("''");
				else if (ch == '*' || ch == '%' || ch == '[' || ch == ']')
					result.Append('[').Append(ch).Append(']');
				else
					result.Append(ch);
			}

			return result.ToString();
		}

		private void UpdateContactsGrid(string emailContaining = null)
		{
			string filter = String.Empty;

			//setting email containing search key; it is kept for the page, page size and sort refreshes
			if (emailContaining != null) { emailKeyword = emailContaining; }
			// For example, letter "M" gives "Last_Name like 'M%'".
			if (firstLetter != String.Empty) { filter = "Last_Name like '" + EscapeLikeValue(firstLetter) + "%'"; }
			// Assigned after the letter filter, so an active e-mail keyword overrides it.
			if (!string.IsNullOrEmpty(emailKeyword))	{ 	filter = "Email like '%" + EscapeLikeValue(emailKeyword) + "%'"; }

			DataRow[] rows = tblContacts.Select(filter, sortBy + " " + sortOrder);

			// Must run before tblGridSource is cleared below, or ticks made on the current page
			// would be lost.
			SaveSelection();

			totalContacts = rows.Length;
			lblTotal.Text = totalContacts.ToString() + " contact(s).";

			// Rounds up: 250 contacts at 100 per page give 2, plus 1 for the remaining 50, so 3
			// pages; with "All" (Int32.MaxValue) any non-empty list gives 1.
			int iTotalPages = totalContacts / contactsPerPage;

			if ((totalContacts % contactsPerPage) > 0)
			{
				iTotalPages++;
			}

			// An empty result still counts as one page.
			if (iTotalPages == 0)
			{
				iTotalPages = 1;
			}

			// The page jumps back to 1 only when the page count changes; otherwise the current
			// page is kept.
			if (iTotalPages != totalPages)
			{
				pageNavigationControl.PageCount = iTotalPages;
				pageNavigationControl.PageNumber = (currentPage = 1);
				totalPages = iTotalPages;
			}

			// Page 3 at 100 per page gives startIndex 201 and endIndex min(300, 250) = 250, so
			// rows 200 to 249 are copied.
			int startIndex = (contactsPerPage * (currentPage - 1)) + 1;
			var endIndex = Math.Min(contactsPerPage * currentPage, totalContacts);

			tblGridSource.Rows.Clear();

			for (int i = (startIndex - 1); i < endIndex; i++)
			{
				// ItemArray copies the cell values, including the reference to the record.
				tblGridSource.Rows.Add(rows[i].ItemArray);
			}

			tblGridSource.AcceptChanges();

			// Rows arrive unticked from tblContacts, so this re-ticks those already in the list.
			RestoreSelection();

			grdContacts.DataSource = tblGridSource;
		}

		private void SaveSelection()
		{
			// Commits any pending cell edit to the data row before the Import flags are read.
			grdContactsView.UpdateCurrentRow();

			// Visits only the current page's rows, so selections on other pages are left
			// untouched.
			for (int i = 0; i < tblGridSource.Rows.Count; i++)
			{
				ContactsRecordView rec = (ContactsRecordView)tblGridSource.Rows[i]["Contact"];

				bool importFlag = (bool)tblGridSource.Rows[i]["Import"];
				bool exist = (selectedContacts.Contains(rec));

				if ((importFlag) && (!exist))
					selectedContacts.Add(rec);
				if ((!importFlag) && (exist))
					selectedContacts.Remove(rec);
			}
		}

		private void RestoreSelection()
		{
			for (int i = 0; i < tblGridSource.Rows.Count; i++)
			{
				ContactsRecordView rec = (ContactsRecordView)tblGridSource.Rows[i]["Contact"];

				if (selectedContacts.Contains(rec))
					tblGridSource.Rows[i]["Import"] = true;
			}
		}

		/// <summary>
		/// Returns true for an empty table.
		/// </summary>
		private bool GetAllChecked(DataTable table, string column)
		{
			bool allChecked = true;

			for (int i = 0; i < table.Rows.Count; i++)
			{
				if (!(bool)table.Rows[i][column])
				{
					allChecked = false;
					break;
				}
			}

			return allChecked;
		}

		private void SetCheckedState(DataTable table, string column, bool checkedState)
		{
			for (int i = 0; i < table.Rows.Count; i++)
			{
				// Writes only rows whose value differs.
				if ((bool)table.Rows[i][column] != checkedState)
				{
					table.Rows[i][column] = checkedState;
				}
			}
		}

		private void pageNavigationControl_PageNumberChanged(object sender, EventArgs e)
		{
			currentPage = pageNavigationControl.PageNumber;

			UpdateContactsGrid();
		}

		/// <summary>
		/// Captures ticks on the current page, which are not yet in the list.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			SaveSelection();
			CloseDialog(DialogResult.OK);
		}

		/// <summary>
		/// Resets to page 1 and ends any e-mail search; the keyword box keeps its text.
		/// </summary>
		private void quickSearchControl_LinkClicked(object sender, cysaLin.Controls.LinkClickedEventArgs e)
		{
			firstLetter = e.Text;

			// The "All" link clears the initial-letter filter; any link ends an e-mail search.
			if (firstLetter.ToUpper() == "ALL")
				firstLetter = String.Empty;
			emailKeyword = null;

			pageNavigationControl.PageNumber = (currentPage = 1);

			UpdateContactsGrid();
		}

		private void cbPerPage_SelectedIndexChanged(object sender, EventArgs e)
		{
			string perPage = cbPerPage.SelectedItem.ToString();

			// "All" becomes Int32.MaxValue so everything fits on one page.
			if (perPage.ToUpper() == "ALL")
				contactsPerPage = Int32.MaxValue;
			else
				contactsPerPage = Convert.ToInt32(perPage);

			UpdateContactsGrid();
		}

		private void grdContactsView_Click(object sender, EventArgs e)
		{
			// Header clicks are only handled when no cell editor is open.
			if (grdContactsView.State != DevExpress.XtraGrid.Views.Grid.GridState.Editing)
			{
				// The mouse position is in screen coordinates and must be converted to grid
				// coordinates for the hit test.
				Point pt = grdContacts.PointToClient(Control.MousePosition);
				GridHitInfo info = grdContactsView.CalcHitInfo(pt);

				if ((info.HitTest == GridHitTest.Column) && (info.Column != null))
				{
					// Clicking the Export header unticks every row on the page if all are ticked,
					// and ticks them all otherwise.
					if (info.Column == gridColumnImport)
					{
						bool allChecked = GetAllChecked(tblGridSource, info.Column.FieldName);

						SetCheckedState(tblGridSource, info.Column.FieldName, !allChecked);
					}
					else if (info.Column.OptionsColumn.AllowSort == DevExpress.Utils.DefaultBoolean.False)
					{
						grdContactsView.BeginUpdate();

						GridColumnSortInfo sortInfo = new GridColumnSortInfo(info.Column, DevExpress.Data.ColumnSortOrder.Ascending);

						string newSortOrder = "ASC";

						// A new column sorts ascending; clicking the same column flips ASC to
						// DESC, and DESC goes back to ASC through the default.
						if (sortBy != info.Column.FieldName)
						{
							sortBy = info.Column.FieldName;
						}
						else if (sortOrder == "ASC")
						{
							newSortOrder = "DESC";
							sortInfo = new GridColumnSortInfo(info.Column, DevExpress.Data.ColumnSortOrder.Descending);
						}

						grdContactsView.SortInfo.ClearAndAddRange(new GridColumnSortInfo[] { sortInfo });

						sortOrder = newSortOrder;

						// With one page the grid's SortInfo already reorders the rows shown; with
						// several pages the page contents must be rebuilt from the newly sorted
						// full table.
						if (totalPages > 1)
							UpdateContactsGrid();

						grdContactsView.EndUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Draws the default header first, then overlays a check box on the Export header.
		/// </summary>
		private void grdContactsView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
		{
			if (e.Column == null)
				return;

			e.Painter.DrawObject(e.Info);

			e.Handled = true;

			if (e.Column == gridColumnImport)
			{
				// A header 20 pixels high with its right edge at 62 gives a 16-pixel box at x 44,
				// inset 2 pixels from the top.
				int checkBoxSize = e.Info.Bounds.Height - 4;
				int checkBoxX = e.Info.Bounds.Right - checkBoxSize - 2;
				int checkBoxY = e.Info.Bounds.Top + 2;
				Rectangle checkRect = new Rectangle(checkBoxX, checkBoxY, checkBoxSize, checkBoxSize);

				string fieldName = e.Column.FieldName;

				// The box shows ticked when every row on the current page is ticked, and also when
				// the page is empty.
				bool allChecked = GetAllChecked(tblGridSource, fieldName);

				ButtonState state = ButtonState.Flat;

				if (allChecked)
				{
					state |= ButtonState.Checked;
				}
				else
				{
					state |= ButtonState.Normal;
				}

				ControlPaint.DrawCheckBox(e.Graphics, checkRect, state);
			}
		}

		private void repositoryItemCheckEdit1_EditValueChanged(object sender, EventArgs e)
		{
			DevExpress.XtraEditors.CheckEdit c = sender as DevExpress.XtraEditors.CheckEdit;

			if (c != null)
			{
				// Writes the new value straight into the focused data row, so GetAllChecked sees
				// it before the edit is committed.
				grdContactsView.GetDataRow(grdContactsView.FocusedRowHandle)[grdContactsView.FocusedColumn.FieldName] = c.EditValue;
				//Next line fix a bug with the custom drawing the Checkbox header
				grdContactsView.InvalidateColumnHeader(grdContactsView.FocusedColumn);
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			CloseDialog(DialogResult.Cancel);
		}

		/// <summary>
		/// The records come back in the order they were added to the list; with nothing ticked, the
		/// array is empty.
		/// </summary>
		public ContactsRecordView[] SelectedContacts
		{
			get
			{
				ContactsRecordView[] result = new ContactsRecordView[selectedContacts.Count];

				if (result.Length != 0)
					selectedContacts.CopyTo(result);

				return result;
			}
		}

		private void tbKeyword_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// An empty keyword does nothing here, so only a quick-search link clears an active
			// e-mail filter.
			if (e.KeyCode == System.Windows.Forms.Keys.Return && !String.IsNullOrEmpty(tbKeyword.Text)) 
			{
				UpdateContactsGrid(tbKeyword.Text);
				e.Handled = true;
			}
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(tbKeyword.Text))
			{
				UpdateContactsGrid(tbKeyword.Text);
			}
		}
	}
}
