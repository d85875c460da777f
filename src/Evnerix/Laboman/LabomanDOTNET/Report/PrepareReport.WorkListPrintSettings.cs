/*
 * Builds the data sets behind laboratory sample-list and worklist reports, and looks up which
 * report page, page size and printer to use for them. The worklist path runs PrintWorkList →
 * FillWorkData, which queries order tests; MakeDisplayValue then reshapes those rows with count
 * and total rows, and MakeHospitalInfoTable adds a one-row header table. The resulting DataSet
 * goes with the page path and size to Report.previewReport. Several lookups reuse the shared sda
 * adapter by overwriting its command text and parameters, so each such call must finish, and close
 * its reader, before the next one starts.
 */
namespace Evnerix.Laboman.LabomanDOTNET.Report
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;

	/// <summary>
	/// 构建打印结果单。
	/// </summary>
	public partial class PrepareReport
	{
		/// <summary>
		/// 构建数据集。
		/// </summary>
		/// <param name="StartDate"> 起始日期 </param>
		/// <param name="EndDate"> 结量日期 </param>
		/// <param name="StartOrderID"> 起始检体ID </param>
		/// <param name="EndOrderID"> 结束检体ID </param>
		/// <param name="OrderIDs"> 检体ID组合 </param>
		/// <param name="TestGroup"> TestGroup </param>
		/// <param name="inFlg"> 模式识别nt</param>
		/// <returns></returns>
		private DataSet GetSampleListDataSet2(string StartDate, string EndDate, string StartOrderID, string EndOrderID, string[] OrderIDs, string TestGroup, int inFlg)
		{
			// Builds one SELECT in sql, with optional filters collected in WhereStr; inFlg 1 or 2
			// picks a per-sample query on TB_TODAY_TEST_INFO, and any other value picks a per-item
			// query driven by TB_ORDER_TEST. Both share the test-group and date filters.
			string sql = "";
			string WhereStr = "";
			int i, k;
			List<SqlParameter> parameters = new List<SqlParameter>();


			// "-1" in both bounds selects by the explicit ORDER_ID list instead of a SAMPLE_ID
			// range; OrderIDs must be non-null here because its Length is read.
			if ((StartOrderID == "-1") && (EndOrderID == "-1"))
			{
				for (i = 0; i < OrderIDs.Length; i++)
				{
					// Modes 1 and 2 query TB_TODAY_TEST_INFO without TB_ORDER_TEST (see below).
					if ((inFlg == 1) || (inFlg == 2))
						WhereStr = WhereStr + " OR TB_TODAY_TEST_INFO.ORDER_ID=@OrderID" + i;
					else
						WhereStr = WhereStr + " OR TB_ORDER_TEST.ORDER_ID=@OrderID" + i;
					parameters.Add(MakeParameter("@OrderID" + i, OrderIDs[i]));
				}
				// Every clause starts with " OR ", so cutting three characters drops the first "
				// OR"; two IDs give " AND ( X.ORDER_ID=@OrderID0 OR X.ORDER_ID=@OrderID1)".
				if (WhereStr.Length > 3) WhereStr = WhereStr.Remove(0, 3);
				WhereStr = " AND (" + WhereStr + ")";
			}
			else
			{
				if (StartOrderID != "")
				{
					// SQL binds AND tighter than OR, so an ID passes if it has the bound's length
					// and is not smaller as text, or if it is longer. With StartOrderID "95", the
					// IDs "96" and "100" pass but "90" does not. The length goes into the SQL as a
					// number taken from the string, not from its text.
					WhereStr = WhereStr + " AND (TB_TODAY_TEST_INFO.SAMPLE_ID>=@StartOrderID";
					WhereStr = WhereStr + " AND LEN(TB_TODAY_TEST_INFO.SAMPLE_ID)='" + StartOrderID.Length + "'";
					WhereStr = WhereStr + " OR LEN(TB_TODAY_TEST_INFO.SAMPLE_ID)>'" + StartOrderID.Length + "')";
				}
				if (EndOrderID != "")
				{
					// Mirror of the start bound: with EndOrderID "120", "99" passes because it is
					// shorter, "119" passes on text order, and "121" fails.
					WhereStr = WhereStr + " AND (TB_TODAY_TEST_INFO.SAMPLE_ID<=@EndOrderID";
					WhereStr = WhereStr + " AND LEN(TB_TODAY_TEST_INFO.SAMPLE_ID)='" + EndOrderID.Length + "'";
					WhereStr = WhereStr + " OR LEN(TB_TODAY_TEST_INFO.SAMPLE_ID)<'" + EndOrderID.Length + "')";
				}

				// Each ID in the list adds one IN entry and one matching parameter. A non-null
				// empty array adds no filter, as null does.
				if ((OrderIDs != null) && (OrderIDs.Length > 0))
				{
					// These @OrderIDn names match those in the first branch, but only one branch
					// runs per call, so they never clash.
					for (k = 0; k < OrderIDs.Length; k++)
					{
						if (k == 0)
							WhereStr = WhereStr + " AND TB_TODAY_TEST_INFO.SAMPLE_ID IN (";
						else
							WhereStr = WhereStr + ",";
						WhereStr = WhereStr + "@OrderID" + k + " ";
						parameters.Add(MakeParameter("@OrderID" + k, OrderIDs[k]));
					}
					WhereStr = WhereStr + ")";
				}
			}
			if ((inFlg == 1) || (inFlg == 2))
			{

				sql = "";
				sql = sql + "SELECT ";
				sql = sql + " TB_TODAY_TEST_INFO.ORDER_ID";
				sql = sql + ",TB_TODAY_TEST_INFO.TEST_DATE AS TEST_DATE";
				sql = sql + ",TB_TODAY_TEST_INFO.NAME AS NAME";
				sql = sql + ",TB_TODAY_TEST_INFO.GENDER AS GENDER";
				sql = sql + ",TB_TODAY_TEST_INFO.SAMPLE_ID AS SAMPLE_ID";
				sql = sql + ",TB_TODAY_TEST_INFO.SAMPLE_CODE AS SAMPLE_CODE";
				sql = sql + ",TB_TODAY_TEST_INFO.ORDER_ITEM AS ITEM_NAME";
				sql = sql + ",TB_ORDER_STORE.STORE_NO AS STORE_NO";
				sql = sql + ",TB_ORDER_STORE.STORE_DATE AS STORE_DATE";
				sql = sql + ",TB_ORDER_STORE.STORE_SPLACE_1 AS STORE_SPLACE_1";
				sql = sql + ",TB_ORDER_STORE.STORE_SPLACE_2 AS STORE_SPLACE_2";
				// IDLEN feeds the ORDER BY so that shorter IDs sort first, which puts "9" before
				// "10" even though the IDs are compared as text.
				sql = sql + ",LEN(TB_TODAY_TEST_INFO.SAMPLE_ID) AS IDLEN";
				sql = sql + ",TB_TEST_GROUP.NAME AS RECEIVE_DEP";
				sql = sql + ",TB_TODAY_TEST_INFO.DISTRICT_NO AS DISTRICT_NO";
				sql = sql + ",TB_TODAY_TEST_INFO.SAMPLE_TYPE AS SAMPLE_TYPE";
				sql = sql + ",TB_TODAY_TEST_INFO.BED AS BED";
				sql = sql + ",TB_TODAY_TEST_INFO.DEPARTMENT AS DEPARTMENT";

				sql = sql + " FROM TB_TODAY_TEST_INFO";
				sql = sql + " INNER JOIN TB_TEST_GROUP ON TB_TODAY_TEST_INFO.TEST_GROUP=TB_TEST_GROUP.GROUP_ID";
				// LEFT JOIN keeps samples that have no store row, with the store columns NULL; a
				// sample with several store rows appears once per store row.
				sql = sql + " LEFT JOIN TB_ORDER_STORE ON TB_TODAY_TEST_INFO.ORDER_ID=TB_ORDER_STORE.ORDER_ID";
				sql = sql + " WHERE TB_TODAY_TEST_INFO.TEST_GROUP=@TestGroup";
				// DATEDIFF(day, …) compares calendar days only, so a TEST_DATE late on the end
				// date still falls within the range.
				if (StartDate != "")
					sql = sql + " AND DATEDIFF(day,@StartDate,TB_TODAY_TEST_INFO.TEST_DATE)>=0";
				if (EndDate != "")
					sql = sql + " AND DATEDIFF(day,@EndDate,TB_TODAY_TEST_INFO.TEST_DATE)<=0";
				if (WhereStr != "") sql = sql + WhereStr;
				// Rows are grouped by SAMPLE_CODE descending, then by length-then-text sample ID.
				sql = sql + " ORDER BY ";
				sql = sql + " TB_TODAY_TEST_INFO.SAMPLE_CODE DESC";
				sql = sql + ",IDLEN,TB_TODAY_TEST_INFO.SAMPLE_ID";
			}
			else
			{
				sql = "";
				// DISTINCT drops the duplicates produced by the joins. PRINT_SEQ has to be in the
				// select list because SQL Server requires ORDER BY columns to be selected when
				// DISTINCT is used.
				sql = sql + "SELECT DISTINCT TB_GENERAL_ITEM_PROPERTY.PRINT_SEQ,";
				sql = sql + "TB_ORDER_TEST.ORDER_ID,TB_ORDER_TEST.SET_ITEM_CODE AS ITEM_CODE,";
				sql = sql + "TB_TODAY_TEST_INFO.TEST_DATE AS TEST_DATE,";
				sql = sql + "TB_TODAY_TEST_INFO.NAME AS NAME,";
				sql = sql + "TB_TODAY_TEST_INFO.GENDER AS GENDER,";
				sql = sql + "TB_TEST_GROUP.NAME AS RECEIVE_DEP,";
				sql = sql + " TB_ORDER_TEST.RECEIVE_TIME";
				sql = sql + ",TB_TODAY_TEST_INFO.SAMPLE_ID AS SAMPLE_ID";
				sql = sql + ",TB_TODAY_TEST_INFO.SAMPLE_CODE AS SAMPLE_CODE";
				sql = sql + ",LEN(TB_TODAY_TEST_INFO.SAMPLE_ID) AS IDLEN";
				sql = sql + ",TB_GENERAL_ITEM_PROPERTY.NAME AS ITEM_NAME,TB_GENERAL_ITEM_PROPERTY.SHORTNAME AS ITEM_SHORT_NAME";
				sql = sql + ",TB_TODAY_TEST_INFO.DISTRICT_NO AS DISTRICT_NO";
				sql = sql + ",TB_TODAY_TEST_INFO.SAMPLE_TYPE AS SAMPLE_TYPE";
				sql = sql + ",TB_TODAY_TEST_INFO.BED AS BED";
				sql = sql + ",TB_TODAY_TEST_INFO.DEPARTMENT AS DEPARTMENT";

				sql = sql + " FROM TB_ORDER_TEST";
				sql = sql + " LEFT JOIN TB_GENERAL_ITEM_PROPERTY ON TB_ORDER_TEST.SET_ITEM_CODE=TB_GENERAL_ITEM_PROPERTY.ITEM_CODE";
				sql = sql + " LEFT JOIN TB_TEST_GROUP ON TB_ORDER_TEST.RECEIVE_DEP=TB_TEST_GROUP.GROUP_ID";
				// INNER JOIN drops order tests that have no TB_TODAY_TEST_INFO row; the date and
				// SAMPLE_ID filters depend on that table.
				sql = sql + " INNER JOIN TB_TODAY_TEST_INFO ON TB_ORDER_TEST.ORDER_ID=TB_TODAY_TEST_INFO.ORDER_ID";
				// In this mode the group is matched on the order test's RECEIVE_DEP rather than on
				// the sample's TEST_GROUP.
				sql = sql + " WHERE TB_ORDER_TEST.RECEIVE_DEP=@TestGroup";
				if (StartDate != "")
					sql = sql + " AND DATEDIFF(day,@StartDate,TB_TODAY_TEST_INFO.TEST_DATE)>=0";
				if (EndDate != "")
					sql = sql + " AND DATEDIFF(day,@EndDate,TB_TODAY_TEST_INFO.TEST_DATE)<=0";

				if (WhereStr != "") sql = sql + WhereStr;

				sql = sql + " ORDER BY ";
				sql = sql + " TB_TODAY_TEST_INFO.SAMPLE_CODE DESC";
				sql = sql + ",IDLEN,TB_TODAY_TEST_INFO.SAMPLE_ID,";
				sql = sql + " TB_GENERAL_ITEM_PROPERTY.PRINT_SEQ";

			}

			// Command
			SqlDataAdapter da = new SqlDataAdapter();
			da.SelectCommand = new SqlCommand();
			da.SelectCommand.Connection = sqlConn;
			da.SelectCommand.CommandText = sql;
			// All five named parameters are added whether or not the built SQL references them;
			// unreferenced ones do not change the result, and MakeParameter turns a null into "".
			da.SelectCommand.Parameters.Add(MakeParameter("@TestGroup", TestGroup));
			da.SelectCommand.Parameters.Add(MakeParameter("@StartDate", StartDate));
			da.SelectCommand.Parameters.Add(MakeParameter("@EndDate", EndDate));
			da.SelectCommand.Parameters.Add(MakeParameter("@StartOrderID", StartOrderID));
			da.SelectCommand.Parameters.Add(MakeParameter("@EndOrderID", EndOrderID));
			da.SelectCommand.Parameters.AddRange(parameters.ToArray());

			// Dataset
			DataSet ds = new DataSet();
			// Fill opens and closes sqlConn itself when it is closed; the rows land in a table
			// named TB_SAMPLE_LIST.
			da.Fill(ds, "TB_SAMPLE_LIST");
			return ds;
		}

		/// <summary> 打印工作单。 </summary>
		/// <param name="StartTime"> 起始时间 </param>
		/// <param name="EndTime"> 结束时间 </param>
		/// <param name="DateToday"> 当前日期 </param>
		/// <param name="StartSample"> 起始检体ID </param>
		/// <param name="EndSample"> 结束检体ID </param>
		/// <param name="SampleIDs"> 检体ID </param>
		/// <param name="Tester"> 检测人 </param>
		/// <param name="TestGroup"> 检测组</param>
		/// <returns></returns>
		private string PrintWorkList(string StartTime, string EndTime,
			string DateToday, string StartSample, string EndSample, string[] SampleIDs,
			string Tester, string TestGroup, string PageID)
		{
			// Ends up holding whatever previewReport returns.
			string resultStatus = "0";

			DataSet resultSource = new DataSet();
			// FillWorkData returns null when nothing matches or the query fails, and that null is
			// passed on to previewReport unchanged.
			resultSource = FillWorkData(StartTime, EndTime, DateToday, StartSample, EndSample, SampleIDs, Tester, TestGroup);

			Report reports = new Report();
			string PageSource = "";
			string Printer = "";
			// An explicit PageID resolves only the page path and leaves Printer empty. An empty
			// PageID takes page, path and printer from print-type -11 configuration, and on no
			// match PageSource stays null.
			if (PageID != "")
				PageSource = GetPagePath(PageID);
			else
				GetPrinterAndReport(-11, out Printer, out PageSource, out PageID);
			// Concatenating a null PageSource yields ReportPath alone, since C# treats null as
			// empty in string concatenation.
			PageSource = ReportPath + PageSource;
			string PageSize = "";
			string PageHeight = "";
			string PageWidth = "";
			string PageOrientation = "";
			// Only PageSize and PageOrientation are used below.
			GetPageInfo(PageID, out PageSize, out PageWidth, out PageHeight, out PageOrientation);

			resultStatus = reports.previewReport(PageSource, resultSource, Printer, PageSize, "", "", PageOrientation, 0);
			return resultStatus;
		}

		/// <summary> 打印工作单。 </summary>
		/// <param name="StartTime"> 起始时间 </param>
		/// <param name="EndTime"> 结束时间 </param>
		/// <param name="DateToday"> 当前日期 </param>
		/// <param name="StartSample"> 起始检体ID </param>
		/// <param name="EndSample"> 结束检体ID </param>
		/// <param name="SampleIDs"> 检体ID </param>
		/// <param name="Tester"> 检测人 </param>
		/// <param name="TestGroup"> 检测组</param>
		/// <returns></returns>
		public string PrintWorkList(string StartTime, string EndTime,
			string DateToday, string StartSample, string EndSample, string[] SampleIDs,
			string Tester, string TestGroup)
		{
			// The empty PageID makes the private overload look up page and printer through print
			// type -11.
			return this.PrintWorkList(StartTime, EndTime,
				DateToday, StartSample, EndSample, SampleIDs,
				Tester, TestGroup, "");
		}

		/// <summary>
		/// 打印工作单。
		/// </summary>
		/// <param name="StartTime"> 起始时间 </param>
		/// <param name="EndTime"> 结束时间 </param>
		/// <param name="DateToday"> 当前日期 </param>
		/// <param name="StartSample"> 起始检体ID </param>
		/// <param name="EndSample"> 结束检体ID </param>
		/// <param name="SampleIDs"> 检体ID </param>
		/// <param name="Tester"> 检测人 </param>
		/// <param name="TestGroup"> 检测组</param>
		/// <returns></returns>
		private DataSet FillWorkData(string StartTime, string EndTime,
			string DateToday, string StartSample, string EndSample, string[] SampleIDs,
			string Tester, string TestGroup)
		{
			string sql = "";
			// Style 110 renders mm-dd-yyyy, so only the calendar day of RECEIVE_TIME must equal
			// @today, whatever its time of day.
			string wherestr = "WHERE CONVERT(varchar(20),RECEIVE_TIME,110)=CONVERT(varchar(20),@today,110) " +
				"AND RECEIVE_DEP=@TestGroup";
			// A non-empty StartTime switches to a time-of-day window and ignores every sample
			// filter. Style 108 renders hh:mi:ss, which compares correctly as text, for example
			// "08:05:00" < "17:30:00". If EndTime is empty here, @endtime is NULL and the upper
			// test matches no row.
			if (StartTime != "")
				wherestr += " AND CONVERT(varchar(20),RECEIVE_TIME,108)>=CONVERT(varchar(20),@starttime,108) " +
					"AND CONVERT(varchar(20),RECEIVE_TIME,108)<=CONVERT(varchar(20),@endtime,108) ";
			else
			{
				// SAMPLE_ID is compared as text with no length rule, so StartSample "2" excludes
				// "10".
				if (StartSample != "") wherestr = wherestr + " AND SAMPLE_ID>=@StartSample";
				if (EndSample != "") wherestr = wherestr + " AND SAMPLE_ID<=@EndSample";
				// A non-null empty array adds no filter, as null does.
				if ((SampleIDs != null) && (SampleIDs.Length > 0))
				{
					wherestr = wherestr + " AND (";
					for (int i = 0; i < SampleIDs.Length; i++)
					{
						if (i != 0) wherestr = wherestr + " OR ";
						// Two IDs build " AND ( SAMPLE_ID=@SampleID0 OR  SAMPLE_ID=@SampleID1 )".
						wherestr = wherestr + " SAMPLE_ID=@SampleID" + i + " ";
					}
					wherestr = wherestr + ")";
				}
			}

			// DISTINCT collapses duplicate rows from the item-property join.
			sql = "SELECT DISTINCT TB_ORDER_TEST.ORDER_ID,TB_ORDER_TEST.SET_ITEM_CODE AS ITEM_CODE, " +
				"TB_ORDER_TEST.ITEM_TYPE,TB_ORDER_TEST.ITEM_NAME, TB_ORDER_TEST.SAMPLING_DEP," +
				"TB_ORDER_TEST.SAMPLING_TIME,TB_ORDER_TEST.RECEIVE_DEP, TB_ORDER_TEST.RECEIVE_TIME," +
				"TB_ORDER_TEST.SAMPLE_ID,TB_GENERAL_ITEM_PROPERTY.SHORTNAME AS ITEM_SHORT_NAME " +
				" FROM TB_ORDER_TEST LEFT JOIN TB_GENERAL_ITEM_PROPERTY " +
				"ON TB_ORDER_TEST.SET_ITEM_CODE=TB_GENERAL_ITEM_PROPERTY.ITEM_CODE " + wherestr;

			DataSet ds = new DataSet();
			try
			{
				// The shared command still carries the previous caller's parameters, so they are
				// cleared before this query's set is added.
				sda.SelectCommand.CommandText = sql;
				sda.SelectCommand.Parameters.Clear();
				sda.SelectCommand.Parameters.Add("@starttime", SqlDbType.DateTime);
				sda.SelectCommand.Parameters.Add("@endtime", SqlDbType.DateTime);
				sda.SelectCommand.Parameters.Add("@today", SqlDbType.DateTime);
				// The string values are converted to DateTime when the command runs. An empty time
				// is bound as NULL, since "" does not convert; the SQL then never uses it.
				sda.SelectCommand.Parameters["@starttime"].Value = StartTime != "" ? (object)StartTime : DBNull.Value;
				sda.SelectCommand.Parameters["@endtime"].Value = EndTime != "" ? (object)EndTime : DBNull.Value;
				sda.SelectCommand.Parameters["@today"].Value = DateToday;
				sda.SelectCommand.Parameters.Add(MakeParameter("@TestGroup", TestGroup));
				sda.SelectCommand.Parameters.Add(MakeParameter("@StartSample", StartSample));
				sda.SelectCommand.Parameters.Add(MakeParameter("@EndSample", EndSample));
				// Adds one @SampleIDn per element, matching the names built into wherestr; they
				// are added in time mode too, where the SQL ignores them.
				if (SampleIDs != null)
				{
					for (int i = 0; i < SampleIDs.Length; i++)
						sda.SelectCommand.Parameters.Add(MakeParameter("@SampleID" + i, SampleIDs[i]));
				}

				sda.Fill(ds, "TB_SAMPLE_LIST");
				// An empty result returns null rather than an empty DataSet. Otherwise the sample
				// table is reshaped in place and a second table, HospitalInfo, is appended.
				if (ds.Tables["TB_SAMPLE_LIST"].Rows.Count > 0)
				{
					if (ds.Tables["TB_SAMPLE_LIST"].Rows.Count > 0)
						this.MakeDisplayValue(ds.Tables["TB_SAMPLE_LIST"]);
					else
						return null;
					ds.Tables.Add(MakeHospitalInfoTable(TestGroup, StartTime, EndTime, DateToday, Tester));
					return ds;
				}
				else
					return null;
			}
			catch (Exception ex)
			{
				// Any failure is shown to the user and reported as null, the same as no rows, so
				// callers cannot tell the two apart.
				System.Windows.Forms.MessageBox.Show(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// 改变DataTable的顺序。
		/// </summary>
		/// <param name="dtSample">检体一览表</param>
		private void MakeDisplayValue(DataTable dtSample)
		{
			//添加用于打印的值和顺序的列到检体一览表
			dtSample.Columns.Add("DISPLAY_VALUE");
			// Both added columns have the default string type, so the final sort on DISPLAY_SEQ
			// compares text.
			dtSample.Columns.Add("DISPLAY_SEQ");
			// The original row count becomes the grand total. For samples S1 with items A and B
			// and S2 with item A, the result holds S1/A and S1/B showing "S1", S2/A showing "S2",
			// count rows S1=2 and S2=1, and rows with SAMPLE_ID 总计 giving A=2, B=1 and 总计=3.
			int sampleRowCount = dtSample.Rows.Count;
			//克隆一个检体一览表结构的表
			DataTable distSample = dtSample.Clone();
			//检体类型空,临时记录用
			string tempSampleCodeValue = "";

			//将原表的内容拷贝到新表中
			foreach (DataRow tempdr in dtSample.Rows)
			{
				DataRow TempDistSample = distSample.NewRow();
				TempDistSample.ItemArray = tempdr.ItemArray;
				// Ordinary rows sort within their sample by item code; the count rows added next
				// use "99".
				TempDistSample["DISPLAY_SEQ"] = tempdr["ITEM_CODE"].ToString();
				distSample.Rows.Add(TempDistSample);
			}

			//将标题内容加入新表中
			//第一行：显示检体标签
			string tempSampleID = "-1";
			int tempCount = 0;
			// Sorting by SAMPLE_ID makes equal IDs adjacent, so comparing against the previous ID
			// adds exactly one count row per distinct non-empty ID.
			foreach (DataRow tempdr in dtSample.Select("", "SAMPLE_ID,ITEM_CODE"))
			{
				if (tempdr["SAMPLE_ID"] != null && tempdr["SAMPLE_ID"].ToString() != "" && tempSampleID != tempdr["SAMPLE_ID"].ToString())
				{
					tempSampleID = tempdr["SAMPLE_ID"].ToString();
					// The count is taken from dtSample, which holds only the original rows, not
					// the copies in distSample.
					tempCount = dtSample.Select("SAMPLE_ID='" + tempSampleID + "'").Length;
					DataRow TempDistSample = distSample.NewRow();
					TempDistSample["SAMPLE_ID"] = tempSampleID;
					TempDistSample["ITEM_CODE"] = "总计";
					TempDistSample["ITEM_SHORT_NAME"] = "总计";
					TempDistSample["ITEM_NAME"] = "总计";
					// tempSampleCodeValue is never reassigned, so added rows get an empty
					// ITEM_TYPE.
					TempDistSample["ITEM_TYPE"] = tempSampleCodeValue;
					TempDistSample["DISPLAY_VALUE"] = tempCount.ToString();
					TempDistSample["DISPLAY_SEQ"] = "99";
					distSample.Rows.Add(TempDistSample);
				}
			}
			//第二行：项目项目简称
			string tempCode = "-1";
			tempCount = 0;
			// Select returns a snapshot array, so rows added inside this loop are not revisited.
			// The per-sample count rows added above are included, which is how the 总计 item code
			// gets its own total row.
			foreach (DataRow tempdr in distSample.Select("", "ITEM_CODE"))
			{
				if (tempdr["SAMPLE_ID"] != null && tempdr["SAMPLE_ID"].ToString() != ""
					&& tempdr["ITEM_SHORT_NAME"].ToString() != "总计")
				{
					// Ordinary rows display their own sample ID; count rows keep the count set
					// earlier.
					tempdr["DISPLAY_VALUE"] = tempdr["SAMPLE_ID"];
				}
				if (tempCode != tempdr["ITEM_CODE"].ToString())
				{
					tempCode = tempdr["ITEM_CODE"].ToString();
					// The count is taken before the new row is added. Rows with ITEM_CODE 总计 would
					// also count the per-sample rows, but that case is replaced below.
					tempCount = distSample.Select("SAMPLE_ID<>'' AND ITEM_CODE='" + tempCode + "'").Length;
					DataRow TempDistSample = distSample.NewRow();
					TempDistSample["SAMPLE_ID"] = "总计";
					TempDistSample["ITEM_CODE"] = tempCode;
					TempDistSample["ITEM_SHORT_NAME"] = tempdr["ITEM_SHORT_NAME"];
					TempDistSample["ITEM_NAME"] = tempdr["ITEM_NAME"].ToString();
					TempDistSample["ITEM_TYPE"] = tempSampleCodeValue;
					// The total row for the 总计 item code shows the original row count, which is
					// the grand total.
					if (tempdr["ITEM_CODE"].ToString() != "总计")
						TempDistSample["DISPLAY_VALUE"] = tempCount.ToString();
					else
						TempDistSample["DISPLAY_VALUE"] = sampleRowCount.ToString();
					TempDistSample["DISPLAY_SEQ"] = tempdr["DISPLAY_SEQ"];
					distSample.Rows.Add(TempDistSample);
				}
			}

			// Final order is by SAMPLE_ID and then DISPLAY_SEQ, both as text.
			DataRow[] dtSampleSerach = distSample.Select("", "SAMPLE_ID,DISPLAY_SEQ");
			// dtSample is cleared and refilled rather than replaced, so the DataSet that already
			// holds this table sees the reordered rows. AcceptChanges then marks them unchanged.
			dtSample.Clear();
			foreach (DataRow tempdr in dtSampleSerach)
			{
				DataRow TempDistSample = dtSample.NewRow();
				TempDistSample.ItemArray = tempdr.ItemArray;
				dtSample.Rows.Add(TempDistSample);
			}
			dtSample.AcceptChanges();
			distSample.Dispose();
		}

		/// <summary>
		/// 取得检测项目
		/// </summary>
		/// <param name="TestType"></param>
		/// <returns></returns>
		private DataTable GetTestItem(string TestType)
		{
			DataTable dtTestItem = new DataTable();
			string sql = "";
			// Seq repeats the item code under a second name; the query runs on the shared sda
			// command.
			sql = "SELECT ITEM_CODE as ItemCode,SHORTNAME,NAME,TEST_TYPE,item_code as Seq FROM TB_GENERAL_ITEM_PROPERTY WHERE TEST_TYPE=@TestType";
			sda.SelectCommand.CommandText = sql;
			sda.SelectCommand.Parameters.Clear();
			sda.SelectCommand.Parameters.Add(MakeParameter("@TestType", TestType));
			sda.Fill(dtTestItem);
			return dtTestItem;
		}

		/// <summary>
		/// 计算一览表中的每种项目的个数并生成新表
		/// </summary>
		/// <param name="dt">一览表表名</param>
		/// <returns>返回新表</returns>
		private DataTable MakeItemCountTable(DataTable dt)
		{
			DataTable dtItemCount = new DataTable("TB_ITEM_COUNT");
			dtItemCount.Columns.Add("ITEM_CODE");
			dtItemCount.Columns.Add("ITEM_COUNT",Type.GetType("System.Int32"));
			dtItemCount.Columns.Add("ITEM_SHORT_NAME");
			dtItemCount.Columns.Add("ITEM_NAME");
			dtItemCount.Columns.Add("ITEM_TYPE");
			dtItemCount.Columns.Add("ITEM_TYPE_NAME");
			string sampleid="-1";
			string itemcode="-1";

			// Sorted by SAMPLE_ID and ITEM_CODE, so a repeated sample/item pair directly follows
			// its first occurrence.
			DataRow[] drs=dt.Select("","SAMPLE_ID,ITEM_CODE");
			for(int i=0; i<drs .Length; i++)
			{
				if(sampleid==drs[i]["SAMPLE_ID"].ToString() && itemcode==drs[i]["ITEM_CODE"].ToString())
				{
					// Repeats are removed from the caller's table itself. The loop walks the
					// separate array, so the removal does not disturb the iteration.
					dt.Rows.Remove( drs[i]);
				}
				else
				{
					sampleid=drs[i]["SAMPLE_ID"].ToString();
					itemcode=drs[i]["ITEM_CODE"].ToString();
					// Each item code's count ends up as the number of distinct samples that have
					// it: item A in S1 and S2 gives 2, while A twice in S1 gives 1.
					if(dtItemCount.Select("ITEM_CODE='" + itemcode + "'").Length>0)
					{
						DataRow tempdr=  dtItemCount.Select("ITEM_CODE='" + itemcode + "'")[0];
						// The row's count ends at its old value plus one once the assignment that
						// follows has run.
						int tempInt=Convert.ToInt32(tempdr ["ITEM_COUNT"].ToString());
						tempdr ["ITEM_COUNT"]=tempInt++;
						dtItemCount.Select("ITEM_CODE='" + itemcode + "'")[0]["ITEM_COUNT"]=tempInt;

					}
					else
					{
						DataRow tempdr=dtItemCount.NewRow();
						tempdr["ITEM_CODE"]=itemcode;
						tempdr["ITEM_COUNT"]=1;
						tempdr["ITEM_SHORT_NAME"]=drs[i]["ITEM_SHORT_NAME"];
						tempdr["ITEM_NAME"]=drs[i]["ITEM_NAME"];
						// The input table needs TEST_TYPE, ITEM_TYPE, ITEM_SHORT_NAME and
						// ITEM_NAME columns. TEST_TYPE is stored as ITEM_TYPE and ITEM_TYPE as
						// ITEM_TYPE_NAME.
						tempdr["ITEM_TYPE"]=drs[i]["TEST_TYPE"];
						tempdr["ITEM_TYPE_NAME"]=drs[i]["ITEM_TYPE"];
						dtItemCount.Rows.Add(tempdr);
					}
				}
			}
			return dtItemCount;
		}
		private DataTable MakeHospitalInfoTable(string TestGroup, string StartTime, string EndTime,
			string DateToday, string Tester)
		{
			// A single-row header table for the report. The group name comes from another query on
			// the shared sda, run after FillWorkData's own fill has finished.
			DataTable dt = new DataTable("HospitalInfo");
			//创建列
			dt.Columns.Add(new DataColumn("HOSPITAL_NAME",System.Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("TESTER",System.Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("STARTTIME",System.Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("ENDTIME",System.Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("TESTDATE",System.Type.GetType("System.String")));
			dt.Columns.Add(new DataColumn("TESTGROUP",System.Type.GetType("System.String")));
			//加载数据行
			DataRow dr = dt.NewRow();
			dr["HOSPITAL_NAME"]=HospitalName;
			dr["TESTER"]=Tester;
			dr["STARTTIME"]=StartTime;
			dr["ENDTIME"]=EndTime;
			dr["TESTDATE"]=DateToday;
			dr["TESTGROUP"]=this.GetTestGroupName(TestGroup);

			dt.Rows.Add(dr);
			return dt;
		}

		private string RealAge(string Age)
		{
			string resultAge="";
			// Age is read as fixed-width fields: years at 0–2, months at 3–4, days at 5–6, hours
			// at 7–8 and minutes at 9–10. A field that is missing (string too short) or not
			// numeric counts as 0.
			if(Age !="")
			{
				int Years;
				int Months;
				int Days;
				int Hours;
				int Minutes;
				try
				{
					Years =Convert.ToInt16(Age.Substring(0,3));
				}
				catch
				{
					Years =0;
				}

				try
				{
					Months =Convert.ToInt16(Age.Substring(3,2));
				}
				catch
				{
					Months =0;
				}
				try
				{
					Days =Convert.ToInt16(Age.Substring(5,2));
				}
				catch
				{
					Days =0;
				}
				try
				{
					Hours =Convert.ToInt16(Age.Substring(7,2));
				}
				catch
				{
					Hours =0;
				}
				try
				{
					Minutes =Convert.ToInt16(Age.Substring(9,2));
				}
				catch
				{
					Minutes =0;
				}
				// Only the largest non-zero unit is returned: "025" gives "25岁" and "000030500"
				// gives "3月". An all-zero or empty Age returns "".
				if(Years!=0)
				{
					resultAge = Years + "岁";
					return resultAge;
				}
				if(Months!=0)
				{
					resultAge = Months + "月";
					return resultAge;
				}
				if(Days!=0)
				{
					resultAge = Days + "天";
					return resultAge;
				}
				if(Hours!=0)
				{
					resultAge = Hours + "小时";
					return resultAge;
				}
				if(Minutes!=0)
				{
					resultAge = Minutes + "分钟";
					return resultAge;
				}
			}
			return "";
		}

		/// <summary>
		/// 取得打印机
		/// </summary>
		/// <param name="groupID">检测组</param>
		/// <param name="Creator">联机编号</param>
		/// <param name="PrintType">打印类型</param>
		/// <returns></returns>
		private string GetPrinter(string GroupID, string Creator, string PrintType)
		{
			string resultPrint = "";
			try
			{
				// Returns the first matching printer for this terminal, or "" when nothing matches
				// or the query fails.
				string PrintSql = "SELECT TB_SYSTEM_PRINTER_TERMINAL.TARGET_PRINTER AS PRINTER "
					+ "FROM TB_SYSTEM_PRINTER_TERMINAL LEFT JOIN TB_SYSTEM_PRINTCONFIG "
					+ "ON TB_SYSTEM_PRINTCONFIG.PRINT_ID=TB_SYSTEM_PRINTER_TERMINAL.PRINT_ID "
					+ "WHERE TB_SYSTEM_PRINTER_TERMINAL.TERMINAL=@TerminalCode ";
				string wherestr = "";
				// "1" matches group and instrument, "0" matches group and print type, and any
				// other value matches print type alone. All four parameters are supplied either
				// way.
				if (PrintType == "1")
					wherestr = " AND GROUP_ID=@GroupID AND INSTRUMENT_ID=@Creator";
				else if (PrintType == "0")
					wherestr = "AND GROUP_ID=@GroupID AND PRINT_TYPE=@PrintType";
				else
					wherestr = " AND PRINT_TYPE=@PrintType";
				PrintSql = PrintSql + wherestr;
				sda.SelectCommand.CommandText = PrintSql;
				sda.SelectCommand.Parameters.Clear();
				sda.SelectCommand.Parameters.Add(MakeParameter("@TerminalCode", TerminalCode));
				sda.SelectCommand.Parameters.Add(MakeParameter("@GroupID", GroupID));
				sda.SelectCommand.Parameters.Add(MakeParameter("@Creator", Creator));
				sda.SelectCommand.Parameters.Add(MakeParameter("@PrintType", PrintType));

				// ExecuteReader, unlike Fill, needs the command's connection to be open already.
				SqlDataReader dr =  sda.SelectCommand.ExecuteReader();
				if(dr.Read())
					resultPrint = dr.GetString(0);

				dr.Close();
			}
			catch(Exception ex)
			{
				// Errors are shown to the user and the method falls through to return "".
				System.Windows.Forms.MessageBox.Show("取得打印机时出错：" + ex.Message);
			}
			return resultPrint;
		}

		/// <summary>
		/// 取得打印机
		/// </summary>
		/// <param name="PageType">页面类型</param>
		/// <returns></returns>
		private string GetPrinter(string PageType)
		{
			// Called with "-11" from the print-type lookup, this reaches the print-type-only
			// branch. "0" or "1" would filter on an empty group.
			return this.GetPrinter("", "", PageType);
		}

		/// <summary>
		/// 取得页面大小
		/// </summary>
		/// <param name="PageID">页ID</param>
		/// <param name="PageSize">页大小</param>
		/// <param name="PageWidth">页宽</param>
		/// <param name="PageHeight">页高</param>
		/// <param name="PageOrientation">页向</param>
		private void GetPageInfo(string PageID, out string PageSize, out string PageWidth, out string PageHeight, out string PageOrientation)
		{
			// All four outputs are "" when PageID is empty or no page row matches; found values
			// are trimmed.
			if (PageID != "")
			{
				DataTable dtPage = new DataTable();
				// Uses its own adapter on sqlConn, so the shared sda command is left untouched.
				SqlDataAdapter da = new SqlDataAdapter("SELECT * FROM TB_SYSTEM_PAGES WHERE PAGE_ID=@PageID", sqlConn);
				da.SelectCommand.Parameters.Add(MakeParameter("@PageID", PageID));
				da.Fill(dtPage);
				if (dtPage.Rows.Count > 0)
				{
					PageSize = dtPage.Rows[0]["PAGE_SIZE"].ToString().Trim();
					PageWidth = dtPage.Rows[0]["PAGE_WIDTH"].ToString().Trim();
					PageHeight = dtPage.Rows[0]["PAGE_HEIGHT"].ToString().Trim();
					PageOrientation = dtPage.Rows[0]["PAGE_ORIENTATION"].ToString().Trim();
				}
				else
				{
					PageSize = "";
					PageWidth = "";
					PageHeight = "";
					PageOrientation = "";
				}
			}
			else
			{
				PageSize = "";
				PageWidth = "";
				PageHeight = "";
				PageOrientation = "";
			}

		}

		/// <summary>
		/// 取报表页面路径
		/// </summary>
		/// <param name="PageID">页ID</param>
		/// <returns></returns>
		private string GetPagePath(string PageID)
		{
			string PageSource = "";
			// Returns "" for an empty PageID or when no page matches.
			if (PageID != "")
			{
				DataTable dtPage = new DataTable();
				sda.SelectCommand.CommandText = "SELECT PAGE_PATH FROM TB_SYSTEM_PAGES WHERE PAGE_ID=@PageID";
				sda.SelectCommand.Parameters.Clear();
				sda.SelectCommand.Parameters.Add(MakeParameter("@PageID", PageID));
				SqlDataReader dr = sda.SelectCommand.ExecuteReader();
				if (dr.Read())
					PageSource = dr.GetString(0);
				dr.Close();
			}
			return PageSource;
		}

		/// <summary>
		/// 取报表及打印机
		/// </summary>
		/// <param name="PrintType">打印类型</param>
		/// <param name="Printer">打印机</param>
		/// <param name="ReportSource">报表</param>
		private void GetPrinterAndReport(int PrintType, out string Printer, out string ReportSource, out string PageID)
		{
			Printer = null;
			ReportSource = null;
			PageID = "";

			// PrintType is an int, so only its digits and sign go into the SQL text. This command
			// does not clear parameters left on sda, but the SQL references none of them.
			string PageSql = "SELECT TB_SYSTEM_PAGES.PAGE_ID,TB_SYSTEM_PAGES.PAGE_PATH FROM TB_SYSTEM_PRINTCONFIG,TB_SYSTEM_PAGES "
				+ "WHERE PRINT_TYPE=" + PrintType.ToString() + " AND TB_SYSTEM_PRINTCONFIG.PRINT_PAGE=TB_SYSTEM_PAGES.PAGE_ID";

			try
			{
				sda.SelectCommand.CommandText = PageSql;
				SqlDataReader dr = sda.SelectCommand.ExecuteReader();
				if (dr.Read())
				{
					ReportSource = dr.GetString(1);
					object o = dr.GetValue(0);
					if (o != null)
						PageID = o.ToString();
					else
						PageID = "";
					// The reader is closed before GetPrinter runs, because GetPrinter executes
					// another reader on the same shared command.
					dr.Close();
					Printer = GetPrinter(PrintType.ToString());
				}
				else
				{
					dr.Close();
					Printer = null;
					ReportSource = null;
					PageID = "";
				}
			}
			catch (Exception ex)
			{
				// On failure the outputs keep their initial values: null, null and "".
				System.Windows.Forms.MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// 取报表及打印机
		/// </summary>
		/// <param name="groupID">检测单位编号</param>
		/// <param name="InstrumentID">设备编号</param>
		/// <param name="Printer">打印机</param>
		/// <param name="ReportSource">报表</param>
		/// <param name="PageID">页编号</param>
		private void GetPrinterAndReport(string groupID, string InstrumentID, out string Printer, out string ReportSource, out byte PageID, int InstrumentCount)
		{
			Printer = "";
			ReportSource = "";
			PageID = 1;
			// Loads every print configuration of the group in one query, joining this terminal's
			// printer and the page. The in-memory Selects below then choose among these rows.
			string SQLCmd = "SELECT TB_SYSTEM_PRINTER_TERMINAL.TARGET_PRINTER AS PRINTER, " +
				"TB_SYSTEM_PAGES.PAGE_PATH,TB_SYSTEM_PAGES.PAGE_ID,  " +
				"TB_SYSTEM_PRINTCONFIG.PRINT_TYPE,TB_SYSTEM_PRINTCONFIG.GROUP_ID,  " +
				"TB_SYSTEM_PRINTCONFIG.INSTRUMENT_ID " +
				"FROM TB_SYSTEM_PRINTCONFIG LEFT JOIN TB_SYSTEM_PRINTER_TERMINAL " +
				" ON TB_SYSTEM_PRINTCONFIG.PRINT_ID=TB_SYSTEM_PRINTER_TERMINAL.PRINT_ID " +
				" AND TB_SYSTEM_PRINTER_TERMINAL.TERMINAL=@TerminalCode" +
				" LEFT JOIN TB_SYSTEM_PAGES " +
				" ON TB_SYSTEM_PAGES.PAGE_ID=TB_SYSTEM_PRINTCONFIG.PRINT_PAGE " +
				" WHERE " +
				" PRINT_TYPE>=0 AND GROUP_ID=@GroupID";
			sda.SelectCommand.CommandText = SQLCmd;
			sda.SelectCommand.Parameters.Clear();
			sda.SelectCommand.Parameters.Add(MakeParameter("@TerminalCode", TerminalCode));
			sda.SelectCommand.Parameters.Add(MakeParameter("@GroupID", groupID));
			DataTable dtPrintConfig = new DataTable();
			sda.Fill(dtPrintConfig);
			DataRow[] tempDataRow = null;
			bool CheckInstrumentIDSetting = false;
			// For several instruments, the instrument-specific page is used only if every listed
			// ID has a configuration and all share one page; on success InstrumentID becomes the
			// first ID.
			if (InstrumentCount != 1)
				CheckInstrumentIDSetting = CheckSamePrintSetting(ref InstrumentID, dtPrintConfig);
			if ((InstrumentID != null) && (InstrumentID != ""))
				tempDataRow = dtPrintConfig.Select("INSTRUMENT_ID='" + InstrumentID + "'");
			// "3,5" with both on page 2 uses instrument 3's row. With pages 2 and 4 it falls back
			// to the group's PRINT_TYPE 0 row, and if that is also missing the outputs stay "", ""
			// and 1.
			if (tempDataRow != null && tempDataRow.Length > 0 && (InstrumentCount == 1 || CheckInstrumentIDSetting))
			{
				Printer = tempDataRow[0]["PRINTER"].ToString();
				ReportSource = tempDataRow[0]["PAGE_PATH"].ToString();
				// Convert.ToByte throws when PAGE_ID is empty (no joined page) or outside 0–255.
				PageID = Convert.ToByte(tempDataRow[0]["PAGE_ID"].ToString());
				dtPrintConfig.Dispose();
				return;
			}
			//取输入InstrumentID有打印设定时的打印机
			if (dtPrintConfig.Rows.Count > 0)
			{
				// The group default is the group's row with PRINT_TYPE 0.
				tempDataRow = dtPrintConfig.Select("GROUP_ID='" + groupID + "' AND PRINT_TYPE=0");
				if (tempDataRow.Length > 0)
				{
					Printer = tempDataRow[0]["PRINTER"].ToString();
					ReportSource = tempDataRow[0]["PAGE_PATH"].ToString();
					PageID = Convert.ToByte(tempDataRow[0]["PAGE_ID"].ToString());
				}
			}
			dtPrintConfig.Dispose();
		}

		/// <summary>
		/// 检查输入的INSTRUMENT_ID是否一致
		/// </summary>
		/// <param name="InstrumentIDs"></param>
		private bool CheckSamePrintSetting(ref string InstrumentIDs, DataTable dtPrintConfig)
		{
			// InstrumentIDs is only changed when the check succeeds.
			string tempinstrumentid = InstrumentIDs;
			string[] InstrumentIDArray = tempinstrumentid.Split(',');
			string tempPageID = "";

			if (InstrumentIDArray == null || InstrumentIDArray.Length == 0) return false;
			DataRow[] tempDataRow;
			for (int i = 0; i < InstrumentIDArray.Length; i++)
			{
				// Fails as soon as one ID has no configuration or its page differs from the
				// previous ID's; the first ID sets the page to compare against.
				tempDataRow = dtPrintConfig.Select("INSTRUMENT_ID='" + InstrumentIDArray[i] + "'");
				if (tempDataRow == null || tempDataRow.Length == 0) return false;
				if (tempPageID != "" && tempPageID != tempDataRow[0]["PAGE_ID"].ToString()) return false;
				tempPageID = tempDataRow[0]["PAGE_ID"].ToString();
			}
			// Reduces the comma list to its first ID so the caller can select that instrument's
			// row.
			InstrumentIDs = InstrumentIDArray[0];
			return true;
		}

		/// <summary>
		/// 取报表及打印机
		/// </summary>
		/// <param name="PrintType">打印类型</param>
		/// <param name="Printer">打印机</param>
		/// <param name="ReportSource">报表</param>
		private void GetPrinterAndReport(int PrintType, out string Printer, out string ReportSource)
		{
			string PageID = "";
			// The page ID found by the four-output overload is discarded here.
			GetPrinterAndReport(PrintType, out Printer, out ReportSource, out PageID);
		}

		/// <summary>
		/// 取检测类型
		/// </summary>
		/// <param name="TestGroup">检测组</param>
		/// <returns></returns>
		private string[] GetTestType(string TestGroup)
		{
			DataSet ds = new DataSet();
			string sql = "SELECT TEST_TYPE FROM TB_TEST_GROUP WHERE GROUP_ID=@TestGroup";
			sda.SelectCommand.CommandText = sql;
			sda.SelectCommand.Parameters.Clear();
			sda.SelectCommand.Parameters.Add(MakeParameter("@TestGroup", TestGroup));
			sda.Fill(ds, "temp");
			int Count = ds.Tables[0].Rows.Count;
			if (Count > 0)
			{
				// TEST_TYPE holds a '|' separated list: "01|02" gives ["01","02"]. Only the first
				// row is used, and a missing group returns null.
				string TestType = ds.Tables[0].Rows[0][0].ToString();
				string[] TestTypes = TestType.Split('|');
				return TestTypes;
			}
			else
				return null;
		}

		/// <summary>
		/// 取检测类型对应关系
		/// </summary>
		/// <param name="TestTypes">检测类型</param>
		/// <param name="TestType">检测类型</param>
		/// <returns></returns>
		private bool IsInTestType(string[] TestTypes, string TestType)
		{
			// Exact, case-sensitive match; TestTypes must not be null, which GetTestType returns
			// for an unknown group.
			for (int i = 0; i < TestTypes.Length; i++)
			{
				if (TestType == TestTypes[i]) return true;
			}
			return false;
		}

		/// <summary>
		/// 取得试验组(科室)名称。
		/// </summary>
		/// <param name="GroupID">GroupID</param>
		/// <returns></returns>
		private string GetTestGroupName(string GroupID)
		{
			string GroupName = "";
			sda.SelectCommand.CommandText = "SELECT NAME AS GROUP_NAME FROM TB_TEST_GROUP WHERE GROUP_ID=@GroupID";
			sda.SelectCommand.Parameters.Clear();
			sda.SelectCommand.Parameters.Add(MakeParameter("@GroupID", GroupID));
			DataTable tb = new DataTable();
			// Fill returns the number of rows loaded, so zero means the group was not found and
			// the name is "".
			int count = sda.Fill(tb);
			if (count > 0)
				GroupName = tb.Rows[0][0].ToString();
			else
				GroupName = "";
			tb.Dispose();
			return GroupName;
		}

		/// <summary>
		/// 生成查询参数。
		/// </summary>
		/// <param name="name">参数名</param>
		/// <param name="value">参数值</param>
		/// <returns></returns>
		private static SqlParameter MakeParameter(string name, string value)
		{
			// A SqlParameter whose Value is null counts as not supplied, so null becomes "" and
			// the query still runs; the parameter type is inferred from the string.
			return new SqlParameter(name, value ?? "");
		}

	}
}
