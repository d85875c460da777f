using System;
using System.Data;

namespace T_Common
{
	/// <summary>
	/// The typed DataSets of the annual enterprise reports. Each holds one table named after the
	/// database table: sId, sUnit, dDate, nYear, then the report's data columns sItem1..sItemN in
	/// the order of the sheet's columns.
	/// </summary>
	public class T_EntTransReport : DataSet
	{
		public T_EntTransReport()
		{
			Tables.Add(T_EntReport.CreateTable("tbl_EntTransReport", 32));
		}
	}

	public class T_EntTransScaleReport : DataSet
	{
		public T_EntTransScaleReport()
		{
			Tables.Add(T_EntReport.CreateTable("tbl_EntTransScaleReport", 33));
		}
	}

	public class T_EntOperationReport : DataSet
	{
		public T_EntOperationReport()
		{
			Tables.Add(T_EntReport.CreateTable("tbl_EntOperationReport", 19));
		}

		public DataTable tbl_EntOperationReport
		{
			get { return Tables["tbl_EntOperationReport"]; }
		}
	}

	internal static class T_EntReport
	{
		internal static DataTable CreateTable(string name, int items)
		{
			DataTable table = new DataTable(name);
			table.Columns.Add("sId", typeof(string));
			table.Columns.Add("sUnit", typeof(string));
			table.Columns.Add("dDate", typeof(DateTime));
			table.Columns.Add("nYear", typeof(int));
			for (int i = 1; i <= items; i++)
				table.Columns.Add("sItem" + i, typeof(string));
			return table;
		}
	}
}
