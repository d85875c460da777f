// Stand-in for Office Web Components 11 (OWC11), which is COM and can't be had here. It replaces
// the Microsoft.Office.Interop.Owc11 interop types the reports call (Range, _Range, Font, Borders
// and the enums) and the msdatasrc type library; the cells live in a plain store (Sheet) that the
// AxSpreadsheet control paints, loads and exports.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace msdatasrc
{
    /// <summary>Stand-in for the OLE DB data source interface; only ever set to null.</summary>
    public interface DataSource { }
}

namespace Microsoft.Office.Interop.Owc11
{
    public enum XlHAlign { xlHAlignCenter, xlHAlignLeft, xlHAlignRight }
    public enum XlVAlign { xlVAlignCenter, xlVAlignTop }
    public enum XlLineStyle { xlContinuous, xlDot, xlLineStyleNone }
    public enum XlBordersIndex { xlEdgeBottom, xlEdgeTop }
    public enum SheetExportActionEnum { ssExportActionOpenInExcel }
    public enum SheetExportFormat { ssExportAsAppropriate }

    public interface _Range
    {
        object Value2 { get; set; }
        Range this[object row, object col] { get; }
        object Select();
    }

    /// <summary>A rectangle of cells (1-based rows and columns) of one sheet.</summary>
    public class Range : _Range
    {
        internal readonly Sheet Sheet;
        internal readonly int R1, C1, R2, C2;

        internal Range(Sheet sheet, int r1, int c1, int r2, int c2)
        {
            Sheet = sheet;
            R1 = Math.Min(r1, r2); R2 = Math.Max(r1, r2);
            C1 = Math.Min(c1, c2); C2 = Math.Max(c1, c2);
        }

        internal Rectangle Area { get { return new Rectangle(C1, R1, C2 - C1 + 1, R2 - R1 + 1); } }

        /// <summary>Numbers relative to this range's top-left cell, or an A1 text such as "3:3" or "C:D".</summary>
        public Range this[object row, object col]
        {
            get
            {
                if (row is string)
                    return Sheet.Parse((string)row, col as string);
                int r = R1 + Convert.ToInt32(row) - 1, c = C1 + Convert.ToInt32(col) - 1;
                return new Range(Sheet, r, c, r, c);
            }
        }

        /// <summary>Reads the top-left cell; a write fills every cell that a merge does not hide.</summary>
        public object Value2
        {
            get { return Sheet.Find(R1, C1) == null ? null : Sheet.Find(R1, C1).Value; }
            set
            {
                object v = Sheet.Coerce(value);
                for (int r = R1; r <= R2; r++)
                    for (int c = C1; c <= C2; c++)
                        if (!Sheet.Hidden(r, c) && (v != null || Sheet.Find(r, c) != null))
                            Sheet.Get(r, c).Value = v;
                Sheet.Touch();
            }
        }

        /// <summary>Merging keeps the top-left value only, as the cells under a merge are not shown.</summary>
        public bool MergeCells
        {
            get { return Sheet.MergeAt(R1, C1) != null; }
            set
            {
                Sheet.Merges.RemoveAll(m => m.IntersectsWith(Area));
                if (value && (R2 > R1 || C2 > C1))
                {
                    Sheet.Get(R1, C1);
                    Sheet.Merges.Add(Area);
                    foreach (KeyValuePair<long, Cell> kv in Sheet.Cells)
                        if (Sheet.Hidden(Sheet.RowOf(kv.Key), Sheet.ColOf(kv.Key)))
                            kv.Value.Value = null;
                }
                Sheet.Touch();
            }
        }

        public XlHAlign HorizontalAlignment { set { Format((cell, r, c) => cell.HAlign = value); } }
        public XlVAlign VerticalAlignment { set { Format((cell, r, c) => cell.VAlign = value); } }
        public Font Font { get { return new Font(this); } }
        public Borders Borders { get { return new Borders(this, -1); } }

        /// <summary>In characters of the standard font; the sheet keeps points.</summary>
        public double ColumnWidth { set { Resize(Sheet.Widths, C1, C2, value * 5.25 + 3.75); } }

        /// <summary>In points.</summary>
        public double RowHeight { set { Resize(Sheet.Heights, R1, R2, value); } }

        void Resize(Dictionary<int, double> sizes, int from, int to, double size)
        {
            for (int i = from; i <= to; i++)
                sizes[i] = size;
            Sheet.Touch();
        }

        /// <summary>Ends an edit in progress and makes this range the selection.</summary>
        public object Select()
        {
            Sheet.Selected?.Invoke(this);
            return null;
        }

        /// <summary>
        /// Applies a format change to every cell, given with its row and column. Whole rows or
        /// columns change their existing cells; whole columns also change the format that cells
        /// made later start from, which is passed with row 0.
        /// </summary>
        internal void Format(Action<Cell, int, int> change)
        {
            bool wholeCols = R1 == 1 && R2 == Sheet.MaxRow;
            if (wholeCols || (C1 == 1 && C2 == Sheet.MaxCol))
            {
                for (int c = C1; c <= C2 && wholeCols; c++)
                    change(Sheet.ColFormat.ContainsKey(c) ? Sheet.ColFormat[c] : Sheet.ColFormat[c] = new Cell(), 0, c);
                foreach (KeyValuePair<long, Cell> kv in new List<KeyValuePair<long, Cell>>(Sheet.Cells))
                    if (Area.Contains(Sheet.ColOf(kv.Key), Sheet.RowOf(kv.Key)))
                        change(kv.Value, Sheet.RowOf(kv.Key), Sheet.ColOf(kv.Key));
            }
            else
                for (int r = R1; r <= R2; r++)
                    for (int c = C1; c <= C2; c++)
                        change(Sheet.Get(r, c), r, c);
            Sheet.Touch();
        }
    }

    public class Font
    {
        readonly Range range;
        internal Font(Range range) { this.range = range; }

        public double Size { set { range.Format((cell, r, c) => { cell.Size = value; range.Sheet.Fit(r, value); }); } }
        public bool Bold { set { range.Format((cell, r, c) => cell.Bold = value); } }
    }

    /// <summary>The borders of a range, or one outer edge of it.</summary>
    public class Borders
    {
        readonly Range range;
        readonly int edge;
        internal Borders(Range range, int edge) { this.range = range; this.edge = edge; }

        public Borders this[XlBordersIndex index] { get { return new Borders(range, index == XlBordersIndex.xlEdgeTop ? Cell.Top : Cell.Bottom); } }

        /// <summary>The whole range sets every edge of every cell; an edge index sets that outer edge only.</summary>
        public XlLineStyle LineStyle
        {
            set
            {
                range.Format((cell, r, c) =>
                {
                    for (int e = 0; e < 4; e++)
                        if (edge == -1 || (e == edge && r == (edge == Cell.Top ? range.R1 : range.R2)))
                            if (r > 0 && c > 0) range.Sheet.SetEdge(r, c, e, value);
                            else cell.Edges[e] = value;
                });
            }
        }
    }

    /// <summary>One cell's value and format; null format fields mean the sheet's default.</summary>
    internal sealed class Cell
    {
        public const int Top = 0, Bottom = 1, Left = 2, Right = 3;
        public object Value;
        public bool? Bold;
        public double? Size;
        public XlHAlign? HAlign;
        public XlVAlign? VAlign;
        public XlLineStyle?[] Edges = new XlLineStyle?[4];     // top, bottom, left, right

        public Cell CopyFormat()
        {
            Cell copy = (Cell)MemberwiseClone();
            copy.Edges = (XlLineStyle?[])Edges.Clone();
            copy.Value = null;
            return copy;
        }

        public bool HasFormat { get { return Bold != null || Size != null || HAlign != null || VAlign != null || Array.Exists(Edges, e => e != null); } }
    }

    /// <summary>The cell store of one spreadsheet.</summary>
    internal sealed class Sheet
    {
        public const int MaxRow = 65536, MaxCol = 256;
        public const double DefaultWidth = 54, DefaultHeight = 14.25;
        public readonly Dictionary<long, Cell> Cells = new Dictionary<long, Cell>();
        public readonly Dictionary<int, Cell> ColFormat = new Dictionary<int, Cell>();
        /// <summary>Merged areas: X is the first column, Y the first row.</summary>
        public readonly List<Rectangle> Merges = new List<Rectangle>();
        public readonly Dictionary<int, double> Widths = new Dictionary<int, double>(), Heights = new Dictionary<int, double>();
        readonly Dictionary<int, double> fitted = new Dictionary<int, double>();
        public Action Changed;
        public Action<Range> Selected;

        public static long Key(int r, int c) { return ((long)r << 16) | (uint)c; }
        public static int RowOf(long key) { return (int)(key >> 16); }
        public static int ColOf(long key) { return (int)(key & 0xFFFF); }

        public Cell Find(int r, int c) { Cell cell; Cells.TryGetValue(Key(r, c), out cell); return cell; }

        /// <summary>Finds or creates a cell; a new one starts from its column's format.</summary>
        public Cell Get(int r, int c)
        {
            Cell cell = Find(r, c), start;
            if (cell == null)
                Cells[Key(r, c)] = cell = ColFormat.TryGetValue(c, out start) ? start.CopyFormat() : new Cell();
            return cell;
        }

        /// <summary>Sets one edge of a cell and the same line as seen from the neighbouring cell.</summary>
        public void SetEdge(int r, int c, int edge, XlLineStyle style)
        {
            Get(r, c).Edges[edge] = style;
            r += edge == Cell.Top ? -1 : edge == Cell.Bottom ? 1 : 0;
            c += edge == Cell.Left ? -1 : edge == Cell.Right ? 1 : 0;
            if (r >= 1 && r <= MaxRow && c >= 1 && c <= MaxCol)
                Get(r, c).Edges[edge ^ 1] = style;
        }

        public Rectangle? MergeAt(int r, int c) { return Merges.Cast<Rectangle?>().FirstOrDefault(m => m.Value.Contains(c, r)); }

        /// <summary>True for a cell under a merge other than its top-left one.</summary>
        public bool Hidden(int r, int c) { return MergeAt(r, c) != null && MergeAt(r, c).Value.Location != new Point(c, r); }

        public double Width(int c) { double w; return Widths.TryGetValue(c, out w) ? w : DefaultWidth; }
        public double Height(int r) { double h; return Heights.TryGetValue(r, out h) || fitted.TryGetValue(r, out h) ? h : DefaultHeight; }

        /// <summary>A row without a height of its own grows to fit a larger font.</summary>
        public void Fit(int r, double fontSize) { if (r > 0 && fontSize * 1.4 > Height(r)) fitted[r] = fontSize * 1.4; }

        public void Clear() { Cells.Clear(); ColFormat.Clear(); Merges.Clear(); Widths.Clear(); Heights.Clear(); fitted.Clear(); }

        public void Touch() { Changed?.Invoke(); }

        /// <summary>
        /// Numbers, and text that reads as a number, are kept as double; DBNull and "" leave the
        /// cell empty; any other value is kept as its text.
        /// </summary>
        public static object Coerce(object value)
        {
            if (value == null || value is DBNull || "".Equals(value))
                return null;
            TypeCode code = Type.GetTypeCode(value.GetType());
            if (code >= TypeCode.SByte && code <= TypeCode.Decimal)
                return Convert.ToDouble(value);
            string text = Convert.ToString(value);
            double d;
            if (text.Trim().Length > 0 && double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d)
                && !double.IsNaN(d) && !double.IsInfinity(d))
                return d;
            return text;
        }

        /// <summary>A1 references: "A1", "AI3", "A1:K53", whole rows "3:3", whole columns "C:D".</summary>
        public Range Parse(string cell1, string cell2)
        {
            int r1 = int.MaxValue, c1 = int.MaxValue, r2 = 0, c2 = 0;
            string text = cell2 == null ? cell1 : cell1 + ":" + cell2;
            foreach (string part in text.Replace("$", "").Trim().ToUpperInvariant().Split(':'))
            {
                int i = 0, col = 0, row = 0;
                for (; i < part.Length && part[i] >= 'A' && part[i] <= 'Z'; i++)
                    col = col * 26 + part[i] - 'A' + 1;
                if ((i < part.Length && !int.TryParse(part.Substring(i), NumberStyles.None, CultureInfo.InvariantCulture, out row))
                    || (col == 0 && row == 0) || col > MaxCol || row > MaxRow)
                    throw new ArgumentException("Not a cell reference: " + text);
                r1 = Math.Min(r1, row == 0 ? 1 : row); r2 = Math.Max(r2, row == 0 ? MaxRow : row);
                c1 = Math.Min(c1, col == 0 ? 1 : col); c2 = Math.Max(c2, col == 0 ? MaxCol : col);
            }
            return new Range(this, r1, c1, r2, c2);
        }
    }
}
