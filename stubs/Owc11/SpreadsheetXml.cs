// Stand-in for Office Web Components 11 (OWC11): replaces the spreadsheet's XMLURL loading and
// Export. It reads and writes the XML Spreadsheet 2003 format (first worksheet only): values,
// merges, column widths, row heights, and fonts, alignment and borders through cell styles.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Owc11
{
    internal static class SpreadsheetXml
    {
        static readonly XNamespace ss = "urn:schemas-microsoft-com:office:spreadsheet";
        static readonly string[] HNames = { "Center", "Left", "Right" }, VNames = { "Center", "Top" };
        static readonly string[] LineNames = { "Continuous", "Dot", "None" }, EdgeNames = { "Top", "Bottom", "Left", "Right" };

        static string Attr(XElement e, string name) { return e == null ? null : (string)e.Attribute(ss + name); }
        static int Int(XElement e, string name, int otherwise) { return Attr(e, name) == null ? otherwise : int.Parse(Attr(e, name), CultureInfo.InvariantCulture); }
        static double Number(string text) { return double.Parse(text, CultureInfo.InvariantCulture); }
        static string Text(double d) { return d.ToString("R", CultureInfo.InvariantCulture); }

        /// <summary>Replaces the sheet's contents with the first worksheet of the file.</summary>
        public static void Load(Sheet sheet, string file)
        {
            XElement book = XDocument.Load(file).Root;
            Dictionary<string, Cell> styles = book.Elements(ss + "Styles").Elements(ss + "Style")
                .GroupBy(s => Attr(s, "ID") ?? "").ToDictionary(g => g.Key, g => ReadStyle(g.Last()));
            XElement table = book.Elements(ss + "Worksheet").Elements(ss + "Table").FirstOrDefault();
            sheet.Clear();
            int col = 0, row = 0;
            foreach (XElement column in table == null ? Enumerable.Empty<XElement>() : table.Elements(ss + "Column"))
            {
                col = Int(column, "Index", col + 1);
                for (int i = 0; i <= Int(column, "Span", 0) && Attr(column, "Width") != null; i++)
                    sheet.Widths[col + i] = Number(Attr(column, "Width"));
                col += Int(column, "Span", 0);
            }
            foreach (XElement line in table == null ? Enumerable.Empty<XElement>() : table.Elements(ss + "Row"))
            {
                row = Int(line, "Index", row + 1);
                if (Attr(line, "Height") != null)
                    sheet.Heights[row] = Number(Attr(line, "Height"));
                col = 0;
                foreach (XElement cell in line.Elements(ss + "Cell"))
                {
                    col = Int(cell, "Index", col + 1);
                    int across = Int(cell, "MergeAcross", 0), down = Int(cell, "MergeDown", 0);
                    Cell style;
                    if (styles.TryGetValue(Attr(cell, "StyleID") ?? "", out style))
                        for (int r = row; r <= row + down; r++)     // a merged cell's style covers its whole area
                            for (int c = col; c <= col + across; c++)
                            {
                                sheet.Cells[Sheet.Key(r, c)] = style.CopyFormat();
                                sheet.Fit(r, style.Size ?? 0);
                            }
                    XElement data = cell.Element(ss + "Data");
                    if (data != null)
                        sheet.Get(row, col).Value = Attr(data, "Type") == "Number" ? (object)Number(data.Value) : data.Value;
                    if (across > 0 || down > 0)
                    {
                        sheet.Get(row, col);
                        sheet.Merges.Add(new Rectangle(col, row, across + 1, down + 1));
                    }
                    col += across;
                }
            }
            sheet.Touch();
        }

        static Cell ReadStyle(XElement style)
        {
            XElement font = style.Element(ss + "Font"), align = style.Element(ss + "Alignment");
            Cell cell = new Cell();
            if (Attr(font, "Bold") == "1") cell.Bold = true;
            if (Attr(font, "Size") != null) cell.Size = Number(Attr(font, "Size"));
            if (Array.IndexOf(HNames, Attr(align, "Horizontal")) >= 0) cell.HAlign = (XlHAlign)Array.IndexOf(HNames, Attr(align, "Horizontal"));
            if (Array.IndexOf(VNames, Attr(align, "Vertical")) >= 0) cell.VAlign = (XlVAlign)Array.IndexOf(VNames, Attr(align, "Vertical"));
            foreach (XElement border in style.Elements(ss + "Borders").Elements(ss + "Border"))
                if (Array.IndexOf(EdgeNames, Attr(border, "Position")) >= 0)
                    cell.Edges[Array.IndexOf(EdgeNames, Attr(border, "Position"))] = (XlLineStyle)Math.Max(0, Array.IndexOf(LineNames, Attr(border, "LineStyle")));
            return cell;
        }

        /// <summary>The style's content, without its ID.</summary>
        static XElement[] WriteStyle(Cell cell)
        {
            return new[]
            {
                new XElement(ss + "Alignment",
                    cell.HAlign == null ? null : new XAttribute(ss + "Horizontal", HNames[(int)cell.HAlign]),
                    cell.VAlign == null ? null : new XAttribute(ss + "Vertical", VNames[(int)cell.VAlign])),
                new XElement(ss + "Borders", Enumerable.Range(0, 4).Where(i => cell.Edges[i] != null && cell.Edges[i] != XlLineStyle.xlLineStyleNone)
                    .Select(i => new XElement(ss + "Border", new XAttribute(ss + "Position", EdgeNames[i]),
                        new XAttribute(ss + "LineStyle", LineNames[(int)cell.Edges[i]]), new XAttribute(ss + "Weight", 1)))),
                new XElement(ss + "Font", cell.Bold == true ? new XAttribute(ss + "Bold", 1) : null,
                    cell.Size == null ? null : new XAttribute(ss + "Size", Text(cell.Size.Value))),
            };
        }

        /// <summary>Writes the sheet as a UTF-8 XML Spreadsheet 2003 file that Load reads back.</summary>
        public static void Save(Sheet sheet, string file)
        {
            XElement styles = new XElement(ss + "Styles"), table = new XElement(ss + "Table");
            Dictionary<string, string> ids = new Dictionary<string, string>();
            foreach (KeyValuePair<int, double> width in sheet.Widths.OrderBy(w => w.Key))
                table.Add(new XElement(ss + "Column", new XAttribute(ss + "Index", width.Key), new XAttribute(ss + "Width", Text(width.Value))));
            foreach (IGrouping<int, long> line in sheet.Cells.Keys.Concat(sheet.Heights.Keys.Select(r => Sheet.Key(r, 0)))
                .OrderBy(k => k).GroupBy(Sheet.RowOf))
            {
                XElement row = new XElement(ss + "Row", new XAttribute(ss + "Index", line.Key),
                    sheet.Heights.ContainsKey(line.Key) ? new XAttribute(ss + "Height", Text(sheet.Heights[line.Key])) : null);
                foreach (long key in line.Where(k => sheet.Cells.ContainsKey(k)))
                {
                    int r = line.Key, c = Sheet.ColOf(key);
                    Cell cell = sheet.Cells[key];
                    Rectangle? merge = sheet.MergeAt(r, c);
                    if (sheet.Hidden(r, c) || (cell.Value == null && !cell.HasFormat && merge == null))
                        continue;
                    XElement x = new XElement(ss + "Cell", new XAttribute(ss + "Index", c));
                    if (merge != null && merge.Value.Width > 1) x.Add(new XAttribute(ss + "MergeAcross", merge.Value.Width - 1));
                    if (merge != null && merge.Value.Height > 1) x.Add(new XAttribute(ss + "MergeDown", merge.Value.Height - 1));
                    if (cell.HasFormat)
                    {
                        XElement[] content = WriteStyle(cell);
                        string sign = string.Concat(content.Select(e => e.ToString()));
                        if (!ids.ContainsKey(sign))
                            styles.Add(new XElement(ss + "Style", new XAttribute(ss + "ID", ids[sign] = "s" + (ids.Count + 1)), content));
                        x.Add(new XAttribute(ss + "StyleID", ids[sign]));
                    }
                    if (cell.Value != null)
                        x.Add(new XElement(ss + "Data", new XAttribute(ss + "Type", cell.Value is double ? "Number" : "String"),
                            cell.Value is double ? Text((double)cell.Value) : cell.Value));
                    row.Add(x);
                }
                table.Add(row);
            }
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XProcessingInstruction("mso-application", "progid=\"Excel.Sheet\""),
                new XElement(ss + "Workbook", new XAttribute("xmlns", ss.NamespaceName), new XAttribute(XNamespace.Xmlns + "ss", ss.NamespaceName),
                    styles, new XElement(ss + "Worksheet", new XAttribute(ss + "Name", "Sheet1"), table)));
            using (StreamWriter writer = new StreamWriter(file, false, new UTF8Encoding(false)))
                doc.Save(writer);
        }
    }
}
