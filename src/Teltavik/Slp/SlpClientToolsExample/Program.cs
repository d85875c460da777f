/*
 * Demonstrates the print tools. Main writes a fixed format file and a generated data file to a
 * temp folder and shows PreviewControl modally on them. After that it runs a form whose
 * PrintControl is bound to a newly written data file. WriteData lays out the title, condition and
 * count texts and a table whose head and body rows come from Row. The same records list fills the
 * data file and both controls' Records, alongside the column names.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Teltavik.Slp.SlpClientTools;

namespace Teltavik.Slp.SlpClientToolsExample
{
    /// <summary>
    /// SlpClientToolsExample [rows]: writes a format file and a data file of that many records (60 by default) into
    /// the temp folder, opens the preview form on them, and when it is closed, a form holding the print bar with
    /// buttons for its Preview and Print.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Font, colour and style flags for title, condition, tablehead and tablebody, plus
        /// alignment for the two table parts; the data file's count element has no entry here.
        /// </summary>
        private const string Format =
            "<root><format>\n" +
            "  <title fontname=\"DejaVu Sans\" fontsize=\"16\" fontcolor=\"Navy\" i=\"false\" b=\"true\" u=\"false\"/>\n" +
            "  <condition fontname=\"DejaVu Sans\" fontsize=\"10\" fontcolor=\"Black\" i=\"true\" b=\"false\" u=\"false\"/>\n" +
            "  <tablehead fontname=\"DejaVu Sans\" fontsize=\"10\" fontcolor=\"Black\" i=\"false\" b=\"true\" u=\"false\" align=\"center\"/>\n" +
            "  <tablebody fontname=\"DejaVu Sans\" fontsize=\"9\" fontcolor=\"DarkRed\" i=\"false\" b=\"false\" u=\"false\" align=\"left\"/>\n" +
            "</format></root>\n";

        private static readonly string[] Columns = { "No.", "Name", "Tonnage", "Description" };
        /// <summary>
        /// Widths pairs with Columns by index, and Row reads it by cell position, so a record can
        /// hold at most four cells.
        /// </summary>
        private static readonly int[] Widths = { 15, 60, 30, 80 };

        [STAThread]
        private static void Main(string[] args)
        {
            string folder = Path.Combine(Path.GetTempPath(), "SlpClientToolsExample");
            // CreateDirectory does nothing when the folder already exists, and each run overwrites
            // the files inside it.
            Directory.CreateDirectory(folder);
            string format = Path.Combine(folder, "format.xml");
            File.WriteAllText(format, Format);

            ArrayList records = new ArrayList();
            // A non-numeric argument makes int.Parse throw; zero or a negative count gives no
            // records at all.
            int rows = args.Length > 0 ? int.Parse(args[0]) : 60;
            // Tonnage is i times 125, so record 3 gets 375. Every tenth record gets a description
            // with a comma and a line break, e.g. "checked," and then "see note 10".
            for (int i = 1; i <= rows; i++)
                records.Add(new ArrayList { i.ToString(), "Item " + i, (i * 125).ToString(), i % 10 == 0 ? "checked,\r\nsee note " + i : "record " + i });

            PreviewControl preview = new PreviewControl();
            preview.XmlFormat = format;
            preview.XmlData = WriteData(folder, records);
            preview.FieldNames = new ArrayList(Columns);
            preview.Records = records;
            // ShowDialog blocks until the preview is closed; only then is the print bar form
            // started.
            preview.ShowDialog();
            // The preview deleted its data file; the print bar gets a new one.
            Application.Run(PrintBar(format, WriteData(folder, records), records));
        }

        /// <summary>A form holding the print bar, with buttons for its Preview and Print.</summary>
        private static Form PrintBar(string format, string data, ArrayList records)
        {
            Form form = new Form { Text = "Print bar", ClientSize = new System.Drawing.Size(300, 80) };
            // Docked at the top, the bar leaves room below it for the two buttons placed at y 45.
            PrintControl bar = new PrintControl { Dock = DockStyle.Top };
            bar.XmlFormat = format;
            bar.XmlData = data;
            bar.FieldNames = new ArrayList(Columns);
            bar.Records = records;
            Button preview = new Button { Text = "Preview", Location = new System.Drawing.Point(8, 45) };
            preview.Click += delegate { bar.Preview(); };
            Button print = new Button { Text = "Print", Location = new System.Drawing.Point(100, 45) };
            print.Click += delegate { bar.Print(); };
            form.Controls.AddRange(new Control[] { bar, preview, print });
            return form;
        }

        /// <summary>Writes the report's data file: title, condition, count, then the table.</summary>
        private static string WriteData(string folder, ArrayList records)
        {
            string path = Path.Combine(folder, "data.xml");
            // Every call writes to the same data.xml and replaces whatever an earlier call wrote
            // there.
            using (XmlWriter xml = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                xml.WriteStartElement("root");
                Text(xml, "title", 70, 10, "Sample Report");
                Text(xml, "condition", 10, 22, "Area: all");
                Text(xml, "count", 140, 22, "Records: " + records.Count);
                xml.WriteStartElement("table");
                xml.WriteAttributeString("x", "10");
                xml.WriteAttributeString("y", "30");
                xml.WriteStartElement("tablehead");
                Row(xml, 8, new ArrayList(Columns));
                xml.WriteEndElement();
                xml.WriteStartElement("tablebody");
                foreach (ArrayList record in records)
                    Row(xml, 7, record);
                xml.WriteEndElement();
                // These close table and then root; disposing the writer flushes the file before
                // the path is returned.
                xml.WriteEndElement();
                xml.WriteEndElement();
            }
            return path;
        }

        private static void Text(XmlWriter xml, string element, int x, int y, string text)
        {
            // Nests a positioned text inside the named element, e.g. count holds a text with x
            // 140, y 22 and "Records: 60".
            xml.WriteStartElement(element);
            xml.WriteStartElement("text");
            xml.WriteAttributeString("x", x.ToString());
            xml.WriteAttributeString("y", y.ToString());
            xml.WriteString(text);
            xml.WriteEndElement();
            xml.WriteEndElement();
        }

        private static void Row(XmlWriter xml, int height, ArrayList cells)
        {
            xml.WriteStartElement("tr");
            // WriteData passes a height of 8 for the head row and 7 for each body row.
            xml.WriteAttributeString("height", height.ToString());
            for (int i = 0; i < cells.Count; i++)
            {
                xml.WriteStartElement("td");
                xml.WriteAttributeString("width", Widths[i].ToString());
                // Each cell is written through ToString, so any object type works as a cell.
                xml.WriteString(cells[i].ToString());
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
        }
    }
}
