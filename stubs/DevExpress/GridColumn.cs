// Stand-in for DevExpress, written for this project: replaces DevExpress.XtraGrid.Columns
// (grid columns, their options and the sort settings of a grid view).
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>
    /// A column of a grid view: shows the source's field FieldName under Caption when Visible,
    /// at VisibleIndex. Width is its share of the grid's width.
    /// </summary>
    public class GridColumn
    {
        private string caption = string.Empty;
        private string fieldName = string.Empty;
        private string name = string.Empty;
        private bool visible;
        private int visibleIndex = -1;
        private int width = 75;
        private int minWidth = 20;
        private RepositoryItem columnEdit;

        public GridColumn()
        {
            OptionsColumn = new OptionsColumn();
            AppearanceCell = new AppearanceObject();
            AppearanceCell.Changed += delegate { if (View != null) View.InvalidateCells(); };
        }

        /// <summary>The view whose Columns hold this column.</summary>
        internal GridView View { get; set; }

        public string Caption { get { return caption; } set { caption = value ?? string.Empty; Changed(); } }
        public string FieldName { get { return fieldName; } set { fieldName = value ?? string.Empty; Changed(); } }
        public string Name { get { return name; } set { name = value ?? string.Empty; Changed(); } }

        public bool Visible { get { return visible; } set { visible = value; Changed(); } }

        /// <summary>Position among the visible columns; a negative index hides the column.</summary>
        public int VisibleIndex
        {
            get { return visible ? visibleIndex : -1; }
            set
            {
                visibleIndex = value;
                visible = value >= 0;
                Changed();
            }
        }

        public int Width { get { return width; } set { width = value; Changed(); } }
        public int MinWidth { get { return minWidth; } set { minWidth = value; Changed(); } }

        /// <summary>The cell editor; a RepositoryItemCheckEdit makes the cells check boxes.</summary>
        public RepositoryItem ColumnEdit { get { return columnEdit; } set { columnEdit = value; Changed(); } }

        public OptionsColumn OptionsColumn { get; private set; }

        public AppearanceObject AppearanceCell { get; private set; }

        /// <summary>The index used to order visible columns (unset indexes go last).</summary>
        internal int OrderKey { get { return visibleIndex < 0 ? int.MaxValue : visibleIndex; } }

        private void Changed()
        {
            if (View != null)
                View.OnColumnsChanged();
        }
    }

    /// <summary>What the user may do with a column.</summary>
    public class OptionsColumn
    {
        internal OptionsColumn()
        {
        }

        /// <summary>Whether the user may change the column's cells (check boxes).</summary>
        public bool AllowEdit { get; set; } = true;

        public bool ReadOnly { get; set; }

        /// <summary>True or False overrides the view's OptionsCustomization.AllowSort for header clicks.</summary>
        public DefaultBoolean AllowSort { get; set; }

        public bool AllowFocus { get; set; } = true;
    }

    /// <summary>The columns of a grid view.</summary>
    public class GridColumnCollection
    {
        private readonly GridView view;

        internal GridColumnCollection(GridView view)
        {
            this.view = view;
            Items = new List<GridColumn>();
        }

        internal List<GridColumn> Items { get; private set; }

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn column in columns)
            {
                if (column == null || Items.Contains(column))
                    continue;
                column.View = view;
                Items.Add(column);
            }
            view.OnColumnsChanged();
        }
    }

    /// <summary>Sorting by one column.</summary>
    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        internal GridColumn Column { get; private set; }

        internal ColumnSortOrder SortOrder { get; private set; }
    }

    /// <summary>The sort of a grid view: by the first column, then the next, and so on.</summary>
    public class GridColumnSortInfoCollection
    {
        private readonly GridView view;

        internal GridColumnSortInfoCollection(GridView view)
        {
            this.view = view;
            Items = new List<GridColumnSortInfo>();
        }

        internal List<GridColumnSortInfo> Items { get; private set; }

        public void AddRange(GridColumnSortInfo[] sortInfos)
        {
            Add(sortInfos);
            view.OnSortChanged();
        }

        public void ClearAndAddRange(GridColumnSortInfo[] sortInfos)
        {
            Items.Clear();
            Add(sortInfos);
            view.OnSortChanged();
        }

        private void Add(GridColumnSortInfo[] sortInfos)
        {
            foreach (GridColumnSortInfo info in sortInfos)
            {
                if (info == null || info.Column == null)
                    continue;
                Items.RemoveAll(existing => existing.Column == info.Column);
                Items.Add(info);
            }
        }
    }
}
