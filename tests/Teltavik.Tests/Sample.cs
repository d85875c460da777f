using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Teltavik.Tests
{
	/// <summary>
	/// A report as a host writes it: the format file, and a data file of n records (7 mm rows under
	/// an 8 mm head at y 30, so 32 rows fit an A4 page). The body style lacks i and b.
	/// </summary>
	public static class Sample
	{
		public static readonly string Folder = Path.Combine(Path.GetTempPath(), "Teltavik.Tests");

		public static string Format()
		{
			Directory.CreateDirectory(Folder);
			string path = Path.Combine(Folder, "format.xml");
			File.WriteAllText(path, "<root><format>" +
				"<title fontname=\"DejaVu Sans\" fontsize=\"16\" fontcolor=\"Navy\" i=\"false\" b=\"true\" u=\"false\"/>" +
				"<condition fontname=\"DejaVu Sans\" fontsize=\"10\" fontcolor=\"Black\" i=\"true\" b=\"false\" u=\"false\"/>" +
				"<tablehead fontname=\"DejaVu Sans\" fontsize=\"10\" fontcolor=\"Black\" i=\"false\" b=\"true\" u=\"false\" align=\"center\"/>" +
				"<tablebody fontname=\"DejaVu Sans\" fontsize=\"9\" fontcolor=\"DarkRed\" u=\"false\" align=\"right\"/>" +
				"</format></root>");
			return path;
		}

		public static readonly PaperSize A4 = new PaperSize("", 827, 1169);

		private static string DataXml(int rows)
		{
			StringBuilder xml = new StringBuilder("<root><title><text x=\"70\" y=\"10\">Sample Report</text></title>");
			xml.Append("<count><text x=\"140\" y=\"22\">Records: " + rows + "</text></count>");
			xml.Append("<table x=\"10\" y=\"30\"><tablehead><tr height=\"8\"><td width=\"20\">No.</td><td width=\"70\">Description</td></tr></tablehead><tablebody>");
			for (int i = 1; i <= rows; i++)
				xml.Append("<tr height=\"7\"><td width=\"20\" align=\"center\">" + i + "</td><td width=\"70\">Item " + i + "</td></tr>");
			xml.Append("</tablebody></table></root>");
			return xml.ToString();
		}

		public static string Data(int rows)
		{
			Directory.CreateDirectory(Folder);
			string path = Path.Combine(Folder, "data.xml");
			File.WriteAllText(path, DataXml(rows));
			return path;
		}

		/// <summary>The table node of the data of n records.</summary>
		public static XmlNode TableNode(int rows)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(DataXml(rows));
			return doc["root"]["table"];
		}

		public static ArrayList FieldNames()
		{
			return new ArrayList { "No.", "Name", "Description" };
		}

		/// <summary>The records of the export; the tenth has commas and quotes and spans two lines.</summary>
		public static ArrayList Records(int rows)
		{
			ArrayList records = new ArrayList();
			for (int i = 1; i <= rows; i++)
				records.Add(new ArrayList { i, i == 10 ? "Lee, \"Jo\"" : "Name " + i, i == 10 ? "Item \"10\",\r\nchecked" : "Item " + i });
			return records;
		}

		public static void WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!condition())
			{
				if (DateTime.Now > end)
					throw new TimeoutException();
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Runs the job while a timer hands each form that opens (modal dialogs included) to answer,
		/// until answer returns true; after 30 s the forms the job opened are closed.
		/// </summary>
		public static void Answering(Func<Form, bool> answer, Action job)
		{
			bool answered = false;
			Form[] before = Application.OpenForms.Cast<Form>().ToArray();
			DateTime end = DateTime.Now.AddSeconds(30);
			using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
			{
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms.Cast<Form>().Except(before).ToArray())
						if (DateTime.Now > end)
							form.Close();
						else if (!answered && answer(form))
							answered = true;
				};
				timer.Start();
				job();
			}
			Xunit.Assert.True(answered, "no form was answered");
		}

		/// <summary>The highest job number the printer queue has taken (lpstat).</summary>
		public static int LastJob()
		{
			using (Process lpstat = Process.Start(new ProcessStartInfo("lpstat", "-W all -o") { RedirectStandardOutput = true, UseShellExecute = false }))
			{
				string output = lpstat.StandardOutput.ReadToEnd();
				lpstat.WaitForExit();
				return Regex.Matches(output, @"^\S+-(\d+)\s", RegexOptions.Multiline).Cast<Match>()
					.Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(0).Max();
			}
		}
	}
}
