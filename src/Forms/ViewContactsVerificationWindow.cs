/*
 * Shows two read-only contact lists in a dialog: one for contacts chosen for email sending and one
 * for contacts chosen to add to the address book. Each list is a DataTable built from the
 * constructor's array and bound to its own grid, where the only editable column is a "Remove"
 * check box. The OK handler closes the dialog, but first asks for confirmation when more than one
 * contact is chosen for email. After the dialog closes, callers read SelectionSendEmail and
 * SelectionAddToAB, which are computed from the tables at read time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using cysaLin.Objects;

namespace cysaLin.Forms
{
    public class ViewContactsVerificationWindow : BaseVerificationWindow
    {
        /// <summary>
        /// Backing tables for the two grids. Edits made in the grids land in these tables, and the
        /// selection properties read from them.
        /// </summary>
        private DataTable tblSendEmail;
        private DataTable tblAddToAB;

        private DevExpress.XtraGrid.GridControl grdSendEmail;
        private DevExpress.XtraGrid.Views.Grid.GridView grdSendEmailView;
        /// <summary>
        /// Check-box column bound to the "Remove" field. It is the only editable column, since the
        /// name and email columns are set read-only.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailRemove;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailFirstName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailLastName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnSendEmailEmail;

        private System.Windows.Forms.Label lblSendEmail;
        private System.Windows.Forms.Label lblAddToAB;
        private DevExpress.XtraGrid.GridControl grdAddToAB;
        private DevExpress.XtraGrid.Views.Grid.GridView grdAddToABView;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnAddToABRemove;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnAddToABFirstName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnAddToABLastName;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnAddToABEmail;
        private System.ComponentModel.IContainer components;

        public ViewContactsVerificationWindow(ContactInfo[] sendEmailContactInfos, ContactInfo[] addToABContactInfos)
        {
            // Must run first because it creates the grids and labels that are bound and labelled
            // below.
            InitializeComponent();

            tblSendEmail = new DataTable("SendEmail");
            tblAddToAB = new DataTable("AddToAB");

            InitializeTable(tblSendEmail);
            InitializeTable(tblAddToAB);

            FillTable(tblSendEmail, sendEmailContactInfos);
            FillTable(tblAddToAB, addToABContactInfos);

            grdSendEmail.DataSource = tblSendEmail;
            grdAddToAB.DataSource = tblAddToAB;

            // Both arrays must be non-null because their Length is read here. For example, 3 email
            // contacts give "You selected 3 contact(s) for email sending:".
            this.lblSendEmail.Text =
                "You selected " + sendEmailContactInfos.Length.ToString() + " contact(s) for email sending:";
            this.lblAddToAB.Text =
                "You selected " + addToABContactInfos.Length.ToString() + " contact(s) to add to your address book:";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.grdSendEmail = new DevExpress.XtraGrid.GridControl();
            this.grdSendEmailView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnSendEmailRemove = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridColumnSendEmailFirstName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSendEmailLastName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnSendEmailEmail = new DevExpress.XtraGrid.Columns.GridColumn();
            this.lblSendEmail = new System.Windows.Forms.Label();
            this.lblAddToAB = new System.Windows.Forms.Label();
            this.grdAddToAB = new DevExpress.XtraGrid.GridControl();
            this.grdAddToABView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnAddToABRemove = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.gridColumnAddToABFirstName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnAddToABLastName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnAddToABEmail = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdSendEmail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSendEmailView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAddToAB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAddToABView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(296, 328);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.Location = new System.Drawing.Point(184, 328);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // grdSendEmail
            // 
            this.grdSendEmail.EmbeddedNavigator.Name = "";
            this.grdSendEmail.Location = new System.Drawing.Point(8, 32);
            this.grdSendEmail.MainView = this.grdSendEmailView;
            this.grdSendEmail.Name = "grdSendEmail";
            this.grdSendEmail.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.grdSendEmail.Size = new System.Drawing.Size(552, 121);
            this.grdSendEmail.TabIndex = 8;
            this.grdSendEmail.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdSendEmailView});
            // 
            // grdSendEmailView
            // 
            this.grdSendEmailView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnSendEmailRemove,
            this.gridColumnSendEmailFirstName,
            this.gridColumnSendEmailLastName,
            this.gridColumnSendEmailEmail});
            this.grdSendEmailView.GridControl = this.grdSendEmail;
            this.grdSendEmailView.Name = "grdSendEmailView";
            this.grdSendEmailView.OptionsView.ShowGroupPanel = false;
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
            // lblSendEmail
            // 
            this.lblSendEmail.Location = new System.Drawing.Point(16, 8);
            this.lblSendEmail.Name = "lblSendEmail";
            this.lblSendEmail.Size = new System.Drawing.Size(536, 25);
            this.lblSendEmail.TabIndex = 7;
            this.lblSendEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAddToAB
            // 
            this.lblAddToAB.Location = new System.Drawing.Point(16, 160);
            this.lblAddToAB.Name = "lblAddToAB";
            this.lblAddToAB.Size = new System.Drawing.Size(536, 26);
            this.lblAddToAB.TabIndex = 6;
            this.lblAddToAB.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // grdAddToAB
            // 
            this.grdAddToAB.EmbeddedNavigator.Name = "";
            this.grdAddToAB.Location = new System.Drawing.Point(8, 192);
            this.grdAddToAB.MainView = this.grdAddToABView;
            this.grdAddToAB.Name = "grdAddToAB";
            this.grdAddToAB.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit2});
            this.grdAddToAB.Size = new System.Drawing.Size(552, 120);
            this.grdAddToAB.TabIndex = 9;
            this.grdAddToAB.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdAddToABView});
            // 
            // grdAddToABView
            // 
            this.grdAddToABView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnAddToABRemove,
            this.gridColumnAddToABFirstName,
            this.gridColumnAddToABLastName,
            this.gridColumnAddToABEmail});
            this.grdAddToABView.GridControl = this.grdAddToAB;
            this.grdAddToABView.Name = "grdAddToABView";
            this.grdAddToABView.OptionsView.ShowGroupPanel = false;
            // 
            // gridColumnAddToABRemove
            // 
            this.gridColumnAddToABRemove.Caption = "Remove";
            this.gridColumnAddToABRemove.ColumnEdit = this.repositoryItemCheckEdit2;
            this.gridColumnAddToABRemove.FieldName = "Remove";
            this.gridColumnAddToABRemove.Name = "gridColumnAddToABRemove";
            this.gridColumnAddToABRemove.Visible = true;
            this.gridColumnAddToABRemove.VisibleIndex = 0;
            this.gridColumnAddToABRemove.Width = 68;
            // 
            // repositoryItemCheckEdit2
            // 
            this.repositoryItemCheckEdit2.AutoHeight = false;
            this.repositoryItemCheckEdit2.Name = "repositoryItemCheckEdit2";
            // 
            // gridColumnAddToABFirstName
            // 
            this.gridColumnAddToABFirstName.Caption = "First name";
            this.gridColumnAddToABFirstName.FieldName = "First_Name";
            this.gridColumnAddToABFirstName.Name = "gridColumnAddToABFirstName";
            this.gridColumnAddToABFirstName.OptionsColumn.AllowEdit = false;
            this.gridColumnAddToABFirstName.OptionsColumn.ReadOnly = true;
            this.gridColumnAddToABFirstName.Visible = true;
            this.gridColumnAddToABFirstName.VisibleIndex = 1;
            this.gridColumnAddToABFirstName.Width = 118;
            // 
            // gridColumnAddToABLastName
            // 
            this.gridColumnAddToABLastName.Caption = "Last name";
            this.gridColumnAddToABLastName.FieldName = "Last_Name";
            this.gridColumnAddToABLastName.Name = "gridColumnAddToABLastName";
            this.gridColumnAddToABLastName.OptionsColumn.AllowEdit = false;
            this.gridColumnAddToABLastName.OptionsColumn.ReadOnly = true;
            this.gridColumnAddToABLastName.Visible = true;
            this.gridColumnAddToABLastName.VisibleIndex = 2;
            this.gridColumnAddToABLastName.Width = 132;
            // 
            // gridColumnAddToABEmail
            // 
            this.gridColumnAddToABEmail.Caption = "Email address";
            this.gridColumnAddToABEmail.FieldName = "Email";
            this.gridColumnAddToABEmail.Name = "gridColumnAddToABEmail";
            this.gridColumnAddToABEmail.OptionsColumn.AllowEdit = false;
            this.gridColumnAddToABEmail.OptionsColumn.ReadOnly = true;
            this.gridColumnAddToABEmail.Visible = true;
            this.gridColumnAddToABEmail.VisibleIndex = 3;
            this.gridColumnAddToABEmail.Width = 213;
            // 
            // ViewContactsVerificationWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(568, 366);
            this.Controls.Add(this.grdSendEmail);
            this.Controls.Add(this.lblSendEmail);
            this.Controls.Add(this.lblAddToAB);
            this.Controls.Add(this.grdAddToAB);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "ViewContactsVerificationWindow";
            this.Load += new System.EventHandler(this.ViewContactsVerificationWindow_Load);
            this.Controls.SetChildIndex(this.btnOk, 0);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.grdAddToAB, 0);
            this.Controls.SetChildIndex(this.lblAddToAB, 0);
            this.Controls.SetChildIndex(this.lblSendEmail, 0);
            this.Controls.SetChildIndex(this.grdSendEmail, 0);
            ((System.ComponentModel.ISupportInitialize)(this.grdSendEmail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSendEmailView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAddToAB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAddToABView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The designer sets btnOk.DialogResult to None, so the click alone does not close the
        /// form. Only setting DialogResult to OK here closes it.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // With two or more email contacts, the question defaults to No (Button2). Answering No
            // leaves DialogResult at None, so the dialog stays open for the user to untick
            // contacts.
            if (SelectionSendEmail.Length > 1)
            {
                if
                (
                    System.Windows.Forms.MessageBox.Show
                    (
                        "For better viewing activity tracking,\nit is not recommended to send email\nto more then one contact at a time.\nContinue?",
                        Common.MessageBoxTitle,
                        System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question,
                        System.Windows.Forms.MessageBoxDefaultButton.Button2
                    )
                    ==
                    System.Windows.Forms.DialogResult.Yes
                )
                {
                    this.DialogResult = DialogResult.OK;
                }
            }
            else
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Recomputed on every read from the table's current rows, so it reflects any Remove ticks
        /// made before closing.
        /// </summary>
        public ContactInfo[] SelectionAddToAB
        {
            get { return GetSelectedContacts(tblAddToAB); }
        }

        public ContactInfo[] SelectionSendEmail
        {
            get { return GetSelectedContacts(tblSendEmail); }
        }

        private void ViewContactsVerificationWindow_Load(object sender, EventArgs e)
        {

        }
    }
}
