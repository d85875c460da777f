using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Teltavik.Slp.SlpClientTools;
using Xunit;

namespace Teltavik.Tests
{
	/// <summary>
	/// The preview form and the print bar as a host uses them (the example program's calls), under
	/// Xvfb with the printer queue of .ci/run.
	/// </summary>
	public class PrintToolsTests
	{
		private static PreviewControl Preview(int rows)
		{
			PreviewControl preview = new PreviewControl();
			preview.XmlFormat = Sample.Format();
			preview.XmlData = Sample.Data(rows);
			preview.FieldNames = Sample.FieldNames();
			preview.Records = Sample.Records(rows);
			preview.Show();
			Sample.WaitFor(() => !preview.Controls["buttonPrev"].Enabled);
			return preview;
		}

		private static void Click(Form form, string button)
		{
			((Button)form.Controls[button]).PerformClick();
		}

		/// <summary>The pages the preview control now shows (Mono keeps them in page_infos).</summary>
		private static int Pages(PrintPreviewControl control)
		{
			PreviewPageInfo[] pages = (PreviewPageInfo[])typeof(PrintPreviewControl).GetField("page_infos", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(control);
			return pages == null ? -1 : pages.Length;
		}

		[Fact]
		public void PreviewForm_ShowsOnePageAtATime_WithNextAndPrev()
		{
			using (PreviewControl preview = Preview(60))
			{
				Control next = preview.Controls["buttonNext"], prev = preview.Controls["buttonPrev"];
				Assert.False(File.Exists(Path.Combine(Sample.Folder, "data.xml")));
				Assert.True(next.Enabled);
				Assert.Equal(1, Pages(preview.Controls.OfType<PrintPreviewControl>().Single()));

				Click(preview, "buttonNext");
				Sample.WaitFor(() => prev.Enabled);
				Assert.Equal(2, PreviewControl.pagePreview);
				Assert.False(next.Enabled);

				Click(preview, "buttonPrev");
				Sample.WaitFor(() => !prev.Enabled);
				Assert.Equal(1, PreviewControl.pagePreview);
				Assert.True(next.Enabled);
			}
		}

		[Fact]
		public void PreviewForm_PrintsEveryPageToTheQueue()
		{
			using (PreviewControl preview = Preview(60))
			{
				int job = Sample.LastJob();
				Click(preview, "buttonPrint");
				Assert.Equal(2, PreviewControl.pagePrint);
				Assert.True(Sample.LastJob() > job);
			}
		}

		[Fact]
		public void PreviewForm_ExportsTheRecordsAsCsv()
		{
			string csv = Path.Combine(Sample.Folder, "export.csv");
			File.Delete(csv);
			using (PreviewControl preview = Preview(12))
				Sample.Answering(form => SaveAs(form, csv), () => Click(preview, "buttonExport"));
			string[] lines = File.ReadAllLines(csv);
			Assert.Equal(13, lines.Length);
			Assert.Equal("No.,Description", lines[0].TrimStart('\uFEFF'));
			Assert.Equal("1,\"Item 1\"", lines[1]);
			Assert.Equal("10,\"Item 10,\\x0d\\x0dchecked\"", lines[10]);
		}

		/// <summary>Types the path into a save dialog and presses Save.</summary>
		private static bool SaveAs(Form dialog, string path)
		{
			ComboBox name = All(dialog).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
			Button save = All(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save");
			if (name == null || save == null)
				return false;
			name.Text = path;
			save.PerformClick();
			return true;
		}

		private static Control[] All(Control parent)
		{
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))).ToArray();
		}

		[Fact]
		public void PrintBar_LabelSaysWhetherTheDataFileLoaded()
		{
			using (PrintControl bar = new PrintControl())
			{
				bar.XmlData = Sample.Data(3);
				Assert.Equal("Ready to print", bar.Controls["labelStatus"].Text);
				bar.XmlData = Path.Combine(Sample.Folder, "missing.xml");
				Assert.Equal("No data to print", bar.Controls["labelStatus"].Text);
			}
		}

		[Fact]
		public void PrintBar_PreviewsAndPrintsFromThePreviewTwiceThenPrints()
		{
			using (Form host = new Form())
			{
				PrintControl bar = new PrintControl();
				host.Controls.Add(bar);
				host.Show();
				bar.XmlFormat = Sample.Format();
				bar.XmlData = Sample.Data(60);
				// A preview form closed on its first page leaves the shared table counter mid-table.
				((Table)Parser.CreateElement(Sample.TableNode(60), Sample.A4, bar.XmlFormat)).MyCount = 32;

				for (int shown = 0; shown < 2; shown++)
				{
					int pages = 0, exports = 0, printedTo = 0;
					Sample.Answering(form =>
					{
						PrintPreviewDialog dialog = form as PrintPreviewDialog;
						if (dialog == null || (pages = Pages(dialog.PrintPreviewControl)) <= 0)
							return false;
						exports = dialog.Controls.OfType<Button>().Count(b => b.Text == "Export");
						// What the dialog's print button does (Mono's only writes a line).
						dialog.Document.Print();
						printedTo = PrintControl.pageCounter;
						dialog.Close();
						return true;
					}, bar.Preview);
					Assert.Equal(2, pages);
					Assert.Equal(1, exports);
					Assert.Equal(2, printedTo);
				}
				Assert.False(File.Exists(bar.XmlData));

				int job = Sample.LastJob();
				bar.Print();
				Assert.Equal(2, PrintControl.pageCounter);
				Assert.True(Sample.LastJob() > job);
			}
		}
	}
}
