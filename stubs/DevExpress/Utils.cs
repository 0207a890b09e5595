// Stand-in for DevExpress, written for this project: replaces DevExpress.Utils
// (DefaultBoolean and the appearance settings), DevExpress.Utils.Drawing (the column
// header painter handed to CustomDrawColumnHeader) and DevExpress.Data (ColumnSortOrder).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>A three-state option: Default defers to the owner's setting.</summary>
    public enum DefaultBoolean
    {
        Default,
        True,
        False
    }

    /// <summary>Colours of a form, button, editor, row or cell; each applies only when its Use flag is set.</summary>
    public class AppearanceObject
    {
        private Color backColor = Color.Empty;
        private Color backColor2 = Color.Empty;
        private Color borderColor = Color.Empty;
        private Color foreColor = Color.Empty;

        public AppearanceObject()
        {
            Options = new AppearanceOptions(this);
        }

        /// <summary>Raised when a colour or a Use flag changes, so the owner can apply it.</summary>
        internal event EventHandler Changed;

        public Color BackColor { get { return backColor; } set { backColor = value; OnChanged(); } }
        public Color BackColor2 { get { return backColor2; } set { backColor2 = value; OnChanged(); } }
        public Color BorderColor { get { return borderColor; } set { borderColor = value; OnChanged(); } }
        public Color ForeColor { get { return foreColor; } set { foreColor = value; OnChanged(); } }
        public AppearanceOptions Options { get; private set; }

        internal void OnChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }

    /// <summary>Which colours of an AppearanceObject are in use.</summary>
    public class AppearanceOptions
    {
        private readonly AppearanceObject owner;
        private bool useBackColor;
        private bool useBorderColor;
        private bool useForeColor;

        internal AppearanceOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public bool UseBackColor { get { return useBackColor; } set { useBackColor = value; owner.OnChanged(); } }
        public bool UseBorderColor { get { return useBorderColor; } set { useBorderColor = value; owner.OnChanged(); } }
        public bool UseForeColor { get { return useForeColor; } set { useForeColor = value; owner.OnChanged(); } }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Where a column header is being painted.</summary>
    public class HeaderObjectInfoArgs
    {
        internal HeaderObjectInfoArgs(DataGridViewCellPaintingEventArgs paintArgs)
        {
            PaintArgs = paintArgs;
        }

        internal DataGridViewCellPaintingEventArgs PaintArgs { get; private set; }

        public Rectangle Bounds { get { return PaintArgs.CellBounds; } }
    }

    /// <summary>Paints a column header the standard way.</summary>
    public class HeaderObjectPainter
    {
        internal HeaderObjectPainter()
        {
        }

        public void DrawObject(HeaderObjectInfoArgs info)
        {
            info.PaintArgs.Paint(info.PaintArgs.ClipBounds, DataGridViewPaintParts.All);
        }
    }
}

namespace DevExpress.Data
{
    public enum ColumnSortOrder
    {
        Ascending,
        Descending
    }
}
