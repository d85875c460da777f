/*
 * Tells whether a unit's annual report for a year is already stored. Each of the three classes
 * passes its own table name to Exists, which counts the matching rows in the local database.
 */
using System;
using System.Data.SqlClient;
using P_Common;

namespace T_BusinessFacade
{
	/// <summary>
	/// 营运船舶汇总 (tbl_EntTransReport).
	/// </summary>
	public class BF_T_GetEntTransReport
	{
		public bool ExsitsReport(string unit, string year)
		{
			return BF_T_EntReport.Exists("tbl_EntTransReport", unit, year);
		}
	}

	/// <summary>
	/// 运力汇总 (tbl_EntTransScaleReport).
	/// </summary>
	public class BF_T_GetEntTransScaleReport
	{
		public bool ExsitsReport(string unit, string year)
		{
			return BF_T_EntReport.Exists("tbl_EntTransScaleReport", unit, year);
		}
	}

	/// <summary>
	/// 报长航局企业年审表 (tbl_EntOperationReport).
	/// </summary>
	public class BF_T_GetEntOperationReport
	{
		public bool ExsitsReport(string unit, string year)
		{
			return BF_T_EntReport.Exists("tbl_EntOperationReport", unit, year);
		}
	}

	internal static class BF_T_EntReport
	{
		/// <summary>
		/// Whether the local database holds the unit's report of that year.
		/// </summary>
		internal static bool Exists(string table, string unit, string year)
		{
			// The table name is joined into the SQL text because parameters cannot name a table;
			// only the unit and year are parameters.
			using (SqlConnection conn = new SqlConnection(GM_P_Configuration.gstrConnectionString))
			using (SqlCommand cmd = new SqlCommand("select count(*) from " + table + " where sUnit=@sUnit and nYear=@nYear", conn))
			{
				cmd.Parameters.AddWithValue("@sUnit", unit);
				// The year must be numeric text; Convert.ToInt32 throws FormatException otherwise,
				// and null gives 0.
				cmd.Parameters.AddWithValue("@nYear", Convert.ToInt32(year));
				conn.Open();
				// count(*) never returns null, so any stored row gives true.
				return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
			}
		}
	}
}
