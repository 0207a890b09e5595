// Stand-in for an Excel worksheet (Microsoft.Office.Interop.Excel): cells addressed by A1
// references or by row and column. Only the members the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public void Quit() { }
    }

    public class Workbook
    {
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null) { }
    }

    public class Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, object> cells = new Dictionary<Tuple<int, int>, object>();

        /// <summary>The rectangle from the first to the last filled cell.</summary>
        public Range UsedRange
        {
            get
            {
                var used = cells.Where(c => c.Value != null).Select(c => c.Key).ToList();
                if (used.Count == 0) return new Range(this, 1, 1, 1, 1);
                return new Range(this, used.Min(k => k.Item1), used.Min(k => k.Item2), used.Max(k => k.Item1), used.Max(k => k.Item2));
            }
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            var first = Parse((string)Cell1);
            var last = Cell2 is string ? Parse((string)Cell2) : first;
            return new Range(this, first.Item1, first.Item2, last.Item1, last.Item2);
        }

        private static Tuple<int, int> Parse(string reference)
        {
            var m = Regex.Match(reference.Replace("$", "").ToUpperInvariant(), "^([A-Z]+)([0-9]+)$");
            if (!m.Success) throw new ArgumentException("Exception from HRESULT: 0x800A03EC");
            int col = m.Groups[1].Value.Aggregate(0, (n, ch) => n * 26 + (ch - 'A' + 1));
            return Tuple.Create(int.Parse(m.Groups[2].Value), col);
        }
    }

    public class Range
    {
        private readonly Worksheet sheet;
        private readonly int top, left, bottom, right;

        internal Range(Worksheet sheet, int top, int left, int bottom, int right)
        {
            this.sheet = sheet; this.top = top; this.left = left; this.bottom = bottom; this.right = right;
        }

        public int Count { get { return (bottom - top + 1) * (right - left + 1); } }
        public Range Columns { get { return new Range(sheet, top, left, top, right); } }
        public Range Rows { get { return new Range(sheet, top, left, bottom, left); } }

        /// <summary>Cells[row, column], counted from this range's top left corner.</summary>
        public CellIndexer Cells { get { return new CellIndexer(this); } }

        public class CellIndexer
        {
            private readonly Range range;
            internal CellIndexer(Range range) { this.range = range; }
            public object this[object RowIndex, object ColumnIndex]
            {
                get
                {
                    int r = range.top + Convert.ToInt32(RowIndex) - 1, c = range.left + Convert.ToInt32(ColumnIndex) - 1;
                    return new Range(range.sheet, r, c, r, c);
                }
            }
        }

        /// <summary>The top left cell's value (null when empty).</summary>
        public object Value
        {
            // A range of several cells gives only its top left value, where Excel returns a
            // two-dimensional array.
            get { object v; return sheet.cells.TryGetValue(Tuple.Create(top, left), out v) ? v : null; }
            set
            {
                // An array is stored whole in every cell, not spread over them as Excel does.
                for (int r = top; r <= bottom; r++)
                    for (int c = left; c <= right; c++)
                        sheet.cells[Tuple.Create(r, c)] = value;
            }
        }

        public object Value2 { get { return Value; } set { Value = value; } }
    }
}
