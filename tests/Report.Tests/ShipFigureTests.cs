/*
 * Each test starts a TdsServer, logs in under code 02 to its port, sets Answer to pick rows by the
 * text of each statement, then opens a report through Ui and reads sheet cells, messages and the
 * statements the server recorded. Answer is set before the report opens, since opening already
 * runs the queries. Plain routes statements to canned tables by SQL fragments, and Table builds
 * those tables typed from a short column spec. Sql copies the recorded statements, so a count
 * taken before a click marks where that click's statements begin.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using AxMicrosoft.Office.Interop.Owc11;
using Xunit;

namespace Report.Tests
{
	/// <summary>
	/// The figures and saves of the monthly ship reports, against a listener that answers their
	/// statements with given rows: what the sheet shows for those rows, the SQL the reports send,
	/// and that a save replaces the month's rows in one transaction.
	/// </summary>
	public class ShipFigureTests
	{
		/// <summary>
		/// Read once, so every expected date is built from the same day the reports use for their
		/// month.
		/// </summary>
		private static readonly DateTime Today = DateTime.Today;

		/// <summary>A table of the given columns ("name:i" int, "name:d" double, else text) and rows.</summary>
		private static DataTable Table(string columns, params object[][] rows)
		{
			DataTable table = new DataTable();
			foreach (string column in columns.Split(','))
			{
				string[] part = column.Split(':');
				// Any suffix other than "i" gives double, so "avgage:d" is double and "n:i" is
				// int.
				table.Columns.Add(part[0], part.Length == 1 ? typeof(string) : part[1] == "i" ? typeof(int) : typeof(double));
			}
			// Values fill the columns in order, so each row must follow the spec's column order
			// and types.
			foreach (object[] row in rows)
				table.Rows.Add(row);
			return table;
		}

		private static double Number(AxSpreadsheet sheet, string cell)
		{
			return Convert.ToDouble(sheet.get_Range(cell, cell).Value2);
		}

		/// <summary>
		/// Taken under the lock on Requests because the listener adds to that list from its
		/// connection tasks; the result is a snapshot and does not grow afterwards.
		/// </summary>
		internal static List<string> Sql(TdsServer server)
		{
			lock (server.Requests)
				return server.Requests.Select(r => r.Sql).ToList();
		}

		/// <summary>No saved copy of the month, and a few plain rows for each report's query.</summary>
		private static DataTable Plain(TdsServer.Request request)
		{
			// The first fragment that matches decides the table, so the order of checks matters;
			// count(*) answering 0 means no saved month, so the reports run their live queries.
			string sql = request.Sql;
			if (sql.StartsWith("select count(*)"))
				return Table("n:i", new object[] { 0 });
			if (sql.StartsWith("select e.sEnterpriseName"))
				return ShipSaveTests.Enterprises();
			if (sql.Contains("as sowneraddress"))
				return ShipSaveTests.LoggedOffShips(2);
			if (sql.Contains("as sentlicence"))
				return Table("a,b,c,d,e,f,g,h,i,j", new object[] { "L1", "地址", "S1", "船1", "所有人", "经营人", "货船", "100", "50", "" },
					new object[] { "L2", "地址", "S2", "船2", "所有人", "经营人", "货船", "200", "80", "" });
			// The area follows the query's '内河' literal, so the inland and coastal queries each
			// get a row of their own area.
			if (sql.Contains("avg(t.age)"))
				return Table("sarea,stype,avgage:d,shipcount:i,weight:d,mancount:d,teu:d,power:d", new object[] { sql.Contains("'内河' as sArea") ? "内河" : "沿海", "5年以下", 2.0, 2, 100.0, 10.0, 0.0, 200.0 });
			if (sql.Contains("s.nparameter9"))
				return Table("sarea,stype,shipcount:i,weight:d,mancount:d,teu:d,power:d", new object[] { sql.Contains("'内河' as sArea") ? "内河" : "沿海", "100吨以下", 2, 100.0, 10.0, 0.0, 200.0 });
			if (sql.Contains("e.sname"))
				return Table("sname,shipcount:i,weight:d,mancount:d,teu:d,power:d", new object[] { "甲区", 2, 100.0, 10.0, 0.0, 200.0 }, new object[] { "乙区", 1, 50.0, 0.0, 0.0, 100.0 });
			// Any other statement, such as a delete or insert, gets no rows.
			return null;
		}

		[Fact]
		public void NewLicenceClearsTheRowsOfAnEarlierQueryAndTakesTheWholeLastDay()
		{
			// Counts licence queries across the listener's tasks; from the second query on, the
			// second row is dropped, so a re-query returns one row where the first returned two.
			int queries = 0;
			using (TdsServer server = new TdsServer())
			using (Ui ui = new Ui())
			{
				Ui.Login("02", server.Port);
				server.Answer = request =>
				{
					DataTable rows = Plain(request);
					if (rows != null && request.Sql.Contains("as sentlicence") && Interlocked.Increment(ref queries) > 1)
						rows.Rows.RemoveAt(1);
					return rows;
				};
				FrmReport report = ui.Open("NewLicence");
				AxSpreadsheet sheet = Ui.Sheet(report);
				// The query run on opening fills two rows, the second on row 6.
				Assert.Equal("船2", Ui.Cell(sheet, "E6"));

				Ui.Click(report, "查询");
				Assert.Equal("船1", Ui.Cell(sheet, "E5"));
				// Row 6 must be blank after the one-row re-query, so the earlier rows are cleared
				// and not only overwritten.
				Assert.Equal("", Ui.Cell(sheet, "A6"));
				Assert.Equal("", Ui.Cell(sheet, "E6"));
				// The save date holds a time of day, so the month ends before the next day begins.
				DateTime last = new DateTime(Today.Year, Today.Month, 1).AddMonths(1).AddDays(-1);
				// The last licence statement is the re-query; for a month ending on the 30th, the
				// bound is before the next day, the 1st of the following month.
				Assert.Contains("s.dsavedate<dateadd(day,1,'" + last.ToShortDateString() + "')", Sql(server).Last(s => s.Contains("as sentlicence")));
			}
		}

		[Fact]
		public void ShipChangeMonthlyCountsEachClassOnceAndKeepsShipsDeregisteredInTheMonthInItsStock()
		{
			// A cargo class under 货轮's code 0102 with 5 ships, and the bulk cement class 010204, which
			// has a row of its own, with 2. A query gets the classes its code patterns take.
			string[][] classes = { new[] { "普通货船", "010201", "5" }, new[] { "散装水泥船", "010204", "2" } };
			// Beyond the counts, each of Weight, Man and KW adds an Ent and a Person pair per
			// period, e.g. lastEntWeight:d and lastPersonWeight:d.
			string columns = "sshipclass,lastEntCount:i,lastPersonCount:i,increaseEntCount:i,increasePersonCount:i,reduceEntCount:i,reducePersonCount:i";
			foreach (string measure in new[] { "Weight", "Man", "KW" })
				foreach (string period in new[] { "last", "increase", "reduce" })
					columns += "," + period + "Ent" + measure + ":d," + period + "Person" + measure + ":d";
			using (TdsServer server = new TdsServer())
			using (Ui ui = new Ui())
			{
				Ui.Login("02", server.Port);
				server.Answer = request =>
				{
					DataTable rows = Table(columns);
					// The classes are filtered as the report's SQL would filter them: a class
					// answers when its code starts with the like prefix and with none of the
					// not-like prefixes; with no like pattern the code is empty, and every class
					// starts with it.
					string code = Regex.Match(request.Sql, @"b\.scode like '(\d+)%'").Groups[1].Value;
					string[] left = Regex.Matches(request.Sql, @"b\.scode not like '(\d+)%'").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
					foreach (string[] shipClass in classes)
						if (shipClass[1].StartsWith(code) && !left.Any(shipClass[1].StartsWith))
						{
							// Every int column starts at 0 and every double at 0.0; only the name
							// and the begin count are set.
							object[] row = rows.Columns.Cast<DataColumn>().Select(c => c.DataType == typeof(int) ? (object)0 : 0.0).ToArray();
							row[0] = shipClass[0];
							row[1] = int.Parse(shipClass[2]);
							rows.Rows.Add(row);
						}
					return rows;
				};
				AxSpreadsheet sheet = Ui.Sheet(ui.Open("ShipChangeMonthly"));
				Assert.Equal(5, Number(sheet, "C17"));      // 货轮
				Assert.Equal(2, Number(sheet, "C23"));      // 散装水泥船
				// 7 = 5 + 2, so each class counts once in the total even though 010204 lies under
				// 0102.
				Assert.Equal(7, Number(sheet, "C7"));       // 总计

				string sql = Sql(server).First(s => s.Contains("as lastEntCount"));
				// The begin stock is the part of the statement before the lastEntCount alias.
				string stock = sql.Substring(0, sql.IndexOf("as lastEntCount"));
				// A ship deregistered in the month was in service when it began.
				Assert.Contains("s.nshipstate=4 and s.nid in (select g.nshipid from tbl_shiplogoffapply g where g.ddate>='" + DateHelper.GetMonthFirstDay(Today) + "')", stock);
				Assert.Contains("s.dsavedate<dateadd(day,1,'" + DateHelper.GetLastMonthLastDay(Today) + "')", stock);
				Assert.Contains("s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(Today) + "') and e.ntype<>8", sql);
			}
		}

		[Fact]
		public void AgeTotalsAreRebuiltOnEachQueryAndAverageTheAgeByShipCount()
		{
			string columns = "sarea,stype,avgage:d,shipcount:i,weight:d,mancount:d,teu:d,power:d";
			using (TdsServer server = new TdsServer())
			using (Ui ui = new Ui())
			{
				Ui.Login("02", server.Port);
				server.Answer = request =>
				{
					if (request.Sql.StartsWith("select count(*)"))
						return Table("n:i", new object[] { 0 });
					if (request.Sql.Contains("'内河' as sArea"))     // no ship of the youngest band has a TEU figure
						return Table(columns, new object[] { "内河", "5年以下", 2.0, 2, 100.0, 10.0, DBNull.Value, 200.0 },
							new object[] { "内河", "10-15年", 12.0, 1, 50.0, 0.0, 4.0, 100.0 });
					return Table(columns, new object[] { "沿海", "5年以下", 4.0, 1, 30.0, 0.0, 2.0, 50.0 });
				};
				FrmReport report = ui.Open("ShipCollectionByAge");
				AxSpreadsheet sheet = Ui.Sheet(report);
				// Queried a second time after opening; totals added onto those of the first query
				// would not match the figures below.
				Ui.Click(report, "查询");

				Assert.Empty(ui.Messages);
				// The inland youngest band's NULL TEU must raise no message and leave G12 at 0.
				Assert.Equal(0, Number(sheet, "G12"));
				// Power: inland 200 + 100 = 300, coastal 50, and both areas 350.
				Assert.Equal(new[] { 300.0, 50, 350 }, new[] { "H18", "H25", "H11" }.Select(c => Number(sheet, c)));
				// Youngest band over both areas: ships 2 + 1, weight 100 + 30, TEU NULL + 2, power
				// 200 + 50.
				Assert.Equal(new[] { 3.0, 130, 2, 250 }, new[] { "D5", "E5", "G5", "H5" }.Select(c => Number(sheet, c)));
				Assert.Equal(new[] { 1.0, 12 }, new[] { "D7", "C7" }.Select(c => Number(sheet, c)));
				// (2 x 2 + 4) / 3 ships, (2 x 2 + 12) / 3, and (2 x 2 + 12 + 4) / 4
				Assert.Equal(8.0 / 3, Number(sheet, "C5"), 9);
				Assert.Equal(16.0 / 3, Number(sheet, "C18"), 9);
				Assert.Equal(5, Number(sheet, "C11"), 9);
			}
		}

		[Theory]
		[InlineData("EntChange")]
		[InlineData("EntShipChange")]
		[InlineData("LoginOffShips")]
		[InlineData("NewLicence")]
		[InlineData("ShipCollectionByAge")]
		[InlineData("ShipCollectionByArea")]
		[InlineData("ShipCollectionByWeight")]
		public void SaveReplacesTheMonthInOneTransaction(string name)
		{
			// While refuse is set the second insert throws, so the save fails after its delete and
			// first insert, and those must be rolled back.
			bool refuse = true;
			int inserts = 0;
			using (TdsServer server = new TdsServer())
			using (Ui ui = new Ui())
			{
				Ui.Login("02", server.Port);
				server.Answer = request =>
				{
					// Interlocked, since Answer runs on the listener's connection tasks.
					if (refuse && request.Sql.StartsWith("insert") && Interlocked.Increment(ref inserts) == 2)
						throw new InvalidOperationException("insert refused");
					return Plain(request);
				};
				FrmReport report = ui.Open(name);
				int before = Sql(server).Count;
				Ui.Click(report, "保存");
				List<string> save = Sql(server).Skip(before).ToList();
				// BEGIN must precede the delete, so the delete lies inside the transaction that
				// the ROLLBACK undoes.
				Assert.Equal("BEGIN", save[0]);
				Assert.StartsWith("delete", save[1]);
				Assert.Equal("ROLLBACK", save.Last());
				Assert.DoesNotContain("COMMIT", save);
				Assert.Equal("保存数据失败！", ui.Messages.Last());

				// With refuse cleared, the same report must save again after its failed attempt.
				refuse = false;
				before = Sql(server).Count;
				Ui.Click(report, "保存");
				save = Sql(server).Skip(before).ToList();
				Assert.Equal("BEGIN", save[0]);
				Assert.Equal("COMMIT", save.Last());
				Assert.Equal("保存成功！", ui.Messages.Last());
			}
		}

		[Fact]
		public void AgeSaveOfAnEditedCellThatIsNoNumberKeepsTheSavedMonth()
		{
			using (TdsServer server = new TdsServer())
			using (Ui ui = new Ui())
			{
				Ui.Login("02", server.Port);
				server.Answer = Plain;
				FrmReport report = ui.Open("ShipCollectionByAge");
				// Text in a numeric cell must fail the save only after BEGIN, so the rollback
				// keeps the month already saved.
				Ui.Sheet(report).get_Range("D13", "D13").Value2 = "两艘";
				Ui.Click(report, "保存");
				List<string> sql = Sql(server);
				Assert.True(sql.IndexOf("BEGIN") >= 0 && sql.IndexOf("BEGIN") < sql.FindIndex(s => s.StartsWith("delete")));
				Assert.Equal("ROLLBACK", sql.Last());
				Assert.Equal("保存数据失败！", ui.Messages.Last());
			}
		}

		[Fact]
		public void AreaWithoutANameOrSumIsSavedAndTheLastDayCountsWhole()
		{
			using (TdsServer server = new TdsServer())
			using (Ui ui = new Ui())
			{
				Ui.Login("02", server.Port);
				// The second area row has no name and a NULL TEU, and both rows must still be
				// inserted.
				server.Answer = request => request.Sql.Contains("e.sname")
					? Table("sname,shipcount:i,weight:d,mancount:d,teu:d,power:d", new object[] { "甲区", 2, 100.0, 10.0, 0.0, 200.0 },
						new object[] { DBNull.Value, 1, 50.0, 0.0, DBNull.Value, 100.0 })
					: Plain(request);
				FrmReport report = ui.Open("ShipCollectionByArea");
				Ui.Click(report, "保存");
				Assert.Equal("保存成功！", ui.Messages.Last());
				Assert.Equal(2, Sql(server).Count(s => s.StartsWith("insert")));
				Assert.Contains("s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(Today) + "')", Sql(server).First(s => s.Contains("e.sname")));
			}
		}

		[Fact]
		public void WeightBandsTakeEveryTonnageAndANullSumAddsNothing()
		{
			using (TdsServer server = new TdsServer())
			using (Ui ui = new Ui())
			{
				Ui.Login("02", server.Port);
				server.Answer = request => request.Sql.Contains("'内河' as sArea")
					? Table("sarea,stype,shipcount:i,weight:d,mancount:d,teu:d,power:d", new object[] { "内河", "100吨以下", 2, 100.0, 10.0, DBNull.Value, 200.0 },
						new object[] { "内河", "100吨-200吨", 1, 150.0, 0.0, 4.0, 100.0 })
					: Plain(request);
				AxSpreadsheet sheet = Ui.Sheet(ui.Open("ShipCollectionByWeight"));
				Assert.Empty(ui.Messages);
				// The first inland row's NULL TEU shows as a blank cell.
				Assert.Equal("", Ui.Cell(sheet, "F5"));
				// Ships 2 + 1 = 3, weight 100 + 150 = 250, TEU 4 from the one non-NULL value,
				// power 200 + 100 = 300.
				Assert.Equal(new[] { 3.0, 250, 4, 300 }, new[] { "C9", "D9", "F9", "G9" }.Select(c => Number(sheet, c)));

				// The coastal band a tonnage falls in, by the CASE of the query.
				string sql = Sql(server).First(s => s.Contains("'沿海' as sarea"));
				DataTable ship = Table("nparameter9:d", new object[] { 5000.0 });
				// Each WHEN condition, with "s." dropped, is run as a DataTable filter over one
				// 5000 t ship; the first band that matches is the one the CASE gives.
				string band = Regex.Matches(sql, @"when (s\.nparameter9[^']*?) then '([^']*)'").Cast<Match>()
					.Where(m => ship.Select(m.Groups[1].Value.Replace("s.", "")).Length > 0).Select(m => m.Groups[2].Value).FirstOrDefault();
				Assert.Equal("5000吨-6000吨", band);
				Assert.Contains("s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(Today) + "')", sql);
			}
		}
	}
}
