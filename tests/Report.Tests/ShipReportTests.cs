/*
 * Opens reports that only lay out a sheet and checks that each one becomes an MDI child of the Ui
 * host with its heading, and that 导出 writes an XML file which a new spreadsheet loads with the
 * same cells.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using AxMicrosoft.Office.Interop.Owc11;
using Xunit;

namespace Report.Tests
{
	public class ShipReportTests
	{
		[Theory]
		[InlineData("AllShips", "A1", "全社会运输船舶名录")]
		[InlineData("TransportToolCount", "A1", "全社会运输船舶名录")]
		[InlineData("ShipCollectionByType", "A1", "船舶类型分类汇总表")]
		public void LayoutReportOpensAsMdiChildWithItsHeading(string name, string cell, string heading)
		{
			using (Ui ui = new Ui())
			{
				FrmReport report = ui.Open(name);
				Assert.Same(ui.Host, report.MdiParent);
				Assert.Equal(heading, Ui.Cell(Ui.Sheet(report), cell));
			}
		}

		[Fact]
		public void ExportWritesAFileThatLoadsBackWithTheSameCells()
		{
			string file = Path.Combine(Path.GetTempPath(), "AllShips-export.xml");
			// Removed first, so a file left by an earlier run cannot pass the check.
			File.Delete(file);
			using (Ui ui = new Ui())
			{
				FrmReport report = ui.Open("AllShips");
				AxSpreadsheet sheet = Ui.Sheet(report);
				// Set up before the click, which opens the dialog this task fills in with the file
				// name.
				Task<string> dialog = Ui.Answer("DialogForm", Ui.FileName(file));
				Ui.Click(report, "导出");
				dialog.Wait();
				AxSpreadsheet loaded = new AxSpreadsheet();
				// Loading the written file into a fresh sheet lets the cells be compared one by
				// one.
				loaded.XMLURL = file;
				foreach (string cell in new[] { "A1", "A2", "A5", "A6", "A7", "B7" })
					Assert.Equal(Ui.Cell(sheet, cell), Ui.Cell(loaded, cell));
				Assert.Equal("船舶经营人", Ui.Cell(loaded, "A7"));
			}
		}
	}
}
