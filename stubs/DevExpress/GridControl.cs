// Stand-in for DevExpress, written for this project: replaces DevExpress.XtraGrid.GridControl,
// a control that hosts a Windows Forms DataGridView and shows its MainView's columns of the
// rows of DataSource (a DataTable, or an array or list of objects bound by property or field name).
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public class GridControl : Control, ISupportInitialize
    {
        private BaseView mainView;
        private object dataSource;

        public GridControl()
        {
            Grid = new DataGridView();
            Grid.Dock = DockStyle.Fill;
            Grid.VirtualMode = true;
            Grid.ReadOnly = true;
            Grid.EditMode = DataGridViewEditMode.EditProgrammatically;
            Grid.AllowUserToAddRows = false;
            Grid.AllowUserToDeleteRows = false;
            Grid.AllowUserToResizeRows = false;
            Grid.AllowUserToOrderColumns = false;
            Grid.MultiSelect = false;
            Grid.StandardTab = true;
            Grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            Grid.BackgroundColor = SystemColors.Window;
            Grid.RowHeadersWidth = 24;
            Controls.Add(Grid);

            RepositoryItems = new List<RepositoryItem>();
            ViewCollection = new List<BaseView>();
            EmbeddedNavigator = new ControlNavigator();
        }

        /// <summary>The Windows Forms grid that shows the main view.</summary>
        internal DataGridView Grid { get; private set; }

        /// <summary>Nesting depth of BeginInit calls; the view is built when it falls to zero.</summary>
        internal int InitCount { get; private set; }

        /// <summary>The view shown; the others in ViewCollection are kept but not shown.</summary>
        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                if (mainView == value)
                    return;
                if (mainView != null)
                    mainView.Detach();
                mainView = value;
                if (mainView != null)
                {
                    mainView.GridControl = this;
                    mainView.Attach();
                }
            }
        }

        /// <summary>A DataTable, or an array or list of objects.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                if (mainView != null)
                    mainView.Rebuild();
            }
        }

        public List<RepositoryItem> RepositoryItems { get; private set; }

        public List<BaseView> ViewCollection { get; private set; }

        public ControlNavigator EmbeddedNavigator { get; private set; }

        public PersistentRepository ExternalRepository { get; set; }

        protected override Size DefaultSize
        {
            get { return new Size(400, 200); }
        }

        void ISupportInitialize.BeginInit()
        {
            InitCount++;
        }

        void ISupportInitialize.EndInit()
        {
            if (InitCount > 0)
                InitCount--;
            if (InitCount == 0 && mainView != null)
                mainView.Rebuild();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mainView != null)
                mainView.Detach();
            base.Dispose(disposing);
        }
    }
}
