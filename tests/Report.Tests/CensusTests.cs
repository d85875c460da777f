/*
 * Opens the annual census screens through Program.OpenReport as MDI children of a host form and
 * checks them by reading cells of their AxSpreadsheet. The checks cover loaded templates, export
 * and import round trips, and CreditCollect's transactional save. Each test gets a fresh host, a
 * DeadServer whose Connections count shows whether the screen tried the database, and a temporary
 * folder that Dispose removes. Every dialog is answered by a Ui.Answer task registered before the
 * open or click that shows it, because that call blocks in the modal dialog; for message boxes the
 * task's result is the message text.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AxMicrosoft.Office.Interop.Owc11;
using Xunit;

namespace Report.Tests
{
	/// <summary>
	/// The annual census screens (Report.YearCensorReport), opened as the start opens them. Their
	/// modal dialogs (YearSelector, MessageBox, file dialogs) are answered from another thread.
	/// </summary>
	public class CensusTests : IDisposable
	{
		private readonly Form host = new Form();
		private readonly DeadServer server = new DeadServer();
		private readonly string dir = Path.Combine(Path.GetTempPath(), "census-" + Guid.NewGuid().ToString("N"));

		public CensusTests()
		{
			// Each test starts logged in as "02" against the DeadServer. Tests that need 01, or a
			// database that answers, call Login again before opening a screen.
			Ui.Login("02", server.Port);
			Directory.CreateDirectory(dir);
			host.IsMdiContainer = true;
			host.Show();
		}

		public void Dispose()
		{
			host.Close();
			server.Dispose();
			// Deleted recursively because exports and imports leave files, such as b.xml, beside
			// their inputs.
			Directory.Delete(dir, true);
		}

		[Theory]
		[InlineData("FrmCJ", "长江水系企业主要管理人员名单")]
		[InlineData("FrmKS", "跨省企业管理人员名单")]
		[InlineData("FrmEntTransReport", "营运船舶汇总表")]
		[InlineData("FrmEntTransScaleReport", "运力汇总表")]
		[InlineData("FrmOperationReport", "企业年审表")]
		public void RefreshLoadsTheTemplate(string name, string title)
		{
			Form report = Open(name);
			Assert.True(report.IsMdiChild);
			Assert.Null(Cell(report, "A1"));
			Ui.Click(report, "刷新");
			Assert.Contains(title, (string)Cell(report, "A1"));
			// The header 序号 sits one row lower, in A4, for the FrmEnt screens and
			// FrmOperationReport, and in A3 for FrmCJ and FrmKS.
			Assert.Equal("序号", Cell(report, name.StartsWith("FrmEnt") || name == "FrmOperationReport" ? "A4" : "A3"));
		}

		[Fact]
		public void ExportWritesTheSheet()
		{
			Form report = Open("FrmEntTransReport");
			Ui.Click(report, "刷新");
			string file = Path.Combine(dir, "export.xml");
			// The answer is registered before the click because the export button blocks in the
			// save dialog until another thread fills in the file name.
			Task<string> dialog = Ui.Answer("DialogForm", Ui.FileName(file));
			Ui.Click(report, "导出Excel");
			dialog.Wait();
			// The exported file is read back through XMLURL, the same path the screens load by, so
			// A1 must equal the screen's title and AI6 the template's number 32.
			AxSpreadsheet copy = new AxSpreadsheet();
			copy.XMLURL = file;
			Assert.Equal(Cell(report, "A1"), copy.get_Range("A1", "A1").Value2);
			Assert.Equal(32.0, copy.get_Range("AI6", "AI6").Value2);
		}

		[Fact]
		public void CreditCollectAsksYearAndUnitAndReportsTheDatabase()
		{
			Task<string> selector = Ui.Answer("YearSelector", Ui.Ok);
			Task<string> failure = Ui.Answer("MessageBoxForm", Ui.Close);
			Form report = Open("CreditCollect");
			// Against the DeadServer, choosing a year leads to exactly one connection attempt,
			// whose failure shows as a non-empty message. The template and the Save button still
			// appear.
			Ui.WaitFor(() => failure.IsCompleted);
			Assert.False(string.IsNullOrEmpty(failure.Result));
			Assert.Equal(1, server.Connections);
			WaitLoaded(report);
			Assert.Equal("年度核查情况汇总表", Cell(report, "A1"));
			Assert.True(Ui.Button(report, "保存").Visible);
			Task<string> saved = Ui.Answer("MessageBoxForm", Ui.Close);
			Ui.Click(report, "保存");
			Assert.Equal("保存失败！", saved.Result);
			// Each Answer task handles one dialog, so the report button (上报) needs a fresh task
			// for its own failure message.
			saved = Ui.Answer("MessageBoxForm", Ui.Close);
			Ui.Click(report, "上报");
			Assert.Equal("上报失败！", saved.Result);
		}

		[Fact]
		public void CreditCollectSavesAnEmptyCellAsZero()
		{
			// The listener is built on the first table of the screen's CreditCollect dataset, and
			// the Ui instance collects every message shown while it lives.
			using (TdsServer database = new TdsServer(new YearCensorReport.DataSetCreditCollect().Tables[0]))
			using (Ui messages = new Ui())
			{
				Ui.Login("02", database.Port);
				Task<string> selector = Ui.Answer("YearSelector", Ui.Ok);
				Form report = Open("CreditCollect");
				Ui.WaitFor(() => selector.IsCompleted);
				WaitLoaded(report);
				// Only D6 is filled. The checks below expect D5, left empty, to go out as "0"
				// under nIndex 5 and D6 as "7" under nIndex 6, so in this sheet row n maps to
				// nIndex n and column D to nItem1.
				report.Controls.OfType<AxSpreadsheet>().Single().get_Range("D6", "D6").Value2 = "7";
				Ui.Click(report, "保存");
				Assert.Equal(new[] { "保存成功！" }, messages.Messages);
				Assert.Equal(20, database.Inserted.Count);
				Assert.Equal("0", database.Inserted.Single(row => row["nIndex"] == "5")["nItem1"]);
				Assert.Equal("7", database.Inserted.Single(row => row["nIndex"] == "6")["nItem1"]);
				Assert.Equal("COMMIT", database.Requests.Last().Sql);
			}
		}

		[Theory]
		[InlineData("七", false)]
		[InlineData("7", true)]
		public void CreditCollectSaveThatFailsKeepsTheStoredFigures(string text, bool insertFails)
		{
			using (TdsServer database = new TdsServer(new YearCensorReport.DataSetCreditCollect().Tables[0]))
			using (Ui messages = new Ui())
			{
				// insertFails chooses where the save breaks. With "7" the listener throws on the
				// INSERT. With "七" the listener accepts everything, so the failure must come from
				// the screen rejecting the text.
				database.Answer = request =>
				{
					if (insertFails && request.Sql.StartsWith("INSERT"))
						throw new InvalidOperationException("disk full");
					return null;
				};
				Ui.Login("02", database.Port);
				Task<string> selector = Ui.Answer("YearSelector", Ui.Ok);
				Form report = Open("CreditCollect");
				Ui.WaitFor(() => selector.IsCompleted);
				WaitLoaded(report);
				report.Controls.OfType<AxSpreadsheet>().Single().get_Range("D6", "D6").Value2 = text;
				Ui.Click(report, "保存");
				Assert.Equal("保存失败！", messages.Messages.Last());
				// The delete went out in a transaction that was rolled back, so the stored rows stay.
				string[] sent = database.Requests.Select(request => request.Sql).ToArray();
				// The first request comes before the save's transaction, so BEGIN is the second
				// request and the delete the third.
				Assert.Equal("BEGIN", sent[1]);
				Assert.StartsWith("delete from tbl_CreditCollect", sent[2]);
				Assert.Equal("ROLLBACK", sent.Last());
				Assert.DoesNotContain("COMMIT", sent);
			}
		}

		[Fact]
		public void CreditCollectWithoutAChoiceQueriesNothing()
		{
			// Closing the selector without a choice must still show the template, hide Save and
			// never connect.
			Task<string> selector = Ui.Answer("YearSelector", Ui.Close);
			Form report = Open("CreditCollect");
			Ui.WaitFor(() => selector.IsCompleted);
			WaitLoaded(report);
			Assert.Equal("年度核查情况汇总表", Cell(report, "A1"));
			Assert.False(Ui.Button(report, "保存").Visible);
			Assert.Equal(0, server.Connections);
		}

		[Fact]
		public void Deployment01LoadsTheYearSheetAndImports()
		{
			// Under 01 the year 2026 has its own sheet, whose title carries the year; for 1999 the
			// next test expects the template title instead.
			Form report = Open01(2026);
			Assert.Equal("( 2026 )年年度核查情况汇总表", Cell(report, "A1"));
			string xml = Path.Combine(dir, "a.xml"), xls = Path.Combine(dir, "b.xls");
			// The XML puts 42 in row 5, column 4, which is D5. WriteXls below puts it at
			// zero-based row 4, column 3, which is the same cell.
			File.WriteAllText(xml, "<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"><Worksheet ss:Name=\"S\"><Table>"
				+ "<Row ss:Index=\"5\"><Cell ss:Index=\"4\"><Data ss:Type=\"Number\">42</Data></Cell></Row></Table></Worksheet></Workbook>");
			WriteXls(xls, 4, 3, 42.0);
			Import(report, xml);
			// Each import connects exactly once, so the count rises by one per file.
			Assert.Equal(1, server.Connections);
			Import(report, xls);
			Assert.Equal(2, server.Connections);
			// The .xls was saved as XML Spreadsheet beside it and imported as the .xml is.
			AxSpreadsheet converted = new AxSpreadsheet();
			converted.XMLURL = Path.Combine(dir, "b.xml");
			Assert.Equal(42.0, converted.get_Range("D5", "D5").Value2);
		}

		[Fact]
		public void Deployment01WithoutAYearSheetKeepsTheTemplate()
		{
			Form report = Open01(1999);
			Assert.Equal("年度核查情况汇总表", Cell(report, "A1"));
		}

		[Fact]
		public void ImportOfABrokenFileIsReported()
		{
			Form report = Open01(2026);
			string xml = Path.Combine(dir, "broken.xml");
			File.WriteAllText(xml, "not a sheet");
			Task<string> failure = Ui.Answer("MessageBoxForm", Ui.Close);
			Import(report, xml);
			Assert.StartsWith(xml + "导入失败！", failure.Result);
		}

		[Fact]
		public void RefreshFindsTheTemplateFromAnyWorkingFolder()
		{
			FrmCreditReport report = (FrmCreditReport)Open("FrmCreditReport");
			// The path is relative and the working folder is moved to the empty temporary folder,
			// so refresh finds the template only if it does not resolve the path against the
			// working folder. The folder is restored in finally so later tests keep theirs.
			report.ReportFile = "Reports\\跨省人员\\跨省企业管理人员名单.xml";
			string current = Directory.GetCurrentDirectory();
			Directory.SetCurrentDirectory(dir);
			try
			{
				Ui.Click(report, "刷新");
			}
			finally
			{
				Directory.SetCurrentDirectory(current);
			}
			Assert.Contains("跨省企业管理人员名单", (string)Cell(report, "A1"));
		}

		[Fact]
		public void ScreenOpensAsChildOfAMainWindowOfItsOwnClass()
		{
			using (MainWindow main = new MainWindow())
			{
				main.IsMdiContainer = true;
				main.Show();
				// The screen is closed only if it came up modal. That way a modal opening ends the
				// wait and fails the IsMdiChild check instead of blocking the test.
				Task<string> modal = Ui.Answer("FrmKS", dialog => { if (dialog.Modal) dialog.Close(); });
				Form report = (Form)Program.OpenReport("FrmKS", main);
				Ui.WaitFor(() => modal.IsCompleted);
				Assert.True(report.IsMdiChild);
			}
		}

		/// <summary>
		/// A Form subclass, so the test covers a main window whose type is not Form itself.
		/// </summary>
		private class MainWindow : Form
		{
		}

		private Form Open(string name)
		{
			Form report = (Form)Program.OpenReport(name, host);
			// Waits until the screen is visible, so no cell read or click runs before it has
			// shown.
			Ui.WaitFor(() => report.Visible);
			return report;
		}

		private Form Open01(int year)
		{
			Ui.Login("01", server.Port);
			Task<string> selector = Ui.Answer("YearSelector", Year(year));
			Form report = Open("CreditCollect");
			Ui.WaitFor(() => selector.IsCompleted);
			WaitLoaded(report);
			return report;
		}

		private void Import(Form report, string file)
		{
			Task<string> selector = Ui.Answer("YearSelector", Year(2026));
			Task<string> dialog = Ui.Answer("DialogForm", Ui.FileName(file));
			Ui.Click(report, "导入");
			// Import asks first for the year and then for the file, each in a modal dialog; both
			// answers must finish before the test goes on.
			Task.WaitAll(selector, dialog);
		}

		private static object Cell(Form report, string a1)
		{
			return report.Controls.OfType<AxSpreadsheet>().Single().get_Range(a1, a1).Value2;
		}

		private static void WaitLoaded(Form report)
		{
			// A screen counts as loaded once any of its progress bars is hidden.
			Ui.WaitFor(() => report.Controls.OfType<SKControls.SKProgressBar>().Any(p => !p.Visible));
		}

		private static Action<Form> Year(int year)
		{
			// Sets the selector's only NumericUpDown to the year and then confirms. Single throws
			// if the dialog has no NumericUpDown or more than one.
			return dialog => { dialog.Controls.OfType<NumericUpDown>().Single().Value = year; Ui.Ok(dialog); };
		}

		/// <summary>
		/// An Excel 2.1 worksheet (.xls, BIFF2 records) holding one number at a 0-based row and column.
		/// </summary>
		private static void WriteXls(string file, int row, int col, double value)
		{
			using (BinaryWriter w = new BinaryWriter(File.Create(file)))
			{
				w.Write(new byte[] { 0x09, 0, 4, 0, 2, 0, 0x10, 0 });
				w.Write(new byte[] { 3, 0, 15, 0 });
				// Row and column are written as 16-bit little-endian values, so only 0 to 65535
				// fit; the value follows as an 8-byte IEEE double after three zero bytes.
				w.Write((ushort)row);
				w.Write((ushort)col);
				w.Write(new byte[3]);
				w.Write(value);
				w.Write(new byte[] { 0x0A, 0, 0, 0 });
			}
		}
	}
}
