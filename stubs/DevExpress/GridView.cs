// Stand-in for DevExpress, written for this project: replaces DevExpress.XtraGrid.Views.Base
// (BaseView), DevExpress.XtraGrid.Views.Grid (GridView, its options, the header custom-draw
// event) and DevExpress.XtraGrid.Views.Grid.ViewInfo (hit testing). A GridView drives its
// GridControl's DataGridView: it shows the visible columns in VisibleIndex order, sorts by
// SortInfo (and by header clicks where sorting is allowed), and lets the user tick check box
// cells; a tick is written into the bound row at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode
    {
        Default,
        Never
    }

    /// <summary>A way of showing a GridControl's data; only the control's MainView is shown.</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; } = string.Empty;

        public GridControl GridControl { get; set; }

        /// <summary>Nesting depth of BeginInit calls.</summary>
        internal int InitCount { get; private set; }

        void ISupportInitialize.BeginInit()
        {
            InitCount++;
        }

        void ISupportInitialize.EndInit()
        {
            if (InitCount > 0)
                InitCount--;
            if (InitCount == 0)
                Rebuild();
        }

        /// <summary>Called when the view becomes its control's MainView.</summary>
        internal abstract void Attach();

        /// <summary>Called when the view stops being its control's MainView.</summary>
        internal abstract void Detach();

        /// <summary>Binds the data source again and rebuilds what the control shows.</summary>
        internal abstract void Rebuild();
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridState
    {
        Normal,
        Editing
    }

    public enum DrawFocusRectStyle
    {
        CellFocus,
        RowFocus
    }

    public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

    /// <summary>
    /// Raised while a column header is painted: Painter.DrawObject(Info) paints the standard
    /// header, and Handled = true keeps the grid from painting it over what the handler drew.
    /// </summary>
    public class ColumnHeaderCustomDrawEventArgs : EventArgs
    {
        private static readonly HeaderObjectPainter HeaderPainter = new HeaderObjectPainter();

        internal ColumnHeaderCustomDrawEventArgs(GridColumn column, DataGridViewCellPaintingEventArgs paintArgs)
        {
            Column = column;
            Graphics = paintArgs.Graphics;
            Info = new HeaderObjectInfoArgs(paintArgs);
        }

        public GridColumn Column { get; private set; }

        public Graphics Graphics { get; private set; }

        public HeaderObjectInfoArgs Info { get; private set; }

        public HeaderObjectPainter Painter { get { return HeaderPainter; } }

        public bool Handled { get; set; }
    }

    public class GridOptionsView
    {
        internal GridOptionsView()
        {
        }

        /// <summary>
        /// ShowGroupPanel and ShowFilterPanelMode are only stored; this stub draws no group or
        /// filter panel, while DevExpress shows the group panel while ShowGroupPanel is true.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }

        /// <summary>Whether the row indicator (the row header column) is shown.</summary>
        public bool ShowIndicator { get; set; } = true;
    }

    public class GridOptionsCustomization
    {
        internal GridOptionsCustomization()
        {
        }

        /// <summary>
        /// Only stored; this stub offers no filtering, unlike DevExpress.
        /// </summary>
        public bool AllowFilter { get; set; } = true;

        /// <summary>Whether a header click sorts by that column (a column's OptionsColumn.AllowSort overrides it).</summary>
        public bool AllowSort { get; set; } = true;
    }

    public class GridOptionsMenu
    {
        internal GridOptionsMenu()
        {
        }

        /// <summary>
        /// Only stored; this stub shows no column header menu, while DevExpress shows one on a
        /// right-click when this is true.
        /// </summary>
        public bool EnableColumnMenu { get; set; } = true;
    }

    public class GridOptionsBehavior
    {
        internal GridOptionsBehavior()
        {
        }

        /// <summary>Whether the user may change cells at all.</summary>
        public bool Editable { get; set; } = true;
    }

    /// <summary>Row colours; each applies when the matching OptionsView.EnableAppearance... is set.</summary>
    public class GridViewAppearances
    {
        internal GridViewAppearances()
        {
            EvenRow = new AppearanceObject();
            OddRow = new AppearanceObject();
        }

        public AppearanceObject EvenRow { get; private set; }

        public AppearanceObject OddRow { get; private set; }
    }

    public class GridView : BaseView
    {
        private const int InvalidRowHandle = int.MinValue;

        private static readonly Dictionary<string, MemberInfo> MemberCache = new Dictionary<string, MemberInfo>();

        private DataGridView attachedGrid;
        private DataView dataView;
        private List<object> sourceItems;
        private List<object> items;
        private Type itemType;
        private int updateLock;
        private bool pending;
        private bool rebuilding;
        private CheckEdit cellCheckEditor;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
            SortInfo = new GridColumnSortInfoCollection(this);
            OptionsView = new GridOptionsView();
            OptionsCustomization = new GridOptionsCustomization();
            OptionsMenu = new GridOptionsMenu();
            OptionsBehavior = new GridOptionsBehavior();
            Appearance = new GridViewAppearances();
            Appearance.EvenRow.Changed += delegate { InvalidateCells(); };
            Appearance.OddRow.Changed += delegate { InvalidateCells(); };
        }

        /// <summary>Raised when the user clicks the grid (cells, headers or empty space).</summary>
        public event EventHandler Click;

        public event ColumnHeaderCustomDrawEventHandler CustomDrawColumnHeader;

        public GridColumnCollection Columns { get; private set; }

        public GridColumnSortInfoCollection SortInfo { get; private set; }

        public GridOptionsView OptionsView { get; private set; }

        public GridOptionsCustomization OptionsCustomization { get; private set; }

        public GridOptionsMenu OptionsMenu { get; private set; }

        public GridOptionsBehavior OptionsBehavior { get; private set; }

        public GridViewAppearances Appearance { get; private set; }

        /// <summary>RowFocus selects whole rows; CellFocus single cells.</summary>
        public DrawFocusRectStyle FocusRectStyle { get; set; }

        public GridState State
        {
            // Only Normal or Editing here; DevExpress's GridState has further values, such as for
            // dragging or sizing columns.
            get { return attachedGrid != null && attachedGrid.IsCurrentCellInEditMode ? GridState.Editing : GridState.Normal; }
        }

        /// <summary>The shown (sorted) position of the focused row, or an invalid handle when there is none.</summary>
        public int FocusedRowHandle
        {
            get
            {
                DataGridViewCell cell = attachedGrid == null ? null : attachedGrid.CurrentCell;
                return cell != null && cell.RowIndex >= 0 && cell.RowIndex < RowCount ? cell.RowIndex : InvalidRowHandle;
            }
        }

        public GridColumn FocusedColumn
        {
            get
            {
                DataGridViewCell cell = attachedGrid == null ? null : attachedGrid.CurrentCell;
                return cell == null ? null : ColumnAt(cell.ColumnIndex);
            }
        }

        /// <summary>The DataRow shown at rowHandle (null if the source is not a DataTable or the handle is invalid).</summary>
        public DataRow GetDataRow(int rowHandle)
        {
            if (dataView == null || rowHandle < 0 || rowHandle >= dataView.Count)
                return null;
            return dataView[rowHandle].Row;
        }

        /// <summary>The selected rows: the focused row, as one row is selected at a time.</summary>
        public int[] GetSelectedRows()
        {
            // This stub never returns more than the focused row, unlike DevExpress, which returns
            // every selected row when multiple selection is on.
            int handle = FocusedRowHandle;
            return handle == InvalidRowHandle ? new int[0] : new[] { handle };
        }

        /// <summary>Which part of the grid is at point (in GridControl client coordinates).</summary>
        public GridHitInfo CalcHitInfo(Point pt)
        {
            GridHitInfo info = new GridHitInfo();
            if (attachedGrid == null)
                return info;

            Point p;
            if (attachedGrid.IsHandleCreated && GridControl.IsHandleCreated)
                p = attachedGrid.PointToClient(GridControl.PointToScreen(pt));
            else
                p = new Point(pt.X - attachedGrid.Left, pt.Y - attachedGrid.Top);

            DataGridView.HitTestInfo hit = attachedGrid.HitTest(p.X, p.Y);
            if (hit.ColumnIndex >= 0)
                info.Column = ColumnAt(hit.ColumnIndex);
            // Only a header sets HitTest; over a cell this stub fills Column but leaves HitTest at
            // None, where DevExpress reports RowCell.
            if (hit.Type == DataGridViewHitTestType.ColumnHeader && info.Column != null)
                info.HitTest = GridHitTest.Column;
            return info;
        }

        /// <summary>Holds back redrawing and re-sorting until the matching EndUpdate.</summary>
        public void BeginUpdate()
        {
            updateLock++;
        }

        public void EndUpdate()
        {
            if (updateLock > 0)
                updateLock--;
            if (updateLock == 0 && pending)
                Rebuild();
        }

        /// <summary>Ends any cell edit in progress, so the row holds what is shown.</summary>
        public void UpdateCurrentRow()
        {
            if (attachedGrid != null && attachedGrid.IsCurrentCellInEditMode)
                attachedGrid.EndEdit();
        }

        /// <summary>Repaints the header of column (all headers when null).</summary>
        public void InvalidateColumnHeader(GridColumn column)
        {
            if (attachedGrid == null)
                return;
            int index = GridColumnIndex(column);
            if (index >= 0)
                attachedGrid.InvalidateCell(index, -1);
            else
                attachedGrid.Invalidate();
        }

        // ---- binding and layout ----

        private bool IsMain
        {
            get { return GridControl != null && GridControl.MainView == this; }
        }

        private bool Locked
        {
            get { return InitCount > 0 || updateLock > 0 || (GridControl != null && GridControl.InitCount > 0); }
        }

        private int RowCount
        {
            get
            {
                if (dataView != null)
                    return dataView.Count;
                return items != null ? items.Count : 0;
            }
        }

        private object RowAt(int index)
        {
            if (index < 0 || index >= RowCount)
                return null;
            return dataView != null ? dataView[index] : items[index];
        }

        internal override void Attach()
        {
            if (attachedGrid != null)
                Detach();
            attachedGrid = GridControl.Grid;
            attachedGrid.CellValueNeeded += OnCellValueNeeded;
            attachedGrid.CellFormatting += OnCellFormatting;
            attachedGrid.CellMouseClick += OnCellMouseClick;
            attachedGrid.ColumnHeaderMouseClick += OnColumnHeaderMouseClick;
            attachedGrid.CellPainting += OnCellPainting;
            attachedGrid.KeyDown += OnKeyDown;
            attachedGrid.MouseClick += OnMouseClick;
            Rebuild();
        }

        internal override void Detach()
        {
            if (attachedGrid == null)
                return;
            attachedGrid.CellValueNeeded -= OnCellValueNeeded;
            attachedGrid.CellFormatting -= OnCellFormatting;
            attachedGrid.CellMouseClick -= OnCellMouseClick;
            attachedGrid.ColumnHeaderMouseClick -= OnColumnHeaderMouseClick;
            attachedGrid.CellPainting -= OnCellPainting;
            attachedGrid.KeyDown -= OnKeyDown;
            attachedGrid.MouseClick -= OnMouseClick;
            attachedGrid.Columns.Clear();
            attachedGrid = null;
            ReleaseSource();
        }

        internal override void Rebuild()
        {
            if (!IsMain || attachedGrid == null)
                return;
            if (Locked)
            {
                pending = true;
                return;
            }
            pending = false;
            rebuilding = true;
            try
            {
                BindSource();
                ApplySort();
                BuildColumns();
            }
            finally
            {
                rebuilding = false;
            }
            SyncRows();
        }

        internal void OnColumnsChanged()
        {
            Rebuild();
        }

        internal void OnSortChanged()
        {
            if (!IsMain || attachedGrid == null)
                return;
            if (Locked)
            {
                pending = true;
                return;
            }
            rebuilding = true;
            try
            {
                ApplySort();
            }
            finally
            {
                rebuilding = false;
            }
            UpdateSortGlyphs();
            SyncRows();
        }

        internal void InvalidateCells()
        {
            if (attachedGrid != null)
                attachedGrid.Invalidate();
        }

        private void BindSource()
        {
            object source = GridControl.DataSource;
            DataTable table = source as DataTable;
            if (table != null)
            {
                if (dataView == null || dataView.Table != table)
                {
                    ReleaseSource();
                    dataView = new DataView(table);
                    dataView.ListChanged += OnListChanged;
                }
                return;
            }

            ReleaseSource();
            IEnumerable list = source as IEnumerable;
            if (list == null || source is string)
                return;
            sourceItems = list.Cast<object>().ToList();
            Array array = source as Array;
            if (array != null)
                itemType = array.GetType().GetElementType();
            else if (sourceItems.Count > 0 && sourceItems[0] != null)
                itemType = sourceItems[0].GetType();
            items = sourceItems;
        }

        private void ReleaseSource()
        {
            if (dataView != null)
            {
                dataView.ListChanged -= OnListChanged;
                dataView.Dispose();
                dataView = null;
            }
            sourceItems = null;
            items = null;
            itemType = null;
        }

        private void ApplySort()
        {
            List<GridColumnSortInfo> sorts = SortInfo.Items
                .Where(s => !string.IsNullOrEmpty(s.Column.FieldName) && FieldType(s.Column.FieldName) != null)
                .ToList();

            if (dataView != null)
            {
                string sort = string.Join(", ", sorts.Select(s =>
                    "[" + s.Column.FieldName.Replace("]", "\\]") + "]" +
                    (s.SortOrder == ColumnSortOrder.Descending ? " DESC" : " ASC")).ToArray());
                if (dataView.Sort != sort)
                    dataView.Sort = sort;
                return;
            }

            if (sourceItems == null)
                return;
            IComparer<object> comparer = Comparer<object>.Create(CompareValues);
            IOrderedEnumerable<object> ordered = null;
            foreach (GridColumnSortInfo sort in sorts)
            {
                string field = sort.Column.FieldName;
                Func<object, object> key = item => GetValue(item, field);
                bool descending = sort.SortOrder == ColumnSortOrder.Descending;
                if (ordered == null)
                    ordered = descending ? sourceItems.OrderByDescending(key, comparer) : sourceItems.OrderBy(key, comparer);
                else
                    ordered = descending ? ordered.ThenByDescending(key, comparer) : ordered.ThenBy(key, comparer);
            }
            items = ordered == null ? sourceItems : ordered.ToList();
        }

        private static int CompareValues(object a, object b)
        {
            bool aNull = a == null || a == DBNull.Value;
            bool bNull = b == null || b == DBNull.Value;
            if (aNull || bNull)
                return aNull == bNull ? 0 : (aNull ? -1 : 1);
            if (a.GetType() == b.GetType() && a is IComparable)
                return Comparer.Default.Compare(a, b);
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
        }

        private void BuildColumns()
        {
            DataGridView grid = attachedGrid;
            grid.Columns.Clear();
            grid.RowHeadersVisible = OptionsView.ShowIndicator;
            grid.SelectionMode = FocusRectStyle == DrawFocusRectStyle.RowFocus
                ? DataGridViewSelectionMode.FullRowSelect
                : DataGridViewSelectionMode.CellSelect;

            IEnumerable<GridColumn> shown = Columns.Items.Where(c => c.Visible).OrderBy(c => c.OrderKey);
            foreach (GridColumn column in shown)
            {
                DataGridViewColumn gridColumn = IsCheckColumn(column)
                    ? (DataGridViewColumn)new DataGridViewCheckBoxColumn()
                    : new DataGridViewTextBoxColumn();
                gridColumn.Name = column.Name;
                gridColumn.HeaderText = CaptionOf(column);
                gridColumn.Tag = column;
                // Every column is read-only to the DataGridView, so in this stub text cells never
                // open an editor even when editing is allowed, unlike DevExpress; only check box
                // cells change, through ToggleCheck.
                gridColumn.ReadOnly = true;
                gridColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
                gridColumn.MinimumWidth = Math.Max(2, column.MinWidth);
                gridColumn.Width = Math.Max(gridColumn.MinimumWidth, column.Width);
                gridColumn.FillWeight = Math.Max(1, Math.Min(column.Width, 1000));
                grid.Columns.Add(gridColumn);
            }
            UpdateSortGlyphs();
        }

        /// <summary>Brings the grid's row count in line with the source and repaints it.</summary>
        private void SyncRows()
        {
            DataGridView grid = attachedGrid;
            if (grid == null)
                return;
            int count = grid.ColumnCount == 0 ? 0 : RowCount;
            if (grid.RowCount != count)
                grid.RowCount = count;
            if (grid.CurrentCell == null && count > 0)
                grid.CurrentCell = grid.Rows[0].Cells[0];
            grid.Invalidate();
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (rebuilding || attachedGrid == null || !IsMain)
                return;
            if (Locked)
            {
                pending = true;
                return;
            }
            DataGridViewCell current = attachedGrid.CurrentCell;
            int currentColumn = current == null ? -1 : current.ColumnIndex;
            bool followMove = e.ListChangedType == ListChangedType.ItemMoved && current != null && current.RowIndex == e.OldIndex;
            SyncRows();
            if (followMove && e.NewIndex >= 0 && e.NewIndex < attachedGrid.RowCount)
                attachedGrid.CurrentCell = attachedGrid.Rows[e.NewIndex].Cells[currentColumn];
        }

        private void UpdateSortGlyphs()
        {
            foreach (DataGridViewColumn gridColumn in attachedGrid.Columns)
            {
                GridColumnSortInfo sort = SortInfo.Items.FirstOrDefault(s => s.Column == gridColumn.Tag);
                gridColumn.HeaderCell.SortGlyphDirection = sort == null
                    ? SortOrder.None
                    : (sort.SortOrder == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.Ascending);
            }
        }

        // ---- columns and values ----

        private GridColumn ColumnAt(int gridColumnIndex)
        {
            if (attachedGrid == null || gridColumnIndex < 0 || gridColumnIndex >= attachedGrid.ColumnCount)
                return null;
            return attachedGrid.Columns[gridColumnIndex].Tag as GridColumn;
        }

        private int GridColumnIndex(GridColumn column)
        {
            if (column == null)
                return -1;
            foreach (DataGridViewColumn gridColumn in attachedGrid.Columns)
            {
                if (gridColumn.Tag == column)
                    return gridColumn.Index;
            }
            return -1;
        }

        private static string CaptionOf(GridColumn column)
        {
            if (column.Caption.Length > 0)
                return column.Caption;
            // No caption: the field name split into words, as "ObjectType" -> "Object Type".
            StringBuilder caption = new StringBuilder();
            string field = column.FieldName.Replace('_', ' ');
            for (int i = 0; i < field.Length; i++)
            {
                if (i > 0 && char.IsUpper(field[i]) && char.IsLower(field[i - 1]))
                    caption.Append(' ');
                caption.Append(field[i]);
            }
            return caption.ToString();
        }

        private bool IsCheckColumn(GridColumn column)
        {
            return column.ColumnEdit is RepositoryItemCheckEdit || FieldType(column.FieldName) == typeof(bool);
        }

        private bool CanEdit(GridColumn column)
        {
            return OptionsBehavior.Editable && column.OptionsColumn.AllowEdit && !column.OptionsColumn.ReadOnly;
        }

        private bool CanSort(GridColumn column)
        {
            if (column.OptionsColumn.AllowSort == DefaultBoolean.True)
                return true;
            if (column.OptionsColumn.AllowSort == DefaultBoolean.False)
                return false;
            return OptionsCustomization.AllowSort;
        }

        private Type FieldType(string field)
        {
            if (string.IsNullOrEmpty(field))
                return null;
            if (dataView != null)
            {
                DataColumn column = dataView.Table.Columns[field];
                return column == null ? null : column.DataType;
            }
            if (itemType == null)
                return null;
            MemberInfo member = FindMember(itemType, field);
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
                return property.PropertyType;
            FieldInfo fieldInfo = member as FieldInfo;
            return fieldInfo == null ? null : fieldInfo.FieldType;
        }

        private static MemberInfo FindMember(Type type, string field)
        {
            string key = type.AssemblyQualifiedName + "|" + field;
            MemberInfo member;
            lock (MemberCache)
            {
                if (!MemberCache.TryGetValue(key, out member))
                {
                    member = (MemberInfo)type.GetProperty(field, BindingFlags.Public | BindingFlags.Instance)
                             ?? type.GetField(field, BindingFlags.Public | BindingFlags.Instance);
                    MemberCache[key] = member;
                }
            }
            return member;
        }

        private static object GetValue(object item, string field)
        {
            DataRowView rowView = item as DataRowView;
            if (rowView != null)
            {
                int index = rowView.Row.Table.Columns.IndexOf(field);
                return index >= 0 ? rowView.Row[index] : null;
            }
            if (item == null || string.IsNullOrEmpty(field))
                return null;
            MemberInfo member = FindMember(item.GetType(), field);
            PropertyInfo property = member as PropertyInfo;
            if (property != null)
                return property.GetValue(item, null);
            FieldInfo fieldInfo = member as FieldInfo;
            return fieldInfo == null ? null : fieldInfo.GetValue(item);
        }

        private static void SetValue(object item, string field, object value)
        {
            DataRowView rowView = item as DataRowView;
            if (rowView != null)
            {
                if (rowView.Row.Table.Columns.Contains(field))
                    rowView.Row[field] = value;
                return;
            }
            if (item == null)
                return;
            MemberInfo member = FindMember(item.GetType(), field);
            PropertyInfo property = member as PropertyInfo;
            if (property != null && property.CanWrite)
                property.SetValue(item, value, null);
            FieldInfo fieldInfo = member as FieldInfo;
            if (fieldInfo != null && !fieldInfo.IsInitOnly)
                fieldInfo.SetValue(item, value);
        }

        // ---- the user's actions ----

        /// <summary>Ticks or clears a check box cell and writes the new value into its row.</summary>
        private void ToggleCheck(int rowIndex, int gridColumnIndex)
        {
            GridColumn column = ColumnAt(gridColumnIndex);
            object item = RowAt(rowIndex);
            if (column == null || item == null)
                return;

            DataGridViewCell cell = attachedGrid.Rows[rowIndex].Cells[gridColumnIndex];
            if (attachedGrid.CurrentCell != cell)
                attachedGrid.CurrentCell = cell;

            object old = GetValue(item, column.FieldName);
            bool value = !(old is bool && (bool)old);

            // The cell's editor reports the new value first (its handler may write it itself).
            RepositoryItemCheckEdit edit = column.ColumnEdit as RepositoryItemCheckEdit;
            if (edit != null)
            {
                if (cellCheckEditor == null)
                    cellCheckEditor = new CheckEdit();
                cellCheckEditor.EditValue = value;
                edit.RaiseEditValueChanged(cellCheckEditor, EventArgs.Empty);
            }

            object now = GetValue(item, column.FieldName);
            if (!(now is bool && (bool)now == value))
                SetValue(item, column.FieldName, value);

            if (dataView == null)
                attachedGrid.InvalidateRow(rowIndex);
        }

        private void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= RowCount)
                return;
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (column == null)
                return;
            object value = GetValue(RowAt(e.RowIndex), column.FieldName);
            if (value == DBNull.Value)
                value = null;
            if (attachedGrid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn && !(value is bool))
                value = false;
            e.Value = value;
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (column == null)
                return;
            if (e.RowIndex % 2 == 0)
            {
                if (OptionsView.EnableAppearanceEvenRow)
                    ApplyAppearance(Appearance.EvenRow, e.CellStyle);
            }
            else if (OptionsView.EnableAppearanceOddRow)
            {
                ApplyAppearance(Appearance.OddRow, e.CellStyle);
            }
            RepositoryItemTextEdit textEdit = column.ColumnEdit as RepositoryItemTextEdit;
            if (textEdit != null)
                ApplyAppearance(textEdit.Appearance, e.CellStyle);
            ApplyAppearance(column.AppearanceCell, e.CellStyle);
        }

        private static void ApplyAppearance(AppearanceObject appearance, DataGridViewCellStyle style)
        {
            if (appearance.Options.UseBackColor && !appearance.BackColor.IsEmpty)
                style.BackColor = appearance.BackColor;
            if (appearance.Options.UseForeColor && !appearance.ForeColor.IsEmpty)
                style.ForeColor = appearance.ForeColor;
        }

        private void OnCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (column != null && attachedGrid.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn && CanEdit(column))
                ToggleCheck(e.RowIndex, e.ColumnIndex);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Space || e.Modifiers != Keys.None)
                return;
            DataGridViewCell cell = attachedGrid.CurrentCell;
            if (cell == null || !(attachedGrid.Columns[cell.ColumnIndex] is DataGridViewCheckBoxColumn))
                return;
            GridColumn column = ColumnAt(cell.ColumnIndex);
            if (column != null && CanEdit(column))
            {
                ToggleCheck(cell.RowIndex, cell.ColumnIndex);
                e.Handled = true;
            }
        }

        private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (column == null || !CanSort(column))
                return;
            // A header click here always leaves a single sort column and ignores Shift and Ctrl,
            // which in DevExpress add the column to the sort or clear sorting.
            ColumnSortOrder order = ColumnSortOrder.Ascending;
            if (SortInfo.Items.Count == 1 && SortInfo.Items[0].Column == column &&
                SortInfo.Items[0].SortOrder == ColumnSortOrder.Ascending)
            {
                order = ColumnSortOrder.Descending;
            }
            SortInfo.ClearAndAddRange(new[] { new GridColumnSortInfo(column, order) });
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex != -1 || e.ColumnIndex < 0)
                return;
            ColumnHeaderCustomDrawEventHandler handler = CustomDrawColumnHeader;
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (handler == null || column == null)
                return;
            ColumnHeaderCustomDrawEventArgs args = new ColumnHeaderCustomDrawEventArgs(column, e);
            handler(this, args);
            if (args.Handled)
                e.Handled = true;
        }

        private void OnMouseClick(object sender, MouseEventArgs e)
        {
            EventHandler handler = Click;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseSource();
                if (cellCheckEditor != null)
                {
                    cellCheckEditor.Dispose();
                    cellCheckEditor = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    /// <summary>The part of a grid at a point.</summary>
    public enum GridHitTest
    {
        /// <summary>
        /// DevExpress has many more hit kinds, such as RowCell and RowIndicator; this stub reports
        /// only these two.
        /// </summary>
        None,
        Column
    }

    /// <summary>
    /// What CalcHitInfo found: HitTest is Column on a column header; Column is the column under
    /// the point (header or cell), or null.
    /// </summary>
    public class GridHitInfo
    {
        internal GridHitInfo()
        {
        }

        public GridHitTest HitTest { get; internal set; }

        public GridColumn Column { get; internal set; }
    }
}
