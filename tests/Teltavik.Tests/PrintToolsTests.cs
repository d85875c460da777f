using System;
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
		public void PreviewForm_ExportsTheRecordsAsCsv_AndTellsWhenTheFileIsOpen()
		{
			string csv = Path.Combine(Sample.Folder, "export.csv");
			File.Delete(csv);
			using (PreviewControl preview = Preview(12))
			{
				Sample.Answering(form => SaveAs(form, csv), () => Click(preview, "buttonExport"));
				string[] lines = File.ReadAllLines(csv);
				Assert.Equal(13, lines.Length);
				Assert.Equal("No.,Name,Description", lines[0].TrimStart('\uFEFF'));
				Assert.Equal("1,Name 1,\"Item 1\"", lines[1]);
				Assert.Equal("10,\"Lee, \"\"Jo\"\"\",\"Item \"\"10\"\",\\x0d\\x0achecked\"", lines[10]);

				using (new FileStream(csv, FileMode.Open, FileAccess.Read, FileShare.None))
					Sample.Answering(OntoOpenFile(csv), () => Click(preview, "buttonExport"));
			}
		}

		/// <summary>
		/// Answers an export onto a file that another program holds open (as a spreadsheet does): the
		/// save dialog, then the question whether to replace the file; true once the export's message
		/// (titled Export) shows.
		/// </summary>
		private static Func<Form, bool> OntoOpenFile(string path)
		{
			bool saved = false;
			return form =>
			{
				if (form.Text == "Export")
				{
					form.Close();
					return true;
				}
				if (!saved)
					saved = SaveAs(form, path);
				else
					foreach (Button ok in All(form).OfType<Button>().Where(b => b.Text == "OK"))
						form.BeginInvoke(new Action(ok.PerformClick));
				return false;
			};
		}

		/// <summary>Types the path into a save dialog and presses Save.</summary>
		private static bool SaveAs(Form dialog, string path)
		{
			ComboBox name = All(dialog).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
			Button save = All(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save");
			if (name == null || save == null)
				return false;
			name.Text = path;
			// Clicked after this timer tick, so that the timer answers the dialogs the click opens.
			dialog.BeginInvoke(new Action(save.PerformClick));
			return true;
		}

		private static Control[] All(Control parent)
		{
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))).ToArray();
		}

		/// <summary>The print bar on a shown host form, on the sample of n records.</summary>
		private static PrintControl Bar(Form host, int rows)
		{
			PrintControl bar = new PrintControl();
			host.Controls.Add(bar);
			host.Show();
			bar.XmlFormat = Sample.Format();
			bar.XmlData = Sample.Data(rows);
			bar.FieldNames = Sample.FieldNames();
			bar.Records = Sample.Records(rows);
			return bar;
		}

		/// <summary>Opens the print bar's preview, presses its Export and answers the export's forms.</summary>
		private static void ExportFromPreview(PrintControl bar, Func<Form, bool> answer)
		{
			bool pressed = false;
			Sample.Answering(form =>
			{
				PrintPreviewDialog dialog = form as PrintPreviewDialog;
				if (dialog == null)
					return answer(form);
				if (!pressed && Pages(dialog.PrintPreviewControl) > 0)
				{
					pressed = true;
					Button export = dialog.Controls.OfType<Button>().Single(b => b.Text == "Export");
					dialog.BeginInvoke(new Action(() => { export.PerformClick(); dialog.Close(); }));
				}
				return false;
			}, bar.Preview);
		}

		[Fact]
		public void PrintBar_ExportsTheRecordsAsCsv_AndTellsWhenTheFileIsOpen()
		{
			string csv = Path.Combine(Sample.Folder, "bar.csv");
			File.Delete(csv);
			using (Form host = new Form())
			{
				PrintControl bar = Bar(host, 12);
				ExportFromPreview(bar, form => SaveAs(form, csv));
				string[] lines = File.ReadAllLines(csv);
				Assert.Equal(13, lines.Length);
				Assert.Equal("10,\"Lee, \"\"Jo\"\"\",\"Item \"\"10\"\",\\x0d\\x0achecked\"", lines[10]);

				using (new FileStream(csv, FileMode.Open, FileAccess.Read, FileShare.None))
					ExportFromPreview(bar, OntoOpenFile(csv));
			}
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
				PrintControl bar = Bar(host, 60);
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
