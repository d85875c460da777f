using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Report.Tests
{
	/// <summary>
	/// 保存 of the monthly reports that write their rows back, against the TDS listener: the query is
	/// answered with rows, and the delete and inserts that the save sends are read back.
	/// </summary>
	public class ShipSaveTests
	{
		/// <summary>
		/// Two enterprises, as the capacity query gives them: the name, then count and tonnage of
		/// begin, current, removed and added.
		/// </summary>
		internal static DataTable Enterprises()
		{
			DataTable rows = new DataTable();
			rows.Columns.Add("sEnterpriseName");
			foreach (string name in new[] { "nbegincount", "nbeginweight", "nthiscount", "nthisweight", "nreducecount", "nreduceweight", "nincreasecount", "nincreaseweight" })
				rows.Columns.Add(name, typeof(double));
			rows.Rows.Add("甲航运公司", 3, 1500, 4, 2100, 0, 0, 1, 600);
			rows.Rows.Add("乙船务", 2, 800, 2, 800, 1, 200, 1, 200);
			return rows;
		}

		/// <summary>
		/// Deregistered ships as the live query of LoginOffShips gives them (its 16 fields); the
		/// owner address comes back empty, as that query selects ''.
		/// </summary>
		internal static DataTable LoggedOffShips(int count)
		{
			DataTable rows = new DataTable();
			foreach (string name in new[] { "sshipname", "soperatorlicence", "sowneraddress", "sShipLicence", "screditno", "sshipno", "sshipowner", "soperator", "dIssuedate", "shipclass", "dbuilddate", "drebuilddate", "nparameter11", "nparameter15", "noperatevoyage", "smemo" })
				rows.Columns.Add(name, name.StartsWith("d") ? typeof(DateTime) : name.StartsWith("n") ? typeof(double) : typeof(string));
			rows.Rows.Add("江达1号", "交港许001", "", "营001", "信001", "船001", "张三", "甲航运公司", new DateTime(2020, 3, 1), "干货船", new DateTime(2010, 5, 1), new DateTime(2018, 6, 1), 1200, 450, 2, "拆解");
			rows.Rows.Add("江达2号", "交港许002", "", "营002", "信002", "船002", "李四", "乙船务", new DateTime(2021, 4, 2), "油船", new DateTime(2012, 7, 1), DBNull.Value, 800, 300, 3, "转出");
			while (rows.Rows.Count > count)
				rows.Rows.RemoveAt(rows.Rows.Count - 1);
			return rows;
		}

		/// <summary>
		/// Answers "select count(*)" (is a report saved?) with 0 and any other select with the rows.
		/// </summary>
		internal static Func<TdsServer.Request, DataTable> Answer(Func<DataTable> rows)
		{
			return request =>
			{
				if (request.Sql.StartsWith("select count(*)"))
				{
					DataTable count = new DataTable();
					count.Columns.Add("n", typeof(int));
					count.Rows.Add(0);
					return count;
				}
				return request.Sql.StartsWith("select") ? rows() : null;
			};
		}

		/// <summary>
		/// Sets the month that the report's month selector gives next.
		/// </summary>
		internal static void ChooseMonth(FrmReport report, int month)
		{
			MonthSelector selector = (MonthSelector)report.GetType().GetField("monthSelector", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(report);
			((NumericUpDown)typeof(MonthSelector).GetField("numMonth", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(selector)).Value = month;
		}

		/// <summary>
		/// The column names and values of "insert into t (a,b) values (x,y)", value texts as sent.
		/// </summary>
		private static Dictionary<string, string> Values(string insert)
		{
			int open = insert.IndexOf('('), close = insert.IndexOf(')');
			string[] columns = insert.Substring(open + 1, close - open - 1).Split(',');
			string list = insert.Substring(insert.IndexOf('(', close) + 1).TrimEnd().TrimEnd(')');
			List<string> values = new List<string>();
			bool quoted = false;
			int start = 0;
			for (int i = 0; i < list.Length; i++)
				if (list[i] == '\'')
					quoted = !quoted;
				else if (list[i] == ',' && !quoted)
				{
					values.Add(list.Substring(start, i - start));
					start = i + 1;
				}
			values.Add(list.Substring(start));
			Assert.Equal(columns.Length, values.Count);
			return columns.Select((column, i) => new { column, value = values[i] }).ToDictionary(p => p.column, p => p.value);
		}

		[Theory]
		[InlineData("EntChange", "'{0}'")]
		[InlineData("EntShipChange", "{0}")]
		public void CapacitySaveWritesEachEnterpriseUnderItsName(string name, string number)
		{
			using (TdsServer database = new TdsServer())
			using (Ui ui = new Ui())
			{
				database.Answer = Answer(Enterprises);
				Ui.Login("02", database.Port);
				FrmReport report = ui.Open(name);
				Assert.Equal("乙船务", Ui.Cell(Ui.Sheet(report), "B6"));
				int before = ShipFigureTests.Sql(database).Count;

				Ui.Click(report, "保存");
				Assert.Equal(new[] { "保存成功！" }, ui.Messages);
				string[] sent = ShipFigureTests.Sql(database).Skip(before).ToArray();
				Assert.Equal(new[] { "BEGIN", "delete tbl_rp_EntShipChange where scode='02' and nyear=" + DateTime.Today.Year + " and nmonth=" + DateTime.Today.Month }, sent.Take(2));
				Assert.Equal("COMMIT", sent.Last());
				Dictionary<string, string>[] rows = sent.Where(sql => sql.StartsWith("insert")).Select(Values).ToArray();
				Assert.Equal(new[] { "'甲航运公司'", "'乙船务'" }, rows.Select(row => row["sEnterpriseName"]));
				Assert.Equal(string.Format(number, 3), rows[0]["nbegincount"]);
				Assert.Equal(string.Format(number, 1500), rows[0]["nbeginweight"]);
				Assert.Equal(string.Format(number, 200), rows[1]["nincreaseweight"]);
			}
		}

		[Fact]
		public void LoginOffShipsSavesItsColumnsForTheChosenMonth()
		{
			using (TdsServer database = new TdsServer())
			using (Ui ui = new Ui())
			{
				database.Answer = Answer(() => LoggedOffShips(2));
				Ui.Login("02", database.Port);
				FrmReport report = ui.Open("LoginOffShips");
				int month = DateTime.Today.Month % 12 + 1;
				ChooseMonth(report, month);
				Ui.Click(report, "查询");
				int before = ShipFigureTests.Sql(database).Count;

				Ui.Click(report, "保存");
				Assert.Equal(new[] { "保存成功！" }, ui.Messages);
				string[] sent = ShipFigureTests.Sql(database).Skip(before).ToArray();
				string where = " where scode='02' and nyear=" + DateTime.Today.Year + " and nmonth=" + month;
				Assert.Equal(new[] { "BEGIN", "delete tbl_rp_LoginOffShips" + where }, sent.Take(2));
				Assert.Equal("COMMIT", sent.Last());
				Assert.All(sent.Where(sql => sql.StartsWith("insert")), sql => Assert.StartsWith("insert into tbl_rp_LoginOffShips ", sql));
				Dictionary<string, string>[] rows = sent.Where(sql => sql.StartsWith("insert")).Select(Values).ToArray();
				Assert.Equal(2, rows.Length);
				Assert.Equal(new[] { "'02'", DateTime.Today.Year.ToString(), month.ToString() }, new[] { rows[0]["scode"], rows[0]["nyear"], rows[0]["nmonth"] });
				Assert.Equal("''", rows[0]["sOwnerAddress"]);
				Assert.Equal("'营001'", rows[0]["sShipLicence"]);
				Assert.Equal("'" + new DateTime(2018, 6, 1) + "'", rows[0]["dReBuildDate"]);
				Assert.Equal("1200", rows[0]["nParameter11"]);
				Assert.Equal("450", rows[0]["nParameter15"]);
				Assert.Equal("2", rows[0]["nOperatorVoyage"]);
				Assert.Equal("'拆解'", rows[0]["sMemo"]);
			}
		}
	}
}
