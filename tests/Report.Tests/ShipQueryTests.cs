/*
 * Each test logs in under code 02 to the port of a DeadServer or a TdsServer, opens a report by
 * name through Ui, and checks cells, the messages shown and the connections or statements the
 * server saw. The last two tests build AllShips directly and call EntryPoint, with a form timer
 * that closes the report so that the call can return.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Report.Tests
{
	/// <summary>
	/// The reports that query the ship database. No SQL Server can be had here, so the connection
	/// string points at a port on this machine that drops every connection: each report must lay
	/// out its sheet, ask its month, hand its SQL to the database layer (seen as a connection),
	/// tell the user of the failure and stay open; Save must reach the database again. Where the
	/// SQL sent or the rows shown matter, the TDS listener takes the statements and answers them.
	/// </summary>
	public class ShipQueryTests
	{
		[Theory]
		[InlineData("EntChange", "A1", "水运企业货运运力动态表 (  {M}  月份)", "B2", "企业名称")]
		[InlineData("EntShipChange", "A1", "水运企业货运运力动态表 (  {M}  月份)", "B2", "企业名称")]
		[InlineData("LoginOffShips", "A2", "{Y}年{M}月", "B4", "船名")]
		[InlineData("NewLicence", "A2", "{Y}年{M}月", "A3", "填报单位：市港航管理处")]
		[InlineData("ShipChangeMonthly", "F3", "{Y}年{M}月", "B11", "艘")]
		[InlineData("ShipCollectionByAge", "A2", "{Y}年{M}月", "A3", "填报单位：市港航管理处")]
		[InlineData("ShipCollectionByArea", "A2", "{Y}年{M}月", "A3", "填报单位：市港航管理处")]
		[InlineData("ShipCollectionByWeight", "A2", "{Y}年{M}月", "A3", "填报单位：市港航管理处")]
		public void ReportAsksItsMonthAndHandsItsQueryToTheDatabase(string name, string monthCell, string month, string layoutCell, string layout)
		{
			using (DeadServer server = new DeadServer())
			using (Ui ui = new Ui())
			{
				Ui.Login("02", server.Port);
				FrmReport report = ui.Open(name);
				AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet = Ui.Sheet(report);
				// {Y} and {M} become today's year and unpadded month, e.g. 3 for March.
				Assert.Equal(month.Replace("{Y}", DateTime.Today.Year.ToString()).Replace("{M}", DateTime.Today.Month.ToString()), Ui.Cell(sheet, monthCell));
				Assert.Equal(layout, Ui.Cell(sheet, layoutCell));
				// The report must have tried the database, shown the failure, and stayed open.
				Assert.True(server.Connections > 0);
				Assert.NotEmpty(ui.Messages);
				Assert.False(report.IsDisposed);

				if (name != "ShipChangeMonthly")     // it has no save
				{
					// Save must open a new connection, so the count has to rise even though every
					// earlier connection was dropped.
					int before = server.Connections;
					Ui.Click(report, "保存");
					Assert.True(server.Connections > before);
				}
			}
		}

		[Theory]
		[InlineData("EntChange")]
		[InlineData("EntShipChange")]
		public void CapacityQueryCountsTheBeginAndTheAddedShipsOfTheChosenMonth(string name)
		{
			using (TdsServer database = new TdsServer())
			using (Ui ui = new Ui())
			{
				database.Answer = ShipSaveTests.Answer(ShipSaveTests.Enterprises);
				Ui.Login("02", database.Port);
				FrmReport report = ui.Open(name);
				Assert.Equal("甲航运公司", Ui.Cell(Ui.Sheet(report), "B5"));
				string sql;
				lock (database.Requests)
					sql = database.Requests.Single(request => request.Sql.StartsWith("select e.sEnterpriseName")).Sql;
				DateTime today = DateTime.Today;
				// Added ships are those saved from the 1st to the end of the month's last day; in
				// February 2024 that is '2024-2-1' to dateadd(day,1,'2024-2-29').
				string month = "s.dsavedate>='" + today.Year + "-" + today.Month + "-1' and s.dsavedate<dateadd(day,1,'" + today.Year + "-" + today.Month + "-" + DateTime.DaysInMonth(today.Year, today.Month) + "') and s.nmanagelevel=1)";
				// The begin stock is ships in state 3 saved up to the end of last year.
				Assert.Contains("s.nshipstate=3 and s.dsavedate<dateadd(day,1,'" + (today.Year - 1) + "-12-31') and s.nmanagelevel=1) as nbegincount", sql);
				Assert.Contains(month + " as nincreasecount", sql);
				Assert.Contains(month + " as nincreaseweight", sql);
			}
		}

		[Fact]
		public void LoginOffShipsQueriedAgainShowsOnlyTheNewRows()
		{
			using (TdsServer database = new TdsServer())
			using (Ui ui = new Ui())
			{
				int count = 2;
				database.Answer = ShipSaveTests.Answer(() => ShipSaveTests.LoggedOffShips(count));
				Ui.Login("02", database.Port);
				FrmReport report = ui.Open("LoginOffShips");
				AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet = Ui.Sheet(report);
				Assert.Equal("转出", Ui.Cell(sheet, "Q7"));
				// The answer reads count at each query, so the re-query returns one ship.
				count = 1;
				Ui.Click(report, "查询");
				// Row 7, including its Q cell, must be cleared, while the heading in B4 stays.
				Assert.Equal(new[] { "江达1号", "", "", "船名" }, new[] { Ui.Cell(sheet, "B6"), Ui.Cell(sheet, "B7"), Ui.Cell(sheet, "Q7"), Ui.Cell(sheet, "B4") });
				lock (database.Requests)
					Assert.All(database.Requests.Where(request => request.Sql.StartsWith("select count(*)")), request => Assert.StartsWith("select count(*) from tbl_rp_LoginOffShips where scode='02'", request.Sql));
			}
		}

		/// <summary>
		/// A plain MDI container of a class defined only in this test.
		/// </summary>
		private class MainWindow : Form
		{
		}

		[Fact]
		public void ReportOpensAsMdiChildOfAMainWindowOfItsOwnClass()
		{
			using (Ui ui = new Ui())
			using (MainWindow main = new MainWindow())
			using (Timer closer = new Timer())
			{
				main.IsMdiContainer = true;
				main.Show();
				FrmReport report = new AllShips();
				closer.Interval = 500;
				// If the report is shown modally, the timer closes it so that EntryPoint returns.
				closer.Tick += delegate { if (report.Modal) report.Close(); };
				closer.Start();
				report.EntryPoint(true, true, main);
				Assert.Same(main, report.MdiParent);
			}
		}

		[Fact]
		public void ReportShownModallyIsFilledWhileItIsOpen()
		{
			using (Ui ui = new Ui())
			using (Timer look = new Timer())
			{
				FrmReport report = new AllShips();
				string heading = null;
				DateTime end = DateTime.Now.AddSeconds(10);
				look.Interval = 100;
				look.Tick += delegate
				{
					Control bar = Ui.ProgressBar(report);
					// The heading is read once the report is visible and its progress bar hidden,
					// that is, after filling.
					if (report.Visible && bar != null && !bar.Visible)
						heading = Ui.Cell(Ui.Sheet(report), "A1");
					// After 10 seconds the report is closed anyway; heading then stays null and
					// the assertion fails.
					if (heading != null || DateTime.Now > end)
						report.Close();
				};
				look.Start();
				// Returns only after a Tick has closed the report.
				report.EntryPoint(false, true, null);
				Assert.Equal("全社会运输船舶名录", heading);
			}
		}
	}
}
