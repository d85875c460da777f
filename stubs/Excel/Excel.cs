// Stand-in for the Excel interop assembly (Microsoft.Office.Interop.Excel): Excel can't be had here.
// It holds only the members the report code calls. Workbooks.Add reads an .xls/.xlsx file through
// ExcelDataReader (cell values and merged areas); Workbook.SaveAs writes those cells as an XML
// Spreadsheet 2003 file (xlXMLSpreadsheet). There is no Excel window, formatting or calculation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlFileFormat
	{
		xlXMLSpreadsheet = 46
	}

	public enum XlSaveAsAccessMode
	{
		xlNoChange = 1
	}

	public interface Application
	{
		Workbooks Workbooks { get; }
		bool Visible { get; set; }
		void Quit();
	}

	public class ApplicationClass : Application
	{
		private readonly Workbooks workbooks = new Workbooks();

		public Workbooks Workbooks
		{
			get { return workbooks; }
		}

		public bool Visible { get; set; }

		public void Quit()
		{
		}
	}

	public class Workbooks
	{
		private readonly List<Workbook> books = new List<Workbook>();

		/// <summary>A new workbook with the sheets of the template file.</summary>
		public Workbook Add(object Template)
		{
			Workbook book = new Workbook(Convert.ToString(Template));
			books.Add(book);
			return book;
		}

		/// <summary>1-based, as in Excel.</summary>
		public Workbook this[object Index]
		{
			get { return books[Convert.ToInt32(Index) - 1]; }
		}
	}

	public class Workbook
	{
		private class Sheet
		{
			public string Name;
			public List<object[]> Rows = new List<object[]>();
			public CellRange[] Merged;
		}

		private const string Ns = "urn:schemas-microsoft-com:office:spreadsheet";
		private readonly List<Sheet> sheets = new List<Sheet>();

		internal Workbook(string file)
		{
			using (FileStream stream = File.OpenRead(file))
			using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
			{
				do
				{
					Sheet sheet = new Sheet { Name = reader.Name, Merged = reader.MergeCells ?? new CellRange[0] };
					while (reader.Read())
					{
						object[] row = new object[reader.FieldCount];
						for (int i = 0; i < row.Length; i++)
							row[i] = reader.GetValue(i);
						sheet.Rows.Add(row);
					}
					sheets.Add(sheet);
				} while (reader.NextResult());
			}
		}

		public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup,
			XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
		{
			XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
			using (XmlWriter w = XmlWriter.Create(Convert.ToString(Filename), settings))
			{
				w.WriteStartDocument();
				w.WriteStartElement("", "Workbook", Ns);
				w.WriteAttributeString("xmlns", "ss", null, Ns);
				foreach (Sheet sheet in sheets)
				{
					w.WriteStartElement("", "Worksheet", Ns);
					w.WriteAttributeString("ss", "Name", Ns, sheet.Name);
					w.WriteStartElement("", "Table", Ns);
					for (int r = 0; r < sheet.Rows.Count; r++)
					{
						w.WriteStartElement("", "Row", Ns);
						w.WriteAttributeString("ss", "Index", Ns, (r + 1).ToString());
						for (int c = 0; c < sheet.Rows[r].Length; c++)
							WriteCell(w, sheet, r, c);
						w.WriteEndElement();
					}
					w.WriteEndElement();
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
		}

		private static void WriteCell(XmlWriter w, Sheet sheet, int r, int c)
		{
			object value = sheet.Rows[r][c];
			CellRange merge = Array.Find(sheet.Merged, m => m.FromRow == r && m.FromColumn == c);
			if (value == null && merge == null)
				return;
			w.WriteStartElement("", "Cell", Ns);
			w.WriteAttributeString("ss", "Index", Ns, (c + 1).ToString());
			if (merge != null && merge.ToColumn > c)
				w.WriteAttributeString("ss", "MergeAcross", Ns, (merge.ToColumn - c).ToString());
			if (merge != null && merge.ToRow > r)
				w.WriteAttributeString("ss", "MergeDown", Ns, (merge.ToRow - r).ToString());
			if (value != null)
			{
				w.WriteStartElement("", "Data", Ns);
				if (value is double || value is int || value is decimal)
				{
					w.WriteAttributeString("ss", "Type", Ns, "Number");
					w.WriteString(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
				}
				else if (value is DateTime)
				{
					w.WriteAttributeString("ss", "Type", Ns, "DateTime");
					w.WriteString(((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));
				}
				else if (value is bool)
				{
					w.WriteAttributeString("ss", "Type", Ns, "Boolean");
					w.WriteString((bool)value ? "1" : "0");
				}
				else
				{
					w.WriteAttributeString("ss", "Type", Ns, "String");
					w.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture));
				}
				w.WriteEndElement();
			}
			w.WriteEndElement();
		}
	}
}
