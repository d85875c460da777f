/*
 * Drives the report screens end to end, then the report builder on its own. ReportJobTests runs
 * each case through Ui on an STA thread, where a timer answers OK to every modal window and
 * records its type name. Dialogs takes those names off the list so that Ui's final check passes.
 * Helpers reach private fields and the toolbar handler by reflection, read the page files back as
 * text, and ask CUPS through lpstat for job numbers. ReportBuilderTests write definitions and rows
 * as XML strings, run ReportBuilder2.InitReport, and take the page files apart with regular
 * expressions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Mono.Data.Sqlite;
using wellavio.Report;
using wellavio.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Wellavio.Tests
{
	/// <summary>The jobs as the program joins them: the start's command, OK on the parameter screen, the report window's toolbar.</summary>
	public class ReportJobTests
	{
		/// <summary>
		/// Base directory the tests share: Reports holds the definitions, Output holds exports and
		/// print files, and sales.db is created here.
		/// </summary>
		static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// Each Ui thread gets its own list, so Dialogs only works when called from inside a Ui
		/// action; on any other thread the field is null.
		/// </summary>
		[ThreadStatic] static List<string> dialogs;

		/// <summary>
		/// Runs on an STA thread, as the program's UI, answering OK to each modal window that comes up;
		/// fails if any came up that the test did not take with Dialogs. Closes what it opened.
		/// </summary>
		internal static void Ui(Action a)
		{
			// Carries a failure out of the STA thread so it can be rethrown on the test's thread.
			Exception err = null;
			var t = new Thread(() =>
			{
				dialogs = new List<string>();
				var done = new List<Form>();
				// A Windows Forms timer ticks only while this thread pumps messages, as it does
				// inside a modal window's loop, so it can close dialogs opened with ShowDialog.
				var timer = new System.Windows.Forms.Timer { Interval = 300 };
				timer.Tick += (s, e) =>
				{
					// done keeps a form that is still open on the next tick from being recorded
					// twice; ToList takes a snapshot before any form closes.
					foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !done.Contains(f)).ToList())
					{
						done.Add(f);
						dialogs.Add(f.GetType().Name);
						// Setting DialogResult ends the modal loop, so the dialog's ShowDialog
						// returns OK.
						f.DialogResult = DialogResult.OK;
					}
				};
				timer.Start();
				// Any dialog not taken by Dialogs is still in the list here, and the test fails.
				try { a(); Assert.Empty(dialogs); }
				catch (Exception e) { err = e; }
				finally { timer.Stop(); foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose(); }
			});
			// Windows Forms controls and dialogs need a single-threaded apartment.
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			t.Join();
			// Rethrowing through ExceptionDispatchInfo keeps the original stack trace.
			if (err != null) ExceptionDispatchInfo.Capture(err).Throw();
		}

		/// <summary>Runs act; returns the kinds of the modal windows that came up meanwhile.</summary>
		static List<string> Dialogs(Action act)
		{
			// The copy is returned and the list cleared, so Ui's closing check only sees dialogs
			// that came up outside any Dialogs call.
			act();
			var seen = dialogs.ToList();
			dialogs.Clear();
			return seen;
		}

		static FrmReportParam Param(string report)
		{
			// The REPORT parameter names the definition; Show without a modal loop lets the test
			// read and fill the controls at once.
			var f = new FrmReportParam();
			((wellavio.IForm)f).Run(null, new[] { new wellavio.List("REPORT", report) });
			f.Show();
			return f;
		}

		/// <summary>
		/// Sorting by Top lines the boxes up with the labels, taken in the same order.
		/// </summary>
		static TextBox[] Boxes(Form f) => f.Controls.OfType<TextBox>().OrderBy(t => t.Top).ToArray();

		/// <summary>
		/// Finds the OK button by its caption; Single throws if no button or more than one has it.
		/// </summary>
		static void PressOk(FrmReportParam f) => f.Controls.OfType<Button>().Single(b => b.Text == "确定").PerformClick();

		static FrmReport Ok(FrmReportParam f)
		{
			PressOk(f);
			// Takes the last report window in Application.OpenForms, so a second OK on the same
			// screen is read from the window it just opened.
			return Application.OpenForms.OfType<FrmReport>().Last();
		}

		/// <summary>
		/// GetField returns null for a wrong name, which makes this throw NullReferenceException.
		/// </summary>
		static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

		/// <summary>
		/// Page files are read with Encoding.Default, the same encoding the builder tests use to
		/// read them.
		/// </summary>
		static string[] Pages(FrmReport r) =>
			Field<ArrayList>(r, "Pages").Cast<ReportPrintPage>().Select(p => File.ReadAllText(p.PageFile, Encoding.Default)).ToArray();

		static void Click(FrmReport r, string button)
		{
			// Calls the private handler with the args a real click on the button with this caption
			// would bring.
			var bar = Field<ToolBar>(r, "toolBar1");
			typeof(FrmReport).GetMethod("toolBar1_ButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(r, new object[] { bar, new ToolBarButtonClickEventArgs(bar.Buttons.Cast<ToolBarButton>().Single(b => b.Text == button)) });
		}

		/// <summary>The last print job's number in CUPS.</summary>
		static int LastPrintJob() =>
			Regex.Matches(System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("lpstat", "-W all -o") { RedirectStandardOutput = true, UseShellExecute = false })
				.StandardOutput.ReadToEnd(), @"-(\d+)\s").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(0).Max();

		[Fact]
		public void ParameterScreen_ShowsDefinitionInputsWithDefaults() => Ui(() =>
		{
			var f = Param("Sales");
			// Labels and boxes are both sorted by Top, so each default belongs to the label at the
			// same position.
			Assert.Equal(new[] { "年度", "部门" }, f.Controls.OfType<Label>().OrderBy(l => l.Top).Select(l => l.Text));
			Assert.Equal(new[] { "2004", "销售部" }, Boxes(f).Select(t => t.Text));
		});

		[Fact]
		public void Ok_BuildsAndShowsReport_FromInlineData() => Ui(() =>
		{
			var f = Param("Sales");
			var r = Ok(f);
			Assert.True(r.Visible);
			Assert.Equal("报表：销售报表    请用A5类型纸张打印", r.Text);
			string[] pages = Pages(r);
			// The Sales definition spreads its rows over two pages.
			Assert.Equal(2, pages.Length);
			Assert.Contains("<b>2004年销售报表</b> 第1页 共2页", pages[0]);
			Assert.Contains("部门：销售部 单号：S2004<img src=", pages[0]);
			Assert.Contains("合计数量：121", pages[1]);
			// A typed value with a quote and an ampersand goes into the inline data as it reads.
			Boxes(f)[1].Text = "O'Brien & Sons";
			// A second OK on the same screen builds a new report; the ampersand is escaped in the
			// page's HTML, so the page shows it as typed.
			Assert.Contains("部门：O'Brien &amp; Sons 单号：S2004<img src=", Pages(Ok(f))[0]);
		});

		[Fact]
		public void Ok_WithEngine_ReadsTheSqliteDatabase() => Ui(() =>
		{
			string db = Path.Combine(Dir, "sales.db");
			// Deleting first means each run starts from just the three rows inserted here.
			File.Delete(db);
			using (var cn = new SqliteConnection("Data Source=" + db))
			{
				cn.Open();
				var c = cn.CreateCommand();
				c.CommandText = "create table SALES (YEAR integer, AREA text, ITEM text, QTY integer, PRICE real);" +
					"insert into SALES values (2004,'东','X1',7,1.5),(2005,'东','X2',9,2),(2005,'西','X3',4,3)";
				c.ExecuteNonQuery();
			}
			var f = Param("SalesDb");
			Boxes(f)[0].Text = "2005";
			Boxes(f)[1].Text = "US$ & O'Brien";   // a $ in a value is no constant
			string page = Pages(Ok(f)).Single();
			Assert.Contains("<b>2005年销售报表</b>", page);
			Assert.Contains("部门：US$ &amp; O'Brien 单号：S2005", page);
			Assert.Contains("value=\"X2\"", page);
			Assert.Contains("value=\"X3\"", page);
			Assert.DoesNotContain("X1", page);
			Assert.Contains("合计数量：13", page);
		});

		[Fact]
		public void Ok_WithBrokenDefinition_ShowsErrorAndNoReport() => Ui(() =>
		{
			// A definition holding only Base, written where Param looks for it.
			File.WriteAllText(Path.Combine(Dir, "Reports", "Broken.xml"), "<Report><Base Page=\"A5\"/></Report>");
			var f = Param("Broken");
			// The build error comes up as a MessageBoxForm and no report window opens.
			Assert.Equal(new[] { "MessageBoxForm" }, Dialogs(() => PressOk(f)));
			Assert.Empty(Application.OpenForms.OfType<FrmReport>());
		});

		[Fact]
		public void Toolbar_NavigatesPages() => Ui(() =>
		{
			var r = Ok(Param("Sales"));
			var steps = new[] { "下一页", "下一页", "第一页", "最后一页", "上一页", "上一页" };
			// Pages are 0 and 1: next goes to 1, next stays at 1, first goes to 0, last goes to 1,
			// previous goes to 0, previous stays at 0.
			Assert.Equal(new[] { 1, 1, 0, 1, 0, 0 }, steps.Select(s => { Click(r, s); return Field<int>(r, "CurrentPage"); }));
		});

		[Fact]
		public void Toolbar_PrintsCurrentAndAllPages() => Ui(() =>
		{
			var r = Ok(Param("Sales"));
			// Job numbers are compared before and after, so jobs already in the queue don't count.
			int last = LastPrintJob();
			Assert.Empty(Dialogs(() => { Click(r, "打印当前页"); Click(r, "打印全部"); }));
			Assert.True(LastPrintJob() - last >= 3);   // the current page, then both pages
			// The current (last) page printed to a file: its table cell D01 is text in the PostScript (kerning between glyphs taken out).
			var ps = Field<System.Drawing.Printing.PrintDocument>(Field<Control>(r, "ieReport"), "doc").PrinterSettings;
			// From here on, the print goes to the file rather than to the printer.
			ps.PrintToFile = true;
			ps.PrintFileName = Path.Combine(Dir, "Output", "page.ps");
			Click(r, "打印当前页");
			Assert.Contains("(D01)", Regex.Replace(File.ReadAllText(ps.PrintFileName), @"\)-?\d+\(", ""));
		});

		[Fact]
		public void Toolbar_OpensPageSetup() => Ui(() =>
		{
			var r = Ok(Param("Sales"));
			// Page setup must open exactly one window, and that window must not be an error
			// message.
			var seen = Dialogs(() => Click(r, "页面设置"));
			Assert.Single(seen);
			Assert.NotEqual("MessageBoxForm", seen[0]);
		});

		[Fact]
		public void Toolbar_ExportsDataTablesToExcel() => Ui(() =>
		{
			string file = Path.Combine(Dir, "Output", "销售报表.xml");
			File.Delete(file);
			// The export is written to Output under the report's name.
			Click(Ok(Param("Sales")), "导出Excel");
			var doc = new XmlDocument();
			doc.Load(file);
			var ns = new XmlNamespaceManager(doc.NameTable);
			ns.AddNamespace("s", "urn:schemas-microsoft-com:office:spreadsheet");
			var rows = doc.SelectNodes("//s:Row", ns).Cast<XmlNode>().Select(n => n.SelectNodes("s:Cell", ns).Cast<XmlNode>().Select(c => c.InnerText).ToArray()).ToList();
			// The head row comes first and the subtotal row last; its 38 is the quantity subtotal
			// and the price stays empty.
			Assert.Equal(21, rows.Count);
			Assert.Equal(new[] { "序号", "地区", "品种", "数量", "单价" }, rows[0]);
			Assert.Equal(new[] { "14", "华南", "D01", "14", "1.50" }, rows[19]);
			Assert.Equal(new[] { "小计", "", "", "38", "" }, rows[20]);
		});
	}

	/// <summary>The builder's rules, on definitions and rows made here.</summary>
	public class ReportBuilderTests
	{
		/// <summary>
		/// Five columns, L G P S Q, each four wide; their head texts make up the head row that
		/// Cells skips.
		/// </summary>
		const string Cols = "<DataHead><Column Width=\"4\">L</Column><Column Width=\"4\">G</Column><Column Width=\"4\">P</Column><Column Width=\"4\">S</Column><Column Width=\"4\">Q</Column></DataHead>";

		static XmlDocument Doc(string body)
		{
			var d = new XmlDocument();
			d.LoadXml("<Report>" + body + "</Report>");
			return d;
		}

		/// <summary>
		/// Each "g:q" becomes one Table row: "a:1" gives
		/// &lt;Table&gt;&lt;G&gt;a&lt;/G&gt;&lt;Q&gt;1&lt;/Q&gt;&lt;/Table&gt;; anything after a
		/// second colon is dropped.
		/// </summary>
		static string Rows(params string[] gq) =>
			"<NewDataSet>" + string.Concat(gq.Select(x => "<Table><G>" + x.Split(':')[0] + "</G><Q>" + x.Split(':')[1] + "</Q></Table>")) + "</NewDataSet>";

		static string[] Build(string body, string rows, ReportBuilder2 b = null)
		{
			b = b ?? new ReportBuilder2();
			// A null rows argument builds with no data source; the third source is one row with T
			// = x, which Field T reads in page sections.
			b.InitReport(Doc(body), rows == null ? null : new xmlrst(rows, "Table"), new xmlrst("<Table><T>x</T></Table>", "Table"));
			return Enumerable.Range(0, b.getPageCount()).Select(i => File.ReadAllText(b.getPageFile(i), Encoding.Default)).ToArray();
		}

		/// <summary>The data table's rows below its head, as the value of each cell.</summary>
		static string[][] Cells(string page) =>
			Regex.Matches(Regex.Match(page, "Zalbeto_Report_Data_Market\">(.*?)</table>").Groups[1].Value, "<tr>(.*?)</tr>").Cast<Match>().Skip(1)
				.Select(r => Regex.Matches(r.Groups[1].Value, "<td[^>]*>(.*?)</td>").Cast<Match>().Select(c => WebUtility.HtmlDecode(Regex.Match(c.Value, "value=\"([^\"]*)\"").Groups[1].Value)).ToArray()).ToArray();

		/// <summary>
		/// Rows are joined by "|" and cells by ",".
		/// </summary>
		static string Join(string[][] rows) => string.Join("|", rows.Select(r => string.Join(",", r)));

		[Fact]
		public void Groups_OpenAndCloseOnChange_WithGroupReportAndPageSums()
		{
			string[] pages = Build("<Base Name=\"T\" Page=\"A5\"/>" + Cols +
				"<Group><By>G</By><Head><Input>h</Input><Field>G</Field></Head><Foot><Input>f</Input><Input/><Input/><Input/><Sum>Q</Sum></Foot></Group>" +
				"<Data><Input>d</Input><Field>G</Field><Input/><Input/><Field>Q</Field></Data>" +
				"<TitleFoot High=\"20\">T<Sum>Q</Sum></TitleFoot><PageFoot High=\"20\">F<Sum>Q</Sum></PageFoot>", Rows("a:1", "a:2", "b:4"));
			// Group a opens with h,a, has rows 1 and 2, and its foot sums 3; group b opens, has
			// row 4, and its foot sums 4.
			Assert.Equal("h,a,,,|d,a,,,1|d,a,,,2|f,,,,3|h,b,,,|d,b,,,4|f,,,,4", Join(Cells(pages.Single())));
			Assert.Contains(">T7</td>", pages[0]);
			// The title foot and the page foot both add up all rows on the single page: 1 + 2 + 4
			// = 7.
			Assert.Contains(">F7</td>", pages[0]);
		}

		[Fact]
		public void DataValues_WithQuotesAmpersandsAndAngleBrackets_ShowAsTheyRead()
		{
			// Values come entity-escaped in the XML; Cells decodes the page's value attributes, so
			// they must read back as the characters themselves.
			string page = Build("<Base Name=\"T\" Page=\"A5\"/>" + Cols + "<Data><Field>G</Field><Field>Q</Field></Data>", Rows("&quot;Best&quot; &amp; &lt;Co&gt;:1")).Single();
			Assert.Equal("\"Best\" & <Co>,1,,,", Join(Cells(page)));
		}

		[Fact]
		public void PageBreaks_NewPageWithHeadsAndNumbers_CountersAndPageSumsRestart()
		{
			string[] pages = Build("<Base Name=\"T\" Page=\"A5\" LineHigh=\"100\"/><PageHead High=\"20\">P<Page/>/<PageCount/></PageHead>" + Cols +
				"<Group><By>G</By><Head><DataConst>GroupLine</DataConst><DataConst>WithGroupLine</DataConst></Head></Group>" +
				"<Data><DataConst>Line</DataConst><Field>G</Field><DataConst>PageLine</DataConst><DataConst>GroupSubLine</DataConst><Field>Q</Field></Data>" +
				"<PageFoot High=\"20\">F<Sum>Q</Sum></PageFoot>", Rows("a:1", "a:2", "a:3", "a:4", "b:5"));
			// With a line height of 100, page 1 takes the group head and three data rows; the
			// fourth row moves to page 2.
			Assert.Equal(2, pages.Length);
			Assert.Contains(">P1/2</td>", pages[0]);
			Assert.Contains(">P2/2</td>", pages[1]);
			Assert.All(pages, p => Assert.Contains("value=\"L\"", p));
			Assert.Equal("1,1,,,|1,a,1,1,1|2,a,2,2,2|3,a,3,3,3", Join(Cells(pages[0])));
			Assert.Equal("4,a,1,4,4|2,6,,,|5,b,2,1,5", Join(Cells(pages[1])));
			Assert.Contains(">F6</td>", pages[0]);
			// Page sums restart on each page: 1 + 2 + 3 = 6, then 4 + 5 = 9.
			Assert.Contains(">F9</td>", pages[1]);
		}

		[Fact]
		public void NoDataSource_GivesOnePageOfSections()
		{
			// With no data source, Field T still reads x from the third source.
			string page = Build("<Base Name=\"T\" Page=\"A5\"/><PageHead High=\"20\">H<Field>T</Field></PageHead>" + Cols + "<TitleFoot High=\"20\">E</TitleFoot>", null).Single();
			Assert.Contains(">Hx</td>", page);
			Assert.Contains(">E</td>", page);
			Assert.Matches("(?s)Zalbeto_Report_Data_Market\">.*</table></td></tr>.*>E</td>", page);   // the data table is closed before the end
		}

		[Fact]
		public void BarcodeAndChart_AreDrawnIntoTheirImages()
		{
			var b = new ReportBuilder2();
			// The chart handler supplies its own rows, x:2 and y:5, drawn as columns of Q grouped
			// by G.
			b.onPrintChart += (s, e) =>
			{
				e.Data = Rows("x:2", "y:5");
				e.ValueField = "Q";
				e.GroupYField = "G";
				e.ChartType = ZalbetoChartType.Column;
			};
			string page = Build("<Base Name=\"T\" Page=\"A5\"/><TitleHead High=\"100\"><Bar Height=\"20\" Width=\"200\">AB12</Bar><Chart Height=\"80\" Width=\"120\" Name=\"c\"/></TitleHead>" + Cols, Rows("a:1"), b).Single();
			// The images come in the order of their elements: the bar code first, then the chart.
			string[] src = Regex.Matches(page, "src=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
			using (var bar = new Bitmap(src[0]))
			{
				// Counts the places where row 10 turns from light to dark, which is one for each
				// bar.
				int bars = Enumerable.Range(1, bar.Width - 1).Count(x => bar.GetPixel(x, 10).R < 128 && bar.GetPixel(x - 1, 10).R >= 128);
				Assert.Equal(6 * 5, bars);   // *AB12*: five bars a character
			}
			// The chart must contain at least one pixel whose blue is more than 60 above its red.
			using (var chart = new Bitmap(src[1]))
				Assert.Contains(Enumerable.Range(0, chart.Width * chart.Height).Select(i => chart.GetPixel(i % chart.Width, i / chart.Width)), c => c.B - c.R > 60);
		}
	}
}
