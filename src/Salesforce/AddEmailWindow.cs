/*
 * Lets the user link a message to Salesforce records: one "Who" (a contact or lead) and one "What"
 * (an account, asset, campaign, case, contract or opportunity), and edit the message text. The
 * constructor builds the DataTables behind both grids and seeds the Who search text and the
 * message. OnLoad logs in through BindingManager and, on success, stores the SOAP binding and runs
 * a first Who search. Each search escapes the user's text, sends one SOSL query, sorts the
 * returned records by type and fills a DataTable. For types that carry an AccountId, a second
 * retrieve call fetches account names. Public properties expose the ID of the first selected row
 * of each grid and the edited message.
 */
namespace cysaLin.Salesforce
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;
	using System.Data;
	using System.Text;
	using DevExpress.XtraEditors;
	using DevExpress.LookAndFeel;
	using DevExpress.XtraGrid;
	using DevExpress.XtraGrid.Views.Grid;
	using DevExpress.XtraGrid.Columns;

	using cysaLin.Forms;
	using cysaLin.Objects;
	using cysaLin.sforce;

	/// <summary>
	/// Summary description for AddEmailWindow.
	/// </summary>
	public class AddEmailWindow : BaseForm
	{
		/// <summary>
		/// Replaces the hidden grid when a search leaves its table empty; it is also the designer's
		/// starting text for lblWhatMessage.
		/// </summary>
		private const string NotFoundMessage = "Your search criteria returned no records. Please try again.";
		/// <summary>
		/// Shown while a search runs; PerformWhoSearch repaints the Who tab so this text appears
		/// before the blocking web call.
		/// </summary>
		private const string SearchingMessage = "Searching...";
		// Tables with search results
		private DataTable tblWhatResult;
		/// <summary>
		/// Backs grdWhoResults. Both Who result types share its columns, so lead rows leave Account
		/// and AccountSite empty.
		/// </summary>
		private DataTable tblWhoResult;

		/// <summary>
		/// Stays null until OnLoad succeeds in logging in, so neither search may run before then.
		/// </summary>
		private SforceService binding;

		private TabControl tabControl1;
		private TabPage tpWho;
		private TabPage tpWhat;
		private TabPage tpMessage;
		private Label label1;
		private Button btnSearchWho;
		private GridControl grdWhoResults;
		private GridView grdViewWhoResults;
		private GridColumn gridWhoColumnType;
        private DevExpress.XtraEditors.Repository.PersistentRepository persistentRepository;
		private GridColumn gridWhoColumnFullName;
		private GridColumn gridWhoColumnAccount;
		private GridColumn gridWhoColumnAccountSite;
		private GridColumn gridWhoColumnEmail;
		private Button btnAdd;
		private Button btnCancel;
		private TextEdit tbSearchTextWho;
		private Button btnSearchWhat;
		private TextEdit tbSearchTextWhat;
		private Label label2;
		private GroupBox groupBox1;
		/// <summary>
		/// Multi-extended selection; PerformWhatSearch reads selections by index, so the item order
		/// set in InitializeComponent fixes which object each index queries.
		/// </summary>
		private ListBox lbSearchOptions;
		private GridControl grdWhatResults;
		/// <summary>
		/// Registered in grdWhatResults' view collection but not as its MainView; the What grid
		/// displays grdViewWhatResults.
		/// </summary>
		private GridView gridView1;
		private GridView grdViewWhatResults;
		private Label lblWhatMessage;
		private Label label3;
		private MemoEdit memoMessage;
		private Label lblWhoMessage;
		private GridColumn gridWhatColumnType;
		private GridColumn gridWhatColumnName;
		private GridColumn gridWhatColumnAccount;
		private GridColumn gridWhatColumnPhone;
		private GridColumn gridWhatColumnStage;
		private GridColumn gridWhatColumnDate;
		/// <summary>
		/// Shared editor for both Type columns: not focusable and painted in control colors, so the
		/// type reads as a label rather than a cell.
		/// </summary>
		DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTypeEdit;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent must run first because the Init*Table methods bind the new tables to
		/// grids it creates. Setting tbSearchTextWho.Text raises its TextChanged handler, which
		/// enables the Who "Go!" button when the text has two or more characters.
		/// </summary>
		public AddEmailWindow(string searchText, string emailMessage)
		{
			InitializeComponent();

			InitWhoResultTable();
			InitWhatResultTable();

			tbSearchTextWho.Text = searchText;
			memoMessage.Text = emailMessage;

            // Hooked here, not in the designer. The handler unhooks itself the first time the What
            // tab is chosen.
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// DialogResult serves as the flag between the two steps. A failed login sets it to Cancel
		/// through CloseCancel, and the check below then skips storing the binding and the first
		/// search.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			if (!BindingManager.Instance.Login())
			{
				this.CloseCancel();
			}

			if (this.DialogResult != DialogResult.Cancel)
			{
				binding = BindingManager.Instance.Binding;
				// This first search runs even if the seeded text is shorter than the two
				// characters that gate the button.
				PerformWhoSearch();
			}
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tpWho = new System.Windows.Forms.TabPage();
			this.lblWhoMessage = new System.Windows.Forms.Label();
			this.grdWhoResults = new DevExpress.XtraGrid.GridControl();
			this.persistentRepository = new DevExpress.XtraEditors.Repository.PersistentRepository(this.components);
			this.repositoryItemTypeEdit = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.grdViewWhoResults = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridWhoColumnType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridWhoColumnFullName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridWhoColumnAccount = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridWhoColumnAccountSite = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridWhoColumnEmail = new DevExpress.XtraGrid.Columns.GridColumn();
			this.btnSearchWho = new System.Windows.Forms.Button();
			this.tbSearchTextWho = new DevExpress.XtraEditors.TextEdit();
			this.label1 = new System.Windows.Forms.Label();
			this.tpWhat = new System.Windows.Forms.TabPage();
			this.lblWhatMessage = new System.Windows.Forms.Label();
			this.grdWhatResults = new DevExpress.XtraGrid.GridControl();
			this.grdViewWhatResults = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridWhatColumnType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridWhatColumnName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridWhatColumnAccount = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridWhatColumnPhone = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridWhatColumnStage = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridWhatColumnDate = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lbSearchOptions = new System.Windows.Forms.ListBox();
			this.btnSearchWhat = new System.Windows.Forms.Button();
			this.tbSearchTextWhat = new DevExpress.XtraEditors.TextEdit();
			this.label2 = new System.Windows.Forms.Label();
			this.tpMessage = new System.Windows.Forms.TabPage();
			this.memoMessage = new DevExpress.XtraEditors.MemoEdit();
			this.label3 = new System.Windows.Forms.Label();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.tpWho.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdWhoResults)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTypeEdit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grdViewWhoResults)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tbSearchTextWho.Properties)).BeginInit();
			this.tpWhat.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdWhatResults)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grdViewWhatResults)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbSearchTextWhat.Properties)).BeginInit();
			this.tpMessage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.memoMessage.Properties)).BeginInit();
			this.SuspendLayout();
			this.tabControl1.Controls.Add(this.tpWho);
			this.tabControl1.Controls.Add(this.tpWhat);
			this.tabControl1.Controls.Add(this.tpMessage);
			this.tabControl1.Location = new System.Drawing.Point(6, 6);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(508, 410);
			this.tabControl1.TabIndex = 0;
			this.tpWho.Controls.Add(this.lblWhoMessage);
			this.tpWho.Controls.Add(this.grdWhoResults);
			this.tpWho.Controls.Add(this.btnSearchWho);
			this.tpWho.Controls.Add(this.tbSearchTextWho);
			this.tpWho.Controls.Add(this.label1);
			this.tpWho.Location = new System.Drawing.Point(4, 22);
			this.tpWho.Name = "tpWho";
			this.tpWho.Size = new System.Drawing.Size(500, 384);
			this.tpWho.TabIndex = 0;
			this.tpWho.Text = "Relate (Who)";
			this.lblWhoMessage.Location = new System.Drawing.Point(56, 96);
			this.lblWhoMessage.Name = "lblWhoMessage";
			this.lblWhoMessage.Size = new System.Drawing.Size(416, 64);
			this.lblWhoMessage.TabIndex = 4;
			this.lblWhoMessage.Text = SearchingMessage;
			this.lblWhoMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lblWhoMessage.Visible = false;
			// 
			// grdWhoResults
			// 
			this.grdWhoResults.EmbeddedNavigator.Name = "";
			this.grdWhoResults.ExternalRepository = this.persistentRepository;
			this.grdWhoResults.Location = new System.Drawing.Point(10, 96);
			this.grdWhoResults.MainView = this.grdViewWhoResults;
			this.grdWhoResults.Name = "grdWhoResults";
			this.grdWhoResults.Size = new System.Drawing.Size(480, 231);
			this.grdWhoResults.TabIndex = 2;
			this.grdWhoResults.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdViewWhoResults});
			this.persistentRepository.Items.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTypeEdit});
			this.repositoryItemTypeEdit.AllowFocused = false;
			this.repositoryItemTypeEdit.Appearance.BackColor = System.Drawing.SystemColors.Control;
			this.repositoryItemTypeEdit.Appearance.BackColor2 = System.Drawing.SystemColors.Control;
			this.repositoryItemTypeEdit.Appearance.BorderColor = System.Drawing.SystemColors.Control;
			this.repositoryItemTypeEdit.Appearance.ForeColor = System.Drawing.SystemColors.ControlText;
			this.repositoryItemTypeEdit.Appearance.Options.UseBackColor = true;
			this.repositoryItemTypeEdit.Appearance.Options.UseBorderColor = true;
			this.repositoryItemTypeEdit.Appearance.Options.UseForeColor = true;
			this.repositoryItemTypeEdit.AppearanceFocused.BackColor = System.Drawing.SystemColors.Control;
			this.repositoryItemTypeEdit.AppearanceFocused.BackColor2 = System.Drawing.SystemColors.Control;
			this.repositoryItemTypeEdit.AppearanceFocused.BorderColor = System.Drawing.SystemColors.Control;
			this.repositoryItemTypeEdit.AppearanceFocused.ForeColor = System.Drawing.SystemColors.ControlText;
			this.repositoryItemTypeEdit.AppearanceFocused.Options.UseBackColor = true;
			this.repositoryItemTypeEdit.AppearanceFocused.Options.UseBorderColor = true;
			this.repositoryItemTypeEdit.AppearanceFocused.Options.UseForeColor = true;
			this.repositoryItemTypeEdit.AutoHeight = false;
			this.repositoryItemTypeEdit.Name = "repositoryItemTypeEdit";
			this.grdViewWhoResults.Appearance.EvenRow.BackColor = System.Drawing.Color.Gold;
			this.grdViewWhoResults.Appearance.EvenRow.Options.UseBackColor = true;
			this.grdViewWhoResults.Appearance.OddRow.BackColor = System.Drawing.Color.White;
			this.grdViewWhoResults.Appearance.OddRow.Options.UseBackColor = true;
			this.grdViewWhoResults.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridWhoColumnType,
            this.gridWhoColumnFullName,
            this.gridWhoColumnAccount,
            this.gridWhoColumnAccountSite,
            this.gridWhoColumnEmail});
			this.grdViewWhoResults.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
			this.grdViewWhoResults.GridControl = this.grdWhoResults;
			this.grdViewWhoResults.Name = "grdViewWhoResults";
			this.grdViewWhoResults.OptionsBehavior.Editable = false;
			this.grdViewWhoResults.OptionsView.EnableAppearanceEvenRow = true;
			this.grdViewWhoResults.OptionsView.EnableAppearanceOddRow = true;
			this.grdViewWhoResults.OptionsView.ShowGroupPanel = false;
			this.grdViewWhoResults.OptionsView.ShowIndicator = false;
			// 
			// gridWhoColumnType
			// 
			this.gridWhoColumnType.AppearanceCell.BackColor = System.Drawing.SystemColors.Control;
			this.gridWhoColumnType.AppearanceCell.Options.UseBackColor = true;
			this.gridWhoColumnType.ColumnEdit = this.repositoryItemTypeEdit;
			this.gridWhoColumnType.FieldName = "ObjectType";
			this.gridWhoColumnType.Name = "gridWhoColumnType";
			this.gridWhoColumnType.OptionsColumn.AllowFocus = false;
			this.gridWhoColumnType.Visible = true;
			this.gridWhoColumnType.VisibleIndex = 0;
			// 
			// gridWhoColumnFullName
			// 
			this.gridWhoColumnFullName.Caption = "Full Name";
			this.gridWhoColumnFullName.FieldName = "FullName";
			this.gridWhoColumnFullName.Name = "gridWhoColumnFullName";
			this.gridWhoColumnFullName.Visible = true;
			this.gridWhoColumnFullName.VisibleIndex = 1;
			// 
			// gridWhoColumnAccount
			// 
			this.gridWhoColumnAccount.Caption = "Account";
			this.gridWhoColumnAccount.FieldName = "Account";
			this.gridWhoColumnAccount.Name = "gridWhoColumnAccount";
			this.gridWhoColumnAccount.Visible = true;
			this.gridWhoColumnAccount.VisibleIndex = 2;
			// 
			// gridWhoColumnAccountSite
			// 
			this.gridWhoColumnAccountSite.Caption = "Account Site";
			this.gridWhoColumnAccountSite.FieldName = "AccountSite";
			this.gridWhoColumnAccountSite.Name = "gridWhoColumnAccountSite";
			this.gridWhoColumnAccountSite.Visible = true;
			this.gridWhoColumnAccountSite.VisibleIndex = 3;
			// 
			// gridWhoColumnEmail
			// 
			this.gridWhoColumnEmail.Caption = "Email";
			this.gridWhoColumnEmail.FieldName = "Email";
			this.gridWhoColumnEmail.Name = "gridWhoColumnEmail";
			this.gridWhoColumnEmail.Visible = true;
			this.gridWhoColumnEmail.VisibleIndex = 4;
			// 
			// btnSearchWho
			// 
			this.btnSearchWho.Enabled = false;
			this.btnSearchWho.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSearchWho.Location = new System.Drawing.Point(256, 63);
			this.btnSearchWho.Name = "btnSearchWho";
			this.btnSearchWho.TabIndex = 1;
			this.btnSearchWho.Text = "Go!";
			this.btnSearchWho.Click += new System.EventHandler(this.btnSearchWho_Click);
			this.tbSearchTextWho.Location = new System.Drawing.Point(8, 64);
			this.tbSearchTextWho.Name = "tbSearchTextWho";
			this.tbSearchTextWho.Size = new System.Drawing.Size(231, 20);
			this.tbSearchTextWho.TabIndex = 0;
			this.tbSearchTextWho.TextChanged += new System.EventHandler(this.tbSearchTextWho_TextChanged);
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(480, 42);
			this.label1.TabIndex = 0;
			this.label1.Text = "Select a contact or a lead to associate with the current message.";
			this.tpWhat.Controls.Add(this.lblWhatMessage);
			this.tpWhat.Controls.Add(this.grdWhatResults);
			this.tpWhat.Controls.Add(this.groupBox1);
			this.tpWhat.Controls.Add(this.btnSearchWhat);
			this.tpWhat.Controls.Add(this.tbSearchTextWhat);
			this.tpWhat.Controls.Add(this.label2);
			this.tpWhat.Location = new System.Drawing.Point(4, 22);
			this.tpWhat.Name = "tpWhat";
			this.tpWhat.Size = new System.Drawing.Size(500, 384);
			this.tpWhat.TabIndex = 1;
			this.tpWhat.Text = "Relate (What)";
			this.lblWhatMessage.Location = new System.Drawing.Point(42, 128);
			this.lblWhatMessage.Name = "lblWhatMessage";
			this.lblWhatMessage.Size = new System.Drawing.Size(416, 64);
			this.lblWhatMessage.TabIndex = 8;
			this.lblWhatMessage.Text = NotFoundMessage;
			this.lblWhatMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lblWhatMessage.Visible = false;
			// 
			// grdWhatResults
			// 
			this.grdWhatResults.EmbeddedNavigator.Name = "";
			this.grdWhatResults.ExternalRepository = this.persistentRepository;
			this.grdWhatResults.Location = new System.Drawing.Point(15, 128);
			this.grdWhatResults.MainView = this.grdViewWhatResults;
			this.grdWhatResults.Name = "grdWhatResults";
			this.grdWhatResults.Size = new System.Drawing.Size(471, 208);
			this.grdWhatResults.TabIndex = 3;
			this.grdWhatResults.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdViewWhatResults,
            this.gridView1});
			this.grdViewWhatResults.Appearance.EvenRow.BackColor = System.Drawing.Color.Gold;
			this.grdViewWhatResults.Appearance.EvenRow.Options.UseBackColor = true;
			this.grdViewWhatResults.Appearance.OddRow.BackColor = System.Drawing.Color.White;
			this.grdViewWhatResults.Appearance.OddRow.Options.UseBackColor = true;
			this.grdViewWhatResults.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridWhatColumnType,
            this.gridWhatColumnName,
            this.gridWhatColumnAccount,
            this.gridWhatColumnPhone,
            this.gridWhatColumnStage,
            this.gridWhatColumnDate});
			this.grdViewWhatResults.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
			this.grdViewWhatResults.GridControl = this.grdWhatResults;
			this.grdViewWhatResults.Name = "grdViewWhatResults";
			this.grdViewWhatResults.OptionsBehavior.Editable = false;
			this.grdViewWhatResults.OptionsView.EnableAppearanceEvenRow = true;
			this.grdViewWhatResults.OptionsView.EnableAppearanceOddRow = true;
			this.grdViewWhatResults.OptionsView.ShowGroupPanel = false;
			this.grdViewWhatResults.OptionsView.ShowIndicator = false;
			// 
			// gridWhatColumnType
			// 
			this.gridWhatColumnType.AppearanceCell.BackColor = System.Drawing.SystemColors.Control;
			this.gridWhatColumnType.AppearanceCell.Options.UseBackColor = true;
			this.gridWhatColumnType.ColumnEdit = this.repositoryItemTypeEdit;
			this.gridWhatColumnType.FieldName = "ObjectType";
			this.gridWhatColumnType.Name = "gridWhatColumnType";
			this.gridWhatColumnType.OptionsColumn.AllowFocus = false;
			this.gridWhatColumnType.Visible = true;
			this.gridWhatColumnType.VisibleIndex = 0;
			// 
			// gridWhatColumnName
			// 
			this.gridWhatColumnName.FieldName = "Name";
			this.gridWhatColumnName.Name = "gridWhatColumnName";
			this.gridWhatColumnName.Visible = true;
			this.gridWhatColumnName.VisibleIndex = 1;
			// 
			// gridWhatColumnAccount
			// 
			this.gridWhatColumnAccount.FieldName = "Account";
			this.gridWhatColumnAccount.Name = "gridWhatColumnAccount";
			this.gridWhatColumnAccount.Visible = true;
			this.gridWhatColumnAccount.VisibleIndex = 2;
			// 
			// gridWhatColumnPhone
			// 
			this.gridWhatColumnPhone.FieldName = "Phone";
			this.gridWhatColumnPhone.Name = "gridWhatColumnPhone";
			this.gridWhatColumnPhone.Visible = true;
			this.gridWhatColumnPhone.VisibleIndex = 3;
			// 
			// gridWhatColumnStage
			// 
			this.gridWhatColumnStage.FieldName = "Stage";
			this.gridWhatColumnStage.Name = "gridWhatColumnStage";
			this.gridWhatColumnStage.Visible = true;
			this.gridWhatColumnStage.VisibleIndex = 4;
			// 
			// gridWhatColumnDate
			// 
			this.gridWhatColumnDate.FieldName = "Date";
			this.gridWhatColumnDate.Name = "gridWhatColumnDate";
			this.gridWhatColumnDate.Visible = true;
			this.gridWhatColumnDate.VisibleIndex = 5;
			// 
			// gridView1
			// 
			this.gridView1.GridControl = this.grdWhatResults;
			this.gridView1.Name = "gridView1";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lbSearchOptions);
			this.groupBox1.Location = new System.Drawing.Point(349, 1);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(138, 115);
			this.groupBox1.TabIndex = 6;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Search Options";
			this.lbSearchOptions.Items.AddRange(new object[] {
            "Accounts",
            "Assets",
            "Campaigns",
            "Cases",
            "Contracts",
            "Opportunities"});
			this.lbSearchOptions.Location = new System.Drawing.Point(6, 16);
			this.lbSearchOptions.Name = "lbSearchOptions";
			this.lbSearchOptions.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lbSearchOptions.Size = new System.Drawing.Size(126, 95);
			this.lbSearchOptions.TabIndex = 2;
			this.btnSearchWhat.Enabled = false;
			this.btnSearchWhat.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSearchWhat.Location = new System.Drawing.Point(256, 93);
			this.btnSearchWhat.Name = "btnSearchWhat";
			this.btnSearchWhat.TabIndex = 1;
			this.btnSearchWhat.Text = "Go!";
			this.btnSearchWhat.Click += new System.EventHandler(this.btnSearchWhat_Click);
			this.tbSearchTextWhat.Location = new System.Drawing.Point(16, 96);
			this.tbSearchTextWhat.Name = "tbSearchTextWhat";
			this.tbSearchTextWhat.Size = new System.Drawing.Size(231, 20);
			this.tbSearchTextWhat.TabIndex = 0;
			this.tbSearchTextWhat.TextChanged += new System.EventHandler(this.tbSearchTextWhat_TextChanged);
			this.label2.Location = new System.Drawing.Point(8, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(328, 42);
			this.label2.TabIndex = 3;
			this.label2.Text = "Select a record to associate with the current message.";
			this.tpMessage.Controls.Add(this.memoMessage);
			this.tpMessage.Controls.Add(this.label3);
			this.tpMessage.Location = new System.Drawing.Point(4, 22);
			this.tpMessage.Name = "tpMessage";
			this.tpMessage.Size = new System.Drawing.Size(500, 384);
			this.tpMessage.TabIndex = 2;
			this.tpMessage.Text = "Message";
			this.memoMessage.Location = new System.Drawing.Point(12, 48);
			this.memoMessage.Name = "memoMessage";
			this.memoMessage.Size = new System.Drawing.Size(477, 323);
			this.memoMessage.TabIndex = 0;
			this.label3.Location = new System.Drawing.Point(10, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(480, 33);
			this.label3.TabIndex = 4;
			this.label3.Text = "Below is the text of the current message. You can edit this content before adding the message to Salesforce.";
			this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAdd.Location = new System.Drawing.Point(264, 424);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(156, 24);
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Text = "Add to Salesforce";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(432, 424);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(520, 453);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.Location = new System.Drawing.Point(12, 12);
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddEmailWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Add...";
			this.tabControl1.ResumeLayout(false);
			this.tpWho.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdWhoResults)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTypeEdit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grdViewWhoResults)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tbSearchTextWho.Properties)).EndInit();
			this.tpWhat.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdWhatResults)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grdViewWhatResults)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tbSearchTextWhat.Properties)).EndInit();
			this.tpMessage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.memoMessage.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Shows "Searching...", clears tblWhoResult, queries contacts and leads, and adds contact
		/// rows with their account name and site before lead rows. The grid is shown only when at
		/// least one row ends up in the table.
		/// </summary>
		private void PerformWhoSearch() 
		{
			Cursor = Cursors.WaitCursor;

			grdWhoResults.Visible = false;
			lblWhoMessage.Text = SearchingMessage;
			lblWhoMessage.Visible = true;
			// The search below is synchronous on the UI thread, so without this forced repaint the
			// label would not paint until the call returns.
			tpWho.Refresh();

			// Clears rows only; the table stays bound to the grid, so the grid picks up the new
			// rows as they are added.
			tblWhoResult.Clear();

			// Escaping of Lucene special chars
			string sSearchString = this.EscapeSpecChars(this.tbSearchTextWho.Text);

			SearchResult sr=null;

			//Perform a SOSL search:
			try
			{
				// The escaped text is wrapped in wildcards. For input "smith" the query is find
				// {*smith*} in all fields returning contact(id, FirstName, LastName, AccountId,
				// Email), lead(id, FirstName, LastName, Email). A failure is posted and sr stays
				// null, which ends in the not-found message.
				sr = binding.search( 
							"find {*" + sSearchString + "*} " +
							"in all fields returning " +
							"contact(id, FirstName, LastName, AccountId, Email), " +
							"lead(id, FirstName, LastName, Email)");
			}
			catch (Exception e)
			{
				ExceptionManager.AsyncPostException("Exception occured during searching SF (Who)", e);
			}

			if(sr != null)
			{
				//Get the records returned from the search.
				cysaLin.sforce.SearchRecord[] records = sr.searchRecords;

				if((records != null) && (records.Length > 0))
				{
					try
					{
						ArrayList contactArray = new ArrayList();
						ArrayList leadArray = new ArrayList();
						// Filling search result arrays by actual contacts & leads
						for (int nRecordIndex = 0; nRecordIndex < records.Length; nRecordIndex++)
						{
							cysaLin.sforce.sObject recordItem = records[nRecordIndex].record;
							// Records of any other type are ignored.
							if (recordItem is Lead)
							{
								leadArray.Add(recordItem);
							}
							else if (recordItem is Contact)
							{
								contactArray.Add(recordItem);
							}
						}

						// Processing contacts
						if (contactArray.Count > 0)
						{
							// Parallel arrays: slot i holds the row and the AccountId of the same
							// contact, so the retrieve results below can be matched by position.
							DataRow[] contactRowsArray = new DataRow[contactArray.Count];
							string[] accountIDArray = new string[contactArray.Count];
							for (int nContactIndex = 0; nContactIndex < contactArray.Count; nContactIndex++)
							{
								Contact item = (Contact)contactArray[nContactIndex];

								// adding row in result table
								DataRow contactRow = tblWhoResult.NewRow();
								contactRowsArray[nContactIndex] = contactRow;
								accountIDArray[nContactIndex] = item.AccountId;

								contactRow["ID"] = item.Id;
								contactRow["ObjectType"] = "Contact";
								// A char between two strings concatenates, giving e.g. "Ann Lee".
								contactRow["FullName"] = item.FirstName + ' ' + item.LastName;
								contactRow["Email"] = item.Email;
							}

							// Get Account row for appropriate contacts

							cysaLin.sforce.sObject[] accounts;
							// The results are matched to contactRowsArray by index. A contact row
							// reaches the table only in the loop below, once for each entry in the
							// returned array.
							accounts = this.binding.retrieve("Name, Site", "Account", accountIDArray);

							// Add contact data with account data
							for (int nAccountIndex = 0; nAccountIndex < accounts.Length; nAccountIndex++)
							{
								// A null entry leaves Account and AccountSite as DBNull, but the
								// row is still added.
								if(accounts[nAccountIndex] != null)
								{
									Account account = (Account)accounts[nAccountIndex];

									contactRowsArray[nAccountIndex]["Account"] = account.Name;
									contactRowsArray[nAccountIndex]["AccountSite"] = account.Site;
								}
								// The row is added only after its account columns are filled.
								tblWhoResult.Rows.Add(contactRowsArray[nAccountIndex]);
							}	
						}

						// Processing leads
						if (leadArray.Count > 0)
						{
							// Leads get no account lookup.
							for (int nLeadIndex = 0; nLeadIndex < leadArray.Count; nLeadIndex++)
							{
								Lead item = (Lead)leadArray[nLeadIndex];

								DataRow leadRow = tblWhoResult.NewRow();
								leadRow["ID"] = item.Id;
								leadRow["ObjectType"] = "Lead";
								leadRow["FullName"] = item.FirstName + ' ' + item.LastName;
								leadRow["Email"] = item.Email;

								tblWhoResult.Rows.Add(leadRow);
							}
						}
					}
					catch(Exception e)
					{
						// Rows added before the exception stay in the table and are shown.
						ExceptionManager.AsyncPostException("Exception occured during parsing search data from SF (Who)", e);
					}
				}
			}

			// With no rows the label stays visible with the not-found text and the grid stays
			// hidden.
			if (tblWhoResult.Rows.Count == 0)
			{
				lblWhoMessage.Text = NotFoundMessage;
			}
			else
			{
				lblWhoMessage.Visible = false;
				grdWhoResults.Visible = true;
			}

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Builds one SOSL query from the object types that are both selected in lbSearchOptions
		/// and reported searchable by describeSObject, then fills tblWhatResult. Rows go in this
		/// order: opportunities, accounts, assets, campaigns, cases, contracts.
		/// </summary>
		private void PerformWhatSearch()
		{
			Cursor = Cursors.WaitCursor;

			tblWhatResult.Clear();

			grdWhatResults.Visible = false;
			lblWhatMessage.Text = SearchingMessage;
			lblWhatMessage.Visible = true;

			// Index i is the list box item in designer order: 0 Accounts, 1 Assets, 2 Campaigns, 3
			// Cases, 4 Contracts, 5 Opportunities.
			ListBox.SelectedIndexCollection selectedValues = lbSearchOptions.SelectedIndices;
			
			bool bSrchAcc = selectedValues.Contains(0);
			bool bSrchAsset = selectedValues.Contains(1);
			bool bSrchCamp = selectedValues.Contains(2);
			bool bSrchCase = selectedValues.Contains(3);
			bool bSrchContract = selectedValues.Contains(4);
			bool bSrchOpp = selectedValues.Contains(5);

			bool accessibleAcc = false;
			bool accessibleAsset = false;
			bool accessibleCamp = false;
			bool accessibleCase = false;
			bool accessibleContract = false;
			bool accessibleOpp = false;

			//Check if an object is searchable, create describeResult object
			if (bSrchAcc)
			{
				// Any exception is swallowed and leaves the flag false, so that type is silently
				// dropped from the query.
				try
				{
					cysaLin.sforce.DescribeSObjectResult describeResult = binding.describeSObject("Account");
					if (describeResult != null)
					{
						accessibleAcc = describeResult.searchable;
					}
				}
				catch
				{}
			}

			if (bSrchAsset)
			{
				try
				{
					cysaLin.sforce.DescribeSObjectResult describeResult = this.binding.describeSObject("Asset");
					if (describeResult != null)
					{
						accessibleAsset = describeResult.searchable;
					}
				}
				catch
				{}
			}

			if (bSrchCamp)
			{
				try
				{
					cysaLin.sforce.DescribeSObjectResult describeResult = this.binding.describeSObject("Campaign");
					if (describeResult != null)
					{
						accessibleCamp = describeResult.searchable;
					}
				}
				catch{}
			}

			if (bSrchCase)
			{
				try
				{
					cysaLin.sforce.DescribeSObjectResult describeResult = this.binding.describeSObject("Case");
					if (describeResult != null)
					{
						accessibleCase = describeResult.searchable;
					}
				}
				catch{}
			}

			if (bSrchContract)
			{
				try
				{
					cysaLin.sforce.DescribeSObjectResult describeResult = this.binding.describeSObject("Contract");
					if (describeResult != null)
					{
						accessibleContract = describeResult.searchable;
					}
				}
				catch{}
			}

			if (bSrchOpp)
			{
				try
				{
					cysaLin.sforce.DescribeSObjectResult describeResult = this.binding.describeSObject("Opportunity");
					if (describeResult != null)
					{
						accessibleOpp = describeResult.searchable;
					}
				}
				catch{}
			}

			string sSearchString = this.EscapeSpecChars(this.tbSearchTextWhat.Text);

			string searchQuery = "find {*" + sSearchString + "*} " +
				"in all fields returning ";
			string sFields = string.Empty;

			// Each type that is both selected and searchable appends one returning clause ending
			// in ", ".
			if (bSrchAcc && accessibleAcc)
			{
				sFields += "account(id, Name, Phone), ";
			}

			if (bSrchAsset && accessibleAsset)
			{
				sFields += "asset(id, Name, AccountId), ";
			}

			if (bSrchCamp && accessibleCamp)
			{
				sFields += "campaign(id, Name), ";
			}

			if (bSrchCase && accessibleCase)
			{
				sFields += "case(id, CaseNumber, AccountId, Status), ";
			}

			if (bSrchContract && accessibleContract)
			{
				sFields += "contract(id, ContractNumber, AccountId, Status), ";
			}

			if (bSrchOpp && accessibleOpp)
			{
				sFields += "opportunity(id, Name, AccountId, StageName, CloseDate), ";
			}

			// When no type qualifies, no query is sent; the table stays empty and the not-found
			// text is shown.
			if (sFields.Length > 0)
			{
				// Drops the trailing ", ". With only Accounts and Campaigns the result is
				// "account(id, Name, Phone), campaign(id, Name)".
				sFields = sFields.Substring(0, sFields.Length - 2);
				cysaLin.sforce.SearchResult sr = null;
				try
				{
					sr = this.binding.search(searchQuery + sFields);
				}
				catch (Exception e)
				{
					ExceptionManager.AsyncPostException("Exception occured during searching SF (What)", e);
				}

				if(sr != null)
				{
					//Get the records returned from the search.
					cysaLin.sforce.SearchRecord[] records = sr.searchRecords;

					if((records != null) && (records.Length > 0))
					{
						try
						{
							ArrayList arrAccount = new ArrayList();
							ArrayList arrAsset = new ArrayList();
							ArrayList arrCampaign = new ArrayList();
							ArrayList arrCase = new ArrayList();
							ArrayList arrContract = new ArrayList();
							ArrayList arrOpp = new ArrayList();

							// Records of any type not tested here are ignored.
							for (int nRecordIndex = 0; nRecordIndex < records.Length; nRecordIndex++)
							{
								cysaLin.sforce.sObject rec = records[nRecordIndex].record;
								if (rec is Account)
								{
									arrAccount.Add(rec);
								}
								else if (rec is Asset)
								{
									arrAsset.Add(rec);
								}
								else if (rec is Campaign)
								{
									arrCampaign.Add(rec);
								}
								else if (rec is Case)
								{
									arrCase.Add(rec);
								}
								else if (rec is Contract)
								{
									arrContract.Add(rec);
								}
								else if (rec is Opportunity)
								{
									arrOpp.Add(rec);
								}
							}

							// Processing opportunities
							if (arrOpp.Count > 0)
							{
								// Same parallel-array pattern as contacts: row i and accountsId[i]
								// belong to the same opportunity.
								DataRow[] opportunityRowsArray = new DataRow[arrOpp.Count];
								string[] accountsId = new string[arrOpp.Count];

								for (int nOpIndex = 0; nOpIndex < arrOpp.Count; nOpIndex++)
								{
									Opportunity srecord = (Opportunity)arrOpp[nOpIndex];

									// adding row in result table
									DataRow lRow = tblWhatResult.NewRow();
									opportunityRowsArray[nOpIndex] = lRow;
									accountsId[nOpIndex] = srecord.AccountId;

									lRow["ID"] = srecord.Id;
									lRow["ObjectType"] = "Opportunity";
									lRow["Name"] = srecord.Name;
									lRow["Stage"] = srecord.StageName;
									// Stored in the DateTime-typed Date column.
									lRow["Date"] = srecord.CloseDate;
								}

								// Get Account row for appropriate opportunities
								cysaLin.sforce.sObject[] accounts = binding.retrieve("Name", "Account", accountsId);

								// Add opportunity data with account data
								for (int nAccountIndex = 0; nAccountIndex < accounts.Length; nAccountIndex++)
								{
									if(accounts[nAccountIndex] != null)
									{
										Account account = (Account)accounts[nAccountIndex];

										opportunityRowsArray[nAccountIndex]["Account"] = account.Name;
									}
									// Each opportunity row is added once for each entry in
									// accounts, whether or not an account was found.
									tblWhatResult.Rows.Add(opportunityRowsArray[nAccountIndex]);
								}
							}

							// Processing accounts
							if (arrAccount.Count > 0)
							{
								// Accounts need no lookup; they carry their own Name and Phone.
								for (int nAccountIndex = 0; nAccountIndex < arrAccount.Count; nAccountIndex++)
								{
									Account rec = (Account)arrAccount[nAccountIndex];

									DataRow lRow = tblWhatResult.NewRow();
									lRow["ID"] = rec.Id;
									lRow["ObjectType"] = "Account";
									lRow["Name"] = rec.Name;
									lRow["Phone"] = rec.Phone;

									tblWhatResult.Rows.Add(lRow);
								}
							}

							// Processing Assets
							if (arrAsset.Count > 0)
							{
								// Assets fill only Name here; the Account column comes from the
								// positional retrieve below.
								DataRow[] assetRowsArray = new DataRow[arrAsset.Count];
								string[] accountsId = new string[arrAsset.Count];

								for (int nAssetIndex = 0; nAssetIndex < arrAsset.Count; nAssetIndex++)
								{
									Asset srecord = (Asset)arrAsset[nAssetIndex];

									// adding row in result table
									DataRow lRow = tblWhatResult.NewRow();
									assetRowsArray[nAssetIndex] = lRow;
									accountsId[nAssetIndex] = srecord.AccountId;

									lRow["ID"] = srecord.Id;
									lRow["ObjectType"] = "Asset";
									lRow["Name"] = srecord.Name;
								}

								// Get Account row for appropriate assets
								cysaLin.sforce.sObject[] accounts = binding.retrieve("Name", "Account", accountsId);

								// Add asset data with account data
								for (int nAccountIndex = 0; nAccountIndex < accounts.Length; nAccountIndex++)
								{
									if(accounts[nAccountIndex] != null)
									{
										Account account = (Account)accounts[nAccountIndex];

										assetRowsArray[nAccountIndex]["Account"] = account.Name;
									}
									tblWhatResult.Rows.Add(assetRowsArray[nAccountIndex]);
								}
							}

							/// Processing campaign
							if (arrCampaign.Count > 0)
							{
								// Campaigns fill only ID, ObjectType and Name.
								for (int nCampaignIndex = 0; nCampaignIndex < arrCampaign.Count; nCampaignIndex++)
								{
									Campaign rec = (Campaign)arrCampaign[nCampaignIndex];
									DataRow lRow = tblWhatResult.NewRow();
									lRow["ID"] = rec.Id;
									lRow["ObjectType"] = "Campaign";
									lRow["Name"] = rec.Name;

									tblWhatResult.Rows.Add(lRow);
								}
							}

							// Processing cases
							if (arrCase.Count > 0)
							{
								DataRow[] caseRowsArray = new DataRow[arrCase.Count];
								string[] accountsId = new string[arrCase.Count];

								for (int nCaseIndex = 0; nCaseIndex < arrCase.Count; nCaseIndex++)
								{
									Case srecord = (Case)arrCase[nCaseIndex];

									// adding row in result table
									DataRow lRow = tblWhatResult.NewRow();
									caseRowsArray[nCaseIndex] = lRow;
									accountsId[nCaseIndex] = srecord.AccountId;

									lRow["ID"] = srecord.Id;
									lRow["ObjectType"] = "Case";
									// The columns are shared by all types, so a case shows its
									// CaseNumber under Name and its Status under Stage.
									lRow["Name"] = srecord.CaseNumber;
									lRow["Stage"] = srecord.Status;
								}

								// Get Account row for appropriate cases
								cysaLin.sforce.sObject[] accounts = binding.retrieve("Name", "Account", accountsId);

								// Add case data with account data
								for (int nAccountIndex = 0; nAccountIndex < accounts.Length; nAccountIndex++)
								{
									if(accounts[nAccountIndex] != null)
									{
										Account account = (Account)accounts[nAccountIndex];

										caseRowsArray[nAccountIndex]["Account"] = account.Name;
									}
									tblWhatResult.Rows.Add(caseRowsArray[nAccountIndex]);
								}
							}

							// Processing contracts
							if (arrContract.Count > 0)
							{
								DataRow[] contractRowsArray = new DataRow[arrContract.Count];
								string[] accountsId = new string[arrContract.Count];

								for (int nContractIndex = 0; nContractIndex < arrContract.Count; nContractIndex++)
								{
									Contract srecord = (Contract)arrContract[nContractIndex];

									// adding row in result table
									DataRow lRow = tblWhatResult.NewRow();
									contractRowsArray[nContractIndex] = lRow;
									accountsId[nContractIndex] = srecord.AccountId;

									lRow["ID"] = srecord.Id;
									lRow["ObjectType"] = "Contract";
									// As with cases: ContractNumber goes under Name and Status
									// under Stage.
									lRow["Name"] = srecord.ContractNumber;
									lRow["Stage"] = srecord.Status;
								}

								// Get Account row for appropriate contracts
								cysaLin.sforce.sObject[] accounts = binding.retrieve("Name", "Account", accountsId);

								// Add contract data with account data
								for (int nAccountIndex = 0; nAccountIndex < accounts.Length; nAccountIndex++)
								{
									if(accounts[nAccountIndex] != null)
									{
										Account account = (Account)accounts[nAccountIndex];

										contractRowsArray[nAccountIndex]["Account"] = account.Name;
									}
									tblWhatResult.Rows.Add(contractRowsArray[nAccountIndex]);
								}
							}
						}
						catch(Exception e)
						{
							// Rows added before the failure remain in the table and are shown.
							ExceptionManager.AsyncPostException("Exception occured during parsing search data from SF (What)", e);
						}
					}
				}
			}

			// Same visibility rule as the Who search.
			if (tblWhatResult.Rows.Count == 0)
			{
				lblWhatMessage.Text = NotFoundMessage;
			}
			else
			{
				lblWhatMessage.Visible = false;
				grdWhatResults.Visible = true;
			}

			Cursor = Cursors.Default;
		}


		/// <summary>
		/// Column names must equal the FieldName values of the Who grid columns, or those columns
		/// show nothing. ID has no grid column and is read back by WhoID.
		/// </summary>
		private void InitWhoResultTable()
		{
			this.tblWhoResult = new DataTable("tblWhoResult");

			DataColumn idColumn = new DataColumn("ID", typeof(string));
			DataColumn objTypeColumn = new DataColumn("ObjectType", typeof(string));
			DataColumn fullNameColumn= new DataColumn("FullName", typeof(string));
			DataColumn accountColumn = new DataColumn("Account", typeof(string));
			DataColumn accountSiteColumn = new DataColumn("AccountSite", typeof(string));
			DataColumn emailColumn = new DataColumn("Email", typeof(string));

			this.tblWhoResult.Columns.AddRange(new DataColumn[] 
			   {idColumn, objTypeColumn, fullNameColumn, accountColumn, accountSiteColumn, emailColumn });

			this.grdWhoResults.DataSource = this.tblWhoResult;
		}

		private void InitWhatResultTable()
		{
			this.tblWhatResult = new DataTable("tblWhatResult");

			DataColumn idColumn = new DataColumn("ID", typeof(string));
			DataColumn objTypeColumn = new DataColumn("ObjectType", typeof(string));
			DataColumn nameColumn= new DataColumn("Name", typeof(string));
			DataColumn accountColumn = new DataColumn("Account", typeof(string));
			DataColumn phoneColumn = new DataColumn("Phone", typeof(string));
			DataColumn stageColumn = new DataColumn("Stage", typeof(string));
			// Typed DateTime, unlike the other columns, so it takes CloseDate values.
			DataColumn dateColumn = new DataColumn("Date", typeof(DateTime));

			this.tblWhatResult.Columns.AddRange(new DataColumn[] 
			{idColumn, objTypeColumn, nameColumn, accountColumn, phoneColumn, stageColumn, dateColumn});

			this.grdWhatResults.DataSource = this.tblWhatResult;
		}

		/// <summary>
		/// Prefixes each query special character with a backslash so user text is matched literally
		/// inside the find {...} clause. The backslash is replaced first; otherwise the backslashes
		/// added by later steps would be doubled. For example, "a-b" becomes "a\-b" and "a\b"
		/// becomes "a\\b".
		/// </summary>
		private string EscapeSpecChars(string source)
		{
			StringBuilder sSearchString = new StringBuilder(source);
			return sSearchString
				.Replace(@"\", "\\\\")
				.Replace("&", "\\&")
				.Replace("|", "\\|")
				.Replace("!", "\\!")
				.Replace("(", "\\(")
				.Replace(")", "\\)")
				.Replace("{", "\\{")
				.Replace("}", "\\}")
				.Replace("[", "\\[")
				.Replace("]", "\\]")
				.Replace("^", "\\^")
				.Replace(@"""", "\\\"")
				.Replace("~", "\\~")
				.Replace("*", "\\*")
				.Replace("?", "\\?")
				.Replace(":", "\\:")
				.Replace("'", "\\'")
				.Replace("+", "\\+")
				.Replace("-", "\\-")
				.ToString();
		}

		/// <summary>
		/// Sets Cancel; OnLoad reads this value to skip the search.
		/// </summary>
		private void CloseCancel()
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void tbSearchTextWhat_TextChanged(object sender, EventArgs e)
		{
			// Enables the What search only for text of two or more characters.
			btnSearchWhat.Enabled = tbSearchTextWhat.Text.Length > 1;
		}

		private void tbSearchTextWho_TextChanged(object sender, EventArgs e)
		{
			btnSearchWho.Enabled = tbSearchTextWho.Text.Length > 1;
		}

		private void btnSearchWhat_Click(object sender, EventArgs e)
		{
			// Without a selected option no type would be queried, so the user is told instead.
			if (lbSearchOptions.SelectedIndices.Count > 0)
			{
				this.PerformWhatSearch();
			}
			else
			{
				Common.ShowError("You must select at least one Related To option.");
			}
		}

		private void btnSearchWho_Click(object sender, EventArgs e)
		{
			this.PerformWhoSearch();
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			// No check that a row is selected; WhoID and WhatID then return null.
			this.DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Returns the memo's current text, including any edits made on the Message tab.
		/// </summary>
		public string Message
		{
			get
			{
				return memoMessage.Text;
			}
		}

		/// <summary>
		/// Takes the first selected row handle, maps it to its DataRow and returns its ID column.
		/// It returns null when nothing is selected or the ID is DBNull.
		/// </summary>
		public string WhoID
		{
			get
			{
				string id = null;
				int[] selRows = grdViewWhoResults.GetSelectedRows();
				if ((selRows != null)&&(selRows.Length > 0))
				{
					int nRowHandle = selRows[0];
					DataRow rowSel = grdViewWhoResults.GetDataRow(nRowHandle);
					if (rowSel != null)
					{
						object val = rowSel["ID"];
						if ( (val != null)&&(val != DBNull.Value) )
						{
							id = Common.NullSafe(val);
						}
					}
				}
				
				return id;
			}
		}

		/// <summary>
		/// Same as WhoID but reads the What grid.
		/// </summary>
		public string WhatID
		{
			get
			{
				string id = null;
				int[] selRows = this.grdViewWhatResults.GetSelectedRows();
				if ((selRows != null)&&(selRows.Length > 0))
				{
					int nRowHandle = selRows[0];
					DataRow rowSel = grdViewWhatResults.GetDataRow(nRowHandle);

					if (rowSel != null)
					{
						object val = rowSel["ID"];
						if ( (val != null)&&(val != DBNull.Value) )
						{
							id = Common.NullSafe(val);
						}
					}
				}		
				
				return id;
			}
		}

		/// <summary>
		/// The first time the What tab is chosen, the handler unhooks itself and selects all six
		/// options. Later tab switches therefore keep the user's choices. Removal works with a new
		/// delegate because delegates compare equal by target and method.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (tabControl1.SelectedTab == tpWhat)
			{
				// set all options checked
				this.tabControl1.SelectedIndexChanged -= new EventHandler(this.tabControl1_SelectedIndexChanged);
				for (int i = 0; i < lbSearchOptions.Items.Count; i++)
				{
					// Allowed for every item because the list box uses multi-extended selection.
					lbSearchOptions.SetSelected(i, true);
				}
			}
		}
	}
}
