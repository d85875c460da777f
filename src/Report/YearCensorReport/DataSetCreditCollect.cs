using System.Data;

namespace Report.YearCensorReport
{
	/// <summary>
	/// The typed DataSet of the annual verification summary: table tbl_CreditCollect, one row per
	/// sheet row (nIndex) of a unit (sCode, sUnit) and year. nItem1, 3, 5 and 7 are counts,
	/// nItem2, 4, 6 and 8 amounts.
	/// </summary>
	public class DataSetCreditCollect : DataSet
	{
		public DataSetCreditCollect()
		{
			DataSetName = "DataSetCreditCollect";
			DataTable table = Tables.Add("tbl_CreditCollect");
			table.Columns.Add("nYear", typeof(int));
			table.Columns.Add("sCode", typeof(string));
			table.Columns.Add("sUnit", typeof(string));
			table.Columns.Add("nIndex", typeof(int));
			for (int i = 1; i <= 8; i++)
				table.Columns.Add("nItem" + i, i % 2 == 1 ? typeof(int) : typeof(double));
		}
	}
}
