// Stand-in for Crystal Reports' CrystalDecisions.CrystalReports.Engine.ReportDocument and
// PrintOptions (the Crystal Reports engine can't be had). It does not read the .rpt layout: it
// keeps the template's name and the bound DataSet, and prints the tables as plain text through
// System.Drawing.Printing on the chosen or the default printer.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using CrystalDecisions.Shared;
using PaperSize = CrystalDecisions.Shared.PaperSize;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class PrintOptions
    {
        // A quarter inch until the caller applies others.
        private PageMargins margins = new PageMargins { leftMargin = 360, topMargin = 360 };

        public string PrinterName { get; set; }
        public PaperOrientation PaperOrientation { get; set; }
        public PaperSize PaperSize { get; set; }
        public PageMargins PageMargins { get { return margins; } }

        public void ApplyPageMargins(PageMargins margins)
        {
            this.margins = margins;
        }
    }

    public class ReportDocument : IDisposable
    {
        private readonly PrintOptions printOptions = new PrintOptions();
        private string fileName;
        private DataSet dataSource;

        public PrintOptions PrintOptions { get { return printOptions; } }

        public void Load(string filename)
        {
            if (!File.Exists(filename))
                throw new FileNotFoundException("Load report failed.", filename);
            fileName = filename;
        }

        public void SetDataSource(DataSet dataSet)
        {
            dataSource = dataSet;
        }

        /// <summary>The template's name, then each table with its columns and rows.</summary>
        internal List<string> ToLines()
        {
            List<string> lines = new List<string>();
            if (fileName == null)
                return lines;
            lines.Add(Path.GetFileName(fileName.Replace('\\', '/')));
            if (dataSource == null)
                return lines;
            foreach (DataTable table in dataSource.Tables)
            {
                lines.Add("");
                lines.Add("[" + table.TableName + "]");
                string[] head = new string[table.Columns.Count];
                for (int i = 0; i < head.Length; i++)
                    head[i] = table.Columns[i].ColumnName;
                lines.Add(string.Join(" | ", head));
                foreach (DataRow row in table.Rows)
                    lines.Add(string.Join(" | ", Array.ConvertAll(row.ItemArray, Convert.ToString)));
            }
            return lines;
        }

        /// <summary>Prints the template's name and the bound tables; pages 0 to 0 means all pages.</summary>
        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            if (fileName == null)
                throw new InvalidOperationException("Load report failed.");
            List<string> lines = ToLines();
            int next = 0;
            using (PrintDocument document = new PrintDocument())
            using (Font font = new Font(FontFamily.GenericMonospace, 9))
            {
                document.DocumentName = Path.GetFileName(fileName.Replace('\\', '/'));
                if (!string.IsNullOrEmpty(printOptions.PrinterName))
                    document.PrinterSettings.PrinterName = printOptions.PrinterName;
                document.PrinterSettings.Copies = (short)nCopies;
                document.PrinterSettings.Collate = collated;
                if (printOptions.PaperOrientation != PaperOrientation.DefaultPaperOrientation)
                    document.DefaultPageSettings.Landscape = printOptions.PaperOrientation == PaperOrientation.Landscape;
                // Mono lists no paper sizes for a queue without a driver description.
                if (document.PrinterSettings.PaperSizes != null)
                    foreach (System.Drawing.Printing.PaperSize size in document.PrinterSettings.PaperSizes)
                        if (size.RawKind == (int)printOptions.PaperSize)
                            document.DefaultPageSettings.PaperSize = size;
                // Twips to hundredths of an inch; right and bottom keep a quarter inch.
                PageMargins m = printOptions.PageMargins;
                document.DefaultPageSettings.Margins = new Margins(m.leftMargin * 100 / 1440, 25, m.topMargin * 100 / 1440, 25);
                document.PrintPage += delegate (object sender, PrintPageEventArgs e)
                {
                    float y = e.MarginBounds.Top;
                    float step = font.GetHeight(e.Graphics);
                    while (next < lines.Count && y + step <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines[next++], font, Brushes.Black, e.MarginBounds.Left, y);
                        y += step;
                    }
                    e.HasMorePages = next < lines.Count;
                };
                document.Print();
            }
        }

        /// <summary>Releases the template and the data; safe to call more than once.</summary>
        public void Close()
        {
            fileName = null;
            dataSource = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
