/*
 * Builds in-memory tables for quality-control reports and passes them, with a template file under
 * ReportPath, to Report.previewReport: a daily QC sheet, an out-of-control record, and a control
 * chart report made of common rows, result rows and a caller-supplied image table. Other helpers
 * build a single header row, a table of item targets and SDs, and day-based numbering for results
 * that share a test date. Lot details and instrument names are read through sqlConn with a new
 * adapter on each call. The item and out-of-control queries reuse the shared adapter sda and clear
 * its parameters before binding new ones. Each print method builds its data first, and the
 * out-of-control and chart prints then look up printer, template and page settings before
 * previewing. Failures come back as an error code string, an exception message or false rather
 * than as an exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;

namespace Evnerix.Laboman.LabomanDOTNET.Report
{
	/// <summary>
	/// 组装报表数据集,传入打印
	/// </summary>
	public partial class PrepareReport
	{
		/// <summary>
		/// 取质控品的产品来源、有效日期和质控类型.
		/// </summary>
		/// <param name="LotNo">批号</param>
		/// <param name="QCSource">产品来源</param>
		/// <param name="ValidDate">有效日期</param>
		/// <param name="QCType">质控类型</param>
		private void GetQCSourceAndVD(string LotNo,out string QCSource,out DateTime ValidDate,out string QCType)
		{
			// The out parameters must be assigned on every path, so a lot with no row yields empty
			// source and type and the current time as its valid date.
			QCSource="";
			ValidDate=DateTime.Now;
			QCType="";

			//适配器
			SqlDataAdapter da=new SqlDataAdapter();
			da.SelectCommand=new SqlCommand();
			da.SelectCommand.CommandText = "SELECT VALID_DATE,SOURCE,QC_TYPE FROM TB_QC_SAMPLE_LIST WHERE LOT_NO=@LotNo";
			// A null lot number is bound as an empty string rather than as a database null.
			da.SelectCommand.Parameters.AddWithValue("@LotNo", LotNo ?? "");
			da.SelectCommand.Connection=sqlConn;

			//查表并得到结果
			DataSet ds = new DataSet();
			// Only the first returned row is read, and VALID_DATE and SOURCE are read by position
			// 0 and 1, so the SELECT column order must stay as written.
			if(da.Fill(ds, "table1")>0)
			{
				QCSource=ds.Tables[0].Rows[0][1].ToString();
				// The date goes through its string form and back, so parsing follows the current
				// culture; a NULL VALID_DATE becomes an empty string, which Convert.ToDateTime
				// rejects with a FormatException that reaches the caller.
				ValidDate=System.Convert.ToDateTime(ds.Tables[0].Rows[0][0].ToString());
				// Surrounding spaces stored with the type are removed before it reaches the
				// report.
				QCType=ds.Tables[0].Rows[0]["QC_TYPE"].ToString().Trim();
			}
		}

		///<summary>
		/// 通过仪器ID得到仪器名称.
		/// </summary>
		/// <param name="InstrumentId">仪器ID</param>
		/// <returns>仪器名称</returns>
		private string GetInstrumentName(string InstrumentId)
		{
			//适配器
			SqlDataAdapter da=new SqlDataAdapter();
			da.SelectCommand=new SqlCommand();
            da.SelectCommand.CommandText = "SELECT NAME FROM TB_CURRENT_INSTRUMENT WHERE INSTRUMENT_ID=@InstrumentId";
			da.SelectCommand.Parameters.AddWithValue("@InstrumentId", InstrumentId ?? "");
			da.SelectCommand.Connection=sqlConn;

			//查表并得到结果
			DataSet ds = new DataSet();
			// The row count from Fill is not checked: an ID with no matching row leaves the table
			// empty and Rows[0] throws IndexOutOfRangeException.
			da.Fill(ds, "table1");
			string ApplicatorName=ds.Tables[0].Rows[0][0].ToString();

			return ApplicatorName;
		}

		///<summary>
		/// 产生公共数据行
		/// </summary>
		/// <param name="SearchLotNO">需要打印的质控样品批号</param>
		/// <param name="ApplicatorName">结果录入者名称</param>
		/// <param name="SearchStart">需要打印的质控数据起始日期</param>
		/// <param name="SearchEnd">需要打印的质控数据结束日期</param>
		/// <returns>公共数据表</returns>
		private DataTable MakeComDataTable(string SearchLotNO,string ApplicatorName,string SearchStart,string SearchEnd)
		{
			// Any exception, such as a date string that cannot be parsed or an instrument ID with
			// no row, is written to the console and becomes a null result, so callers must test
			// for null.
			try
			{
				//创建质控数据行
				DataTable ComTable=new DataTable("ComData");
				DataRow dr;

				//报表年
				DataColumn dpyear=new DataColumn("PrintYear");
				// Column types are resolved by name through Type.GetType, so each string must be
				// an exact CLR type name.
				dpyear.DataType=System.Type.GetType("System.Int16");
				ComTable.Columns.Add(dpyear);

				//报表月
				DataColumn dpmonth=new DataColumn("PrintMonth");
				dpmonth.DataType=System.Type.GetType("System.Int16");
				ComTable.Columns.Add(dpmonth);

				//医院名称
				DataColumn dhospital=new DataColumn("HospitalName");
				dhospital.DataType=System.Type.GetType("System.String");
				ComTable.Columns.Add(dhospital);

				//结果录入者
				DataColumn dapp=new DataColumn("Applicator");
				dapp.DataType=System.Type.GetType("System.String");
				ComTable.Columns.Add(dapp);

				//批号
				DataColumn dlot=new DataColumn("LotNO");
				dlot.DataType=System.Type.GetType("System.String");
				ComTable.Columns.Add(dlot);
				
				//产品来源
				DataColumn dsource=new DataColumn("QCSource");
				dsource.DataType=System.Type.GetType("System.String");
				ComTable.Columns.Add(dsource);

				//质控类型
				DataColumn dqctype=new DataColumn("QCType");
				dqctype.DataType=System.Type.GetType("System.String");
				ComTable.Columns.Add(dqctype);

				//项目名称
				DataColumn ditemname=new DataColumn("ItemName");
				ditemname.DataType=System.Type.GetType("System.String");
				ComTable.Columns.Add(ditemname);

				//出报表的原始数据日期段起始日期
				DataColumn dstartdate=new DataColumn("StartDate");
				dstartdate.DataType=System.Type.GetType("System.DateTime");
				ComTable.Columns.Add(dstartdate);

				//出报表的原始数据日期段结束日期
				DataColumn denddate=new DataColumn("EndDate");
				denddate.DataType=System.Type.GetType("System.DateTime");
				ComTable.Columns.Add(denddate);

				//有效日期
				DataColumn dValidDate=new DataColumn("ValidDate");
				dValidDate.DataType=System.Type.GetType("System.DateTime");
				ComTable.Columns.Add(dValidDate);
				
				// Exactly one row is built; it carries header data shared by the whole report.
				dr=ComTable.NewRow();

				//取质控品有关信息
				string QCSource;
				string QCType="";
				DateTime ValidDate;
				// The lookups run before the row is filled, and the report year and month both
				// come from SearchStart, so a range from March to April prints PrintMonth 3.
				GetQCSourceAndVD(SearchLotNO,out QCSource,out ValidDate,out QCType);

				//报表年
				dr["PrintYear"]=System.Int16.Parse(System.Convert.ToDateTime(SearchStart).Year.ToString());
				//报表月
				dr["PrintMonth"]=System.Int16.Parse(System.Convert.ToDateTime(SearchStart).Month.ToString());
				dr["HospitalName"]=HospitalName;
				// The Applicator column gets the NAME from TB_CURRENT_INSTRUMENT, using the
				// ApplicatorName argument as the INSTRUMENT_ID.
				dr["Applicator"]=GetInstrumentName(ApplicatorName);
				dr["LotNO"]=SearchLotNO;
				dr["QCType"]=QCType;
				dr["QCSource"]=QCSource;
				// Both range ends are parsed from their strings again, with the same
				// culture-dependent parsing used for PrintYear.
				dr["StartDate"]=System.Convert.ToDateTime(SearchStart);
				dr["EndDate"]=System.Convert.ToDateTime(SearchEnd);
				dr["ValidDate"]=ValidDate;
			
				ComTable.Rows.Add(dr);
				return ComTable;
			}
			catch(Exception myException)
			{
				Console.WriteLine(myException.Message);
				return null;
			}
		}

		/// <summary>
		/// 质控参数项目表（质控目标/标准差）
		/// </summary>
		/// <param name="SearchLotNO">批号</param>
		/// <param name="Creator">星期录入者ID</param>
		/// <returns>报表表格</returns>
		private DataTable MakeItemTable(string SearchLotNO,string Creator)
		{
			try
			{
				// TARGET and SD are aliased AVGValue and SDValue, and code class C19 supplies the
				// test method name as TestType. The WHERE test on
				// tb_qc_item_property.INSTRUMENT_ID discards rows where that left join found
				// nothing, so items with no property row for this instrument are dropped.
				string SelectCommand="select TB_QC_SAMPLE_ITEM_PARAMETER.ITEM_CODE,TB_QC_SAMPLE_ITEM_PARAMETER.ITEM_NAME, TARGET AVGValue,SD SDValue,TB_CODE_INFO.NAME AS TestType from TB_QC_SAMPLE_ITEM_PARAMETER "+
					" LEFT JOIN tb_qc_item_property ON tb_qc_item_property.ITEM_CODE=TB_QC_SAMPLE_ITEM_PARAMETER.ITEM_CODE" +
					" LEFT JOIN TB_CODE_INFO ON TB_CODE_INFO.CLASS_ID='C19' AND TB_CODE_INFO.CODE=TB_QC_ITEM_PROPERTY.TEST_METHOD"+
					" WHERE tb_qc_item_property.INSTRUMENT_ID=@Creator AND "+" LOT_NO=@LotNo";
				// The shared adapter's command text is replaced and its parameters cleared before
				// binding, so values from an earlier query are not sent along.
				sda.SelectCommand.CommandText=SelectCommand;
				sda.SelectCommand.Parameters.Clear();
				sda.SelectCommand.Parameters.AddWithValue("@Creator", Creator ?? "");
				sda.SelectCommand.Parameters.AddWithValue("@LotNo", SearchLotNO ?? "");

				//项目目标参数表
				DataTable dt=new DataTable("ItemTable");

				// Filling an empty table creates its columns from the result set, so the column
				// names follow the aliases in the SELECT.
				sda.Fill(dt);
				return dt;
			}
			catch( Exception e)
			{
				// The error is shown to the user in a message box, and null is returned in place
				// of the table.
				MessageBox.Show("取质控信息时出错："+e.Message);
				return null;
			}
		
		}
		
		/// <summary>
		///  将数据库的一行数据存于质控报表表行
		/// </summary>
		private bool MakeTBITEMRESULT(DataTable QCTable)
		{
			// QCTable must have TEST_DATE and ITEM_CODE columns. Adding SameCount a second time
			// throws, and the catch turns that into false, so each table can go through this
			// method once.
			try
			{
				
				//添加SameCount,主要处理一天之内重复结果的情况
				QCTable.Columns.Add(new DataColumn("SameCount", System.Type.GetType("System.String")));

				int iIndex=0;
				//一行行复制,先检查是否有重复的时间标准，如果有则跳行继续添加非重复项目
				for(int iRow=0;iRow<QCTable.Rows.Count;iRow++)
				{
					DataRow dr=QCTable.Rows[iRow];					

					//抽出相同时间的行
					DataRow[] SelectRows=QCTable.Select("TEST_DATE='"+dr["TEST_DATE"].ToString()+"' and ITEM_CODE='"+dr["ITEM_CODE"].ToString()+"'");
			
					if(SelectRows.Length>1)
					{
						//量大于1则将所有需要填充的行一并加入
						for(iIndex=0;iIndex<SelectRows.Length;iIndex++)
						{
							// Each group member gets the day of the month, a slash and its
							// position: three results for one item on day 5 become "5/1", "5/2"
							// and "5/3", while a single result gets just "5".
							SelectRows[iIndex]["SameCount"]=System.Convert.ToDateTime(dr["TEST_DATE"].ToString()).Day.ToString()+"/"+System.Convert.ToString(iIndex+1);
						}

						// Together with iRow++ this moves past the whole group, which assumes its
						// rows sit next to each other in the table.
						iRow+=SelectRows.Length-1;
					}
					else
						SelectRows[0]["SameCount"]=System.Convert.ToDateTime(dr["TEST_DATE"].ToString()).Day.ToString();				
    	
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		

        /// <summary>
        /// 打印今日质控报表
        /// </summary>
		public string PrintTodayQCReport(DataTable StatisticDataTable, string[] values)
		{
            return PrintTodayQCReport(StatisticDataTable, values, "");
		}
        /// <summary>
		/// 打印今日质控报表
		/// </summary>
        public string PrintTodayQCReport(DataTable StatisticDataTable, string[] values, string PageID)
		{
			// The result is "0" when previewReport succeeds, "81001" when the template file is
			// missing, or the exception message on any error, so callers must tell codes apart
			// from message text.
			string RetErrNo = "0";
            try
            {
                DataSet dsReport = new DataSet();
                string sReportPath = "";
                string DefaultPrinter = "";
                sReportPath = "Report_TodayQC.rpt";
                //建立报表表头数据
                dsReport.Tables.Add(MakeTodayQC(StatisticDataTable));
                dsReport.Tables.Add(MakeTodayQCHead(values));
                sReportPath = ReportPath + sReportPath;
                if (File.Exists(sReportPath))
                {
                    Report report = new Report();
                    // No printer or page settings are looked up for this report: an empty printer,
                    // empty page strings and a show flag of 0 are passed.
                    RetErrNo = report.previewReport(sReportPath, dsReport, DefaultPrinter, "", "", "", "", 0);
                }
                else
                {
                    RetErrNo = "81001";
                }

                return RetErrNo;
            }
            catch (Exception objException)
            {
                return objException.Message;
            }
		}

        #region 今日质控报表

        /// <summary>
        /// Copies each statistics row into a TodayQC row under the template's column names, e.g.
        /// CURRENT_RESULT to Current_Result and LIMIT_FLG to ItemSDFlag. The source must carry
        /// every column read here, or the row indexer throws.
        /// </summary>
        private DataTable MakeTodayQC(DataTable SourceDataSet)
        {
            DataTable TableTemp = new DataTable("TodayQC");

            //检验

            DataColumn DataColumnId = new DataColumn("ItemName", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnId);
            DataColumn DataColumnResult = new DataColumn("Current_Result", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnResult);
            DataColumn DataColumnTarget = new DataColumn("ItemTarget", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnTarget);
            DataColumn DataColumnSD = new DataColumn("ItemLimit", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnSD);
            DataColumn DataColumnSDValue = new DataColumn("ItemSD", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnSDValue);
            DataColumn DataColumnUnit = new DataColumn("ItemUnit", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnUnit);
            DataColumn DataColumnItemCode = new DataColumn("Item_Code", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnItemCode);
            DataColumn DataColumnRange = new DataColumn("ItemRange", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnRange);

            DataColumn DataColumnSDFlag = new DataColumn("ItemSDFlag", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnSDFlag);
            DataRow TempRowNew;
            foreach (DataRow theRow in SourceDataSet.Rows)
            {
                TempRowNew = TableTemp.NewRow();
                TempRowNew["ItemName"] = theRow["ItemName"];
                // The limit is copied as is, with no numeric check, before a value that is not a
                // number can skip to the catch.
                TempRowNew["ItemLimit"] = theRow["ItemLimit"];
                // Result, target and SD each keep their text when they parse to a positive
                // decimal, and otherwise print as "0": "4.5" stays "4.5" and "-1.2" becomes "0".
                try
                {
                    //当取不到有效值时，设置为0
                    if (Convert.ToDecimal(theRow["CURRENT_RESULT"].ToString()) > 0)
                        TempRowNew["Current_Result"] = theRow["CURRENT_RESULT"].ToString();

                    else
                        TempRowNew["Current_Result"] = "0";


                    if (Convert.ToDecimal(theRow["ItemTarget"].ToString()) > 0)
                        TempRowNew["ItemTarget"] = theRow["ItemTarget"].ToString();
                    else
                        TempRowNew["ItemTarget"] = "0";

                    if (Convert.ToDecimal(theRow["ItemSD"].ToString()) > 0)
                        TempRowNew["ItemSD"] = theRow["ItemSD"].ToString();
                    else
                        TempRowNew["ItemSD"] = "0";
                }
                catch
                {
                    // If any of the three fails to parse, e.g. an empty string from DBNull, all
                    // three are copied as raw text, replacing values already set above. For
                    // example, a result of "-1" with an empty target prints "-1", not "0".
                    TempRowNew["Current_Result"] = theRow["CURRENT_RESULT"].ToString();
                    TempRowNew["ItemTarget"] = theRow["ItemTarget"].ToString();
                    TempRowNew["ItemSD"] = theRow["ItemSD"].ToString();
                }
                TempRowNew["ItemUnit"] = theRow["ItemUnit"];
                TempRowNew["Item_Code"] = theRow["ITEM_CODE"];
                TempRowNew["ItemRange"] = theRow["ItemRange"];
                TempRowNew["ItemSDFlag"] = theRow["LIMIT_FLG"];
                TableTemp.Rows.Add(TempRowNew);

            }
            return TableTemp;
        }

        /// <summary>
        /// 建立打印用的表头
        /// </summary>
        private DataTable MakeTodayQCHead(params string[] values)
        {
            DataTable TableTemp = new DataTable("TodayQCHead");
            DataColumn DataColumnTestDate = new DataColumn("TestDate", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnTestDate);
            DataColumn DataColumnInstrument = new DataColumn("Instrument", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnInstrument);
            DataColumn DataColumnSAMPLE_ID = new DataColumn("SAMPLE_ID", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnSAMPLE_ID);
            DataColumn DataColumnTEST_TIME = new DataColumn("TEST_TIME", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnTEST_TIME);
            DataColumn DataColumnLOT_NO = new DataColumn("LOT_NO", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnLOT_NO);
            DataColumn DataColumnTEST_TYPE = new DataColumn("TEST_TYPE", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnTEST_TYPE);
            DataColumn DataColumnVALID_FLG = new DataColumn("VALID_FLG", System.Type.GetType("System.String"));
            TableTemp.Columns.Add(DataColumnVALID_FLG);
            DataRow TempRowNew = TableTemp.NewRow();

            // values must hold at least seven strings in column order: test date, instrument,
            // sample ID, test time, lot number, test type and valid flag. Fewer throws
            // IndexOutOfRangeException, and extra entries are ignored.
            for (int iCount = 0; iCount <= 6; iCount++)
            {
                TempRowNew[iCount] = values[iCount];
            }
            TableTemp.Rows.Add(TempRowNew);
            return TableTemp;
        }

		#endregion
		/// <summary>
		/// 打印失控记录表
		/// </summary>
		/// <param name="inTEST_GROUP">工作单位ID</param>
		/// <param name="inSAMPLE_ID">样本号</param>
		/// <param name="inTestDate">测定日期</param>
		/// <param name="inTEST_TIME">测定时间</param>
		/// <param name="inInstrument">仪器ID</param>
		/// <param name="inItemCodes">报表项目代码</param>
		/// <param name="inShowEnable">预览可用标识</param>
		/// <returns>打印字符串0成功</returns>
        public string PrintQC_LoseCtl(string inTEST_GROUP, string inSAMPLE_ID, string inTestDate, string inTEST_TIME, string inInstrument, string[] inItemCodes, int inShowEnable)
		{
			string RetErrNo="0";
			try
			{
				//建立报表
				DataSet dsReport=new DataSet();
				dsReport=FillData_QC_Losectl(inTEST_GROUP,inSAMPLE_ID,inTestDate,inTEST_TIME,inInstrument,inItemCodes);
				if (dsReport!=null)
				{
					string sPageID="-13";  
					string sReportPath="Report_LoseQC.rpt";
					string sDefaultPrinter="";
                    // The page ID comes back through sPageID and then picks the page settings
                    // below; the literal path set above is overwritten by this call.
                    GetPrinterAndReport(Convert.ToInt32(sPageID), out sDefaultPrinter, out sReportPath, out sPageID);

					sReportPath=ReportPath+sReportPath;
					if (File.Exists(sReportPath))
					{
						//获得页面纸张参数
						string sPageSize="";
						string sPageWidth="";
						string sPageHeight="";
						string sPageOrientation="";
						GetPageInfo(sPageID,out sPageSize,out sPageWidth,out sPageHeight,out sPageOrientation);
						
						//打印加载成功
						Report report=new Report();
						// inShowEnable is forwarded as previewReport's last argument, and the code
						// it returns becomes this method's result.
						RetErrNo=report.previewReport(sReportPath,dsReport,sDefaultPrinter,sPageSize,sPageHeight,sPageWidth,sPageOrientation,inShowEnable);
						report.Dispose();
					}
					else
					{
						//报表路径不存在
						RetErrNo="82001";
					}
				}
				else
				{
					//没有建立数据源
					RetErrNo="82002";
				}

				// If dsReport were null the 82002 branch would be reached and this call would
				// throw, so the caller would get an exception message instead of "82002".
				dsReport.Dispose();
				return RetErrNo;
			}
			catch(Exception myException)
			{
				return myException.Message;
			}
		}

		/// <summary>
		/// 填充失控数据集
		/// </summary>
		private DataSet FillData_QC_Losectl(string inTEST_GROUP,string inSAMPLE_ID,string inTestDate,string inTEST_TIME,string inInstrument,string[] inItemCodes)
		{
			// One parameterized query joins TB_QC_RPT_LOSECONTROL to TB_TEST_GROUP and TB_OPERATOR
			// in the WHERE clause, so out-of-control rows whose group or recorder has no matching
			// row are left out.
			DataSet oDataSet=new DataSet();
			string sql="";
			// sda still holds the parameters of its previous query, so they are cleared before the
			// first AddWithValue.
			sda.SelectCommand.Parameters.Clear();
			sql+=" Select ";
			sql+=" TB_QC_RPT_LOSECONTROL.*,TB_TEST_GROUP.NAME GROUPNAME, TB_OPERATOR.NAME  OPERATORNAME";
			sql+=" From ";
			sql+=" TB_QC_RPT_LOSECONTROL,TB_TEST_GROUP,TB_OPERATOR";
			sql+=" Where";
			sql+=" TB_QC_RPT_LOSECONTROL.SAMPLE_ID=@SampleId";
			sda.SelectCommand.Parameters.AddWithValue("@SampleId", inSAMPLE_ID ?? "");
			sql+=" AND TB_QC_RPT_LOSECONTROL.TEST_DATE=@TestDate";
			sda.SelectCommand.Parameters.AddWithValue("@TestDate", inTestDate ?? "");
			sql+=" AND TB_QC_RPT_LOSECONTROL.TEST_TIME=@TestTime";
			sda.SelectCommand.Parameters.AddWithValue("@TestTime", inTEST_TIME ?? "");
			sql+=" AND TB_QC_RPT_LOSECONTROL.TEST_GROUP=@TestGroup";
			sda.SelectCommand.Parameters.AddWithValue("@TestGroup", inTEST_GROUP ?? "");
			sql+=" AND TB_QC_RPT_LOSECONTROL.CREATOR=@Creator";
			// The instrument argument is matched against the CREATOR column.
			sda.SelectCommand.Parameters.AddWithValue("@Creator", inInstrument ?? "");
			sql+=" AND TB_QC_RPT_LOSECONTROL.TEST_GROUP=TB_TEST_GROUP.GROUP_ID";
			sql+=" AND TB_QC_RPT_LOSECONTROL.RECORDER=TB_OPERATOR.OPERATOR_ID";
			if (inItemCodes!=null)
			{
				sql+=" AND (";
				int iParam=0;
				foreach (string itemcode in inItemCodes)
				{
					// Each code gets its own numbered parameter, so two codes give
					// "ITEM_CODE=@ItemCode0 OR ITEM_CODE=@ItemCode1" once the trailing OR is cut.
					sql+=" TB_QC_RPT_LOSECONTROL.ITEM_CODE=@ItemCode"+iParam+" OR";
					sda.SelectCommand.Parameters.AddWithValue("@ItemCode"+iParam, itemcode ?? "");
					iParam++;
				}
				// Only the final OR is removed; the space before it stays, which SQL ignores.
				if (sql.EndsWith("OR")) sql=sql.Substring(0,sql.Length-2);
				sql+=")";
			}
			sql+=" order by TB_QC_RPT_LOSECONTROL.item_code,TB_QC_RPT_LOSECONTROL.test_date ASC";
			sda.SelectCommand.CommandText=sql;
			// Out-of-control rows land in a table named TB_QC_RPT_LOSECONTROL, ordered by item
			// code and then test date.
			sda.Fill(oDataSet,"TB_QC_RPT_LOSECONTROL");
			string LOT_NO="";

			// Without item codes, no target parameters are fetched and the set holds only the
			// out-of-control table.
			if (inItemCodes==null)
			{
				return oDataSet;
			}

			//根据参数ID取目标参数
			foreach (string itemcode in inItemCodes)
			{
				//取批号
				DataRow[] Rows=oDataSet.Tables["TB_QC_RPT_LOSECONTROL"].Select("ITEM_CODE='"+itemcode+"'");
				// The lot number comes from the first out-of-control row for the item, and an item
				// with no row is queried with an empty lot number.
				if (Rows.Length>0)
				{
					LOT_NO=Rows[0]["LOT_NO"].ToString();
				}
				else
				{
					LOT_NO="";
				}

				sql="";
                sql += "select TB_QC_SAMPLE_ITEM_PARAMETER.* from TB_QC_SAMPLE_ITEM_PARAMETER ";
                sql += "WHERE LOT_NO=@LotNo";
                sql += " AND ITEM_CODE=@ItemCode";
				sda.SelectCommand.CommandText=sql;
				// Dropping the previous pass's parameters first means each pass binds only its own
				// lot and item values.
				sda.SelectCommand.Parameters.Clear();
				sda.SelectCommand.Parameters.AddWithValue("@LotNo", LOT_NO);
				sda.SelectCommand.Parameters.AddWithValue("@ItemCode", itemcode ?? "");
				// Fill with an existing table name appends rows, so TB_QC_SAMPLE_ITEM_PARAMETER
				// ends up holding the parameters of every listed item in one table.
				sda.Fill(oDataSet,"TB_QC_SAMPLE_ITEM_PARAMETER");
			}
			
			return oDataSet;
		}

		/// <summary>
		/// 报表内打印
		/// </summary>
		/// <param name="dtQCResult">质控结果</param>
		/// <param name="dtQCParameter">质控项目参数目标，原始数据统计结果</param>
		/// <param name="dtImage">图</param>
		/// <param name="Creator">星期填写人</param>
		/// <param name="ParameterType">数据类型：初始值质控参数/PDT质控参数</param>
		/// <param name="SearchStart">开始日期</param>
		/// <param name="SearchEnd">结束日期</param>
		public bool PrintQCReport(DataTable dtQCResult,DataTable dtQCParameter,DataTable dtImage, string Creator,int ParameterType,string SearchStart,string SearchEnd,int ShowEnable)
		{
			// The result is true only when previewReport answers "0". A null data set, any other
			// code or any exception gives false, and the error code is not passed on.
			try
			{
				DataSet DTSet=new DataSet();

				//填充产生数据集
				DTSet=FillQCData(dtQCResult,dtQCParameter,dtImage,Creator,ParameterType,SearchStart,SearchEnd);

				if (DTSet!=null)
				{
					//取得报表路径
					string sReportPath="";
					string Printer="";				
					string sPageID="";
                    // Report type -3 selects the control chart template and printer; the page ID
                    // returned picks the page settings.
                    GetPrinterAndReport(-3, out Printer, out sReportPath, out sPageID);
					sReportPath=ReportPath+sReportPath;

                    Report report = new Report();	
					//获得页面纸张参数
					string PageSize;
					string PageWidth;
					string PageHeight;
					string PageOrientation;
					// The page ID returned by GetPrinterAndReport selects the paper size, width,
					// height and orientation passed to the preview.
					GetPageInfo(sPageID,out PageSize,out PageWidth,out PageHeight,out PageOrientation);
					string RetErrNO=report.previewReport(sReportPath,DTSet,Printer,PageSize,PageHeight,PageWidth,PageOrientation,ShowEnable);
					if (RetErrNO!="0")
					{
						return false;
					}
                    return true;
				}
				else
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 创建表，为报表提供数据
		/// </summary>
		private DataSet FillQCData(DataTable dtQCResult,DataTable dtQCParameter,DataTable dtImage, string Creator,int ParameterType,string SearchStart,string SearchEnd)
		{
			// CreateQCDataTable must run first, because the loop writes into its tables by name.
			// Errors show a message box, and the partly filled DataSet is still returned, so the
			// result is never null.
			DataSet DTSet=new DataSet();
			try
			{
				//1--创建表
				CreateQCDataTable(DTSet);
			
				//2--添加图
				DTSet.Tables.Add(dtImage);	
			
				//3--添加数据
				string LotNo;
				string ItemCode;
				string QCType;
				double SD;
				double AV;
				string DateSeq;
				string DataRes;
				foreach (DataRow TempRow in dtQCResult.Rows)
				{
					LotNo=TempRow["LOT_NO"].ToString();
					ItemCode=TempRow["ITEM_CODE"].ToString();
					QCType="";
				
					//3.1-添加通用信息
					AddOneRowCommonData(DTSet.Tables["TB_QC_COMMOND_DATA"],LotNo,ItemCode,ParameterType,Creator,SearchStart,SearchEnd,dtQCParameter,out QCType,out SD,out AV);
				
					//3.2-添加质控结果
					for(int i=2;i<dtQCResult.Columns.Count-2;i++)
					{
						DateSeq=dtQCResult.Columns[i].ColumnName;
						DataRes=TempRow[i].ToString();
						// Empty cells, including DBNull, whose ToString is empty, produce no row.
						// RESULT is a Double column, so text that is not a number throws on
						// assignment and ends the fill through the catch.
						if (DataRes!="")
						{
							DataRow OneDataRow=DTSet.Tables["TB_QC_RESULT"].NewRow();
							OneDataRow["LOT_NO"]=LotNo;
							OneDataRow["ITEM_CODE"]=ItemCode;
							OneDataRow["DATE_SEQ"]=DateSeq;
							OneDataRow["RESULT"]=DataRes;
						
							DTSet.Tables["TB_QC_RESULT"].Rows.Add(OneDataRow);
						}
					}
				}		
         	
			}
			catch(Exception e)
			{
				System.Windows.Forms.MessageBox.Show(e.Message);
			}
			return DTSet;
		}

		/// <summary>
		/// 添加一行公共数据
		/// </summary>
		private void AddOneRowCommonData(DataTable dt,string LotNo,string ItemCode,int ParameterType,string Creator,string SearchStart,string SearchEnd,DataTable dtQCParameter,out string QCType,out double SD,out double AV)
		{
			//1--取质控品有关信息
			string QCSource;
			DateTime ValidDate;
			// QCType comes from the lot lookup, while SD, AV and the item name come from
			// dtQCParameter; when no parameter row matches, they stay 0, 0 and empty.
			GetQCSourceAndVD(LotNo,out QCSource,out ValidDate,out QCType);
			//获得SD\AV项目名称
			string ItemName;
			GetAVSD(ParameterType,dtQCParameter, LotNo,ItemCode,out SD,out AV,out ItemName);
				
			DataRow OneDataRow=dt.NewRow();
			OneDataRow["LOT_NO"]=LotNo;
			OneDataRow["ITEM_CODE"]=ItemCode;
			OneDataRow["HOSPITAL_NAME"]=HospitalName;			
			OneDataRow["ITEM_NAME"]=ItemName;
			// CREATOR shows the instrument name looked up with the Creator ID, and an ID with no
			// row throws inside GetInstrumentName.
			OneDataRow["CREATOR"]=GetInstrumentName(Creator);			
			// START_DATE and END_DATE are DateTime columns, so the strings are converted on
			// assignment, and one that cannot be parsed throws.
			OneDataRow["START_DATE"]=SearchStart;
			OneDataRow["END_DATE"]=SearchEnd;
			OneDataRow["QC_SOURCE"]=QCSource;
			OneDataRow["VALID_DATE"]=ValidDate;

			OneDataRow["QC_TYPE"]=QCType;
				
			OneDataRow["AV_Value"]=AV;
			OneDataRow["SD_Value"]=SD;
				
			dt.Rows.Add(OneDataRow);
		}
		
		/// <summary>
		/// 创建表
		/// </summary>
		private void CreateQCDataTable(DataSet DTSet)
		{
			//1--公共数据
			DataTable CommonDataTable=new DataTable("TB_QC_COMMOND_DATA");
			// TB_QC_COMMOND_DATA and TB_QC_RESULT are the names FillQCData and AddOneRowCommonData
			// index, so the names and column lists must stay in step with them.
			CommonDataTable.Columns.Add(new DataColumn("LOT_NO", System.Type.GetType("System.String")));
			CommonDataTable.Columns.Add(new DataColumn("ITEM_CODE", System.Type.GetType("System.String")));
			CommonDataTable.Columns.Add(new DataColumn("HOSPITAL_NAME", System.Type.GetType("System.String")));
			CommonDataTable.Columns.Add(new DataColumn("ITEM_NAME", System.Type.GetType("System.String")));
			CommonDataTable.Columns.Add(new DataColumn("CREATOR", System.Type.GetType("System.String")));		
			CommonDataTable.Columns.Add(new DataColumn("START_DATE", System.Type.GetType("System.DateTime")));		
			CommonDataTable.Columns.Add(new DataColumn("END_DATE", System.Type.GetType("System.DateTime")));		
			CommonDataTable.Columns.Add(new DataColumn("QC_SOURCE", System.Type.GetType("System.String")));		
			CommonDataTable.Columns.Add(new DataColumn("VALID_DATE", System.Type.GetType("System.DateTime")));		

			//增加质控类型字段
			CommonDataTable.Columns.Add(new DataColumn("QC_TYPE", System.Type.GetType("System.String")));

			//AV/SD值
			CommonDataTable.Columns.Add(new DataColumn("AV_Value", System.Type.GetType("System.Double")));
			CommonDataTable.Columns.Add(new DataColumn("SD_Value", System.Type.GetType("System.Double")));
			DTSet.Tables.Add(CommonDataTable);

			//2--质控结果
			DataTable ResultDataTable=new DataTable("TB_QC_RESULT");
			ResultDataTable.Columns.Add(new DataColumn("LOT_NO", System.Type.GetType("System.String")));
			ResultDataTable.Columns.Add(new DataColumn("ITEM_CODE", System.Type.GetType("System.String")));
			ResultDataTable.Columns.Add(new DataColumn("DATE_SEQ", System.Type.GetType("System.String")));
			// RESULT is typed Double, so result text is converted when each row is filled.
			ResultDataTable.Columns.Add(new DataColumn("RESULT", System.Type.GetType("System.Double")));
			DTSet.Tables.Add(ResultDataTable);
		}

		/// <summary>
		/// 得到标准差和目标值
		/// </summary>
		private bool GetAVSD(int IsOri,DataTable dtQCParameter, string LotNo,string ItemCode,out double SD,out double AV,out string ItemName)
		{
			SD=0;
			AV=0;
			ItemName="";

			// Rows must match lot, item and a PARAMETER_TYPE equal to IsOri, and only the first
			// match is used. For example, IsOri 1 adds "PARAMETER_TYPE=1" to the filter. The lot
			// and item are quoted into the filter text as given.
			DataRow[] DRs=dtQCParameter.Select("LOT_NO = '"+LotNo+"' and ITEM_CODE = '"+ItemCode+"' AND PARAMETER_TYPE="+IsOri);
			if (DRs.Length!=0)
			{
				string sSD=DRs[0]["SD"].ToString();
				string sAV=DRs[0]["AV"].ToString();
				ItemName=DRs[0]["ITEM_NAME"].ToString();

				// A value that isNumeric rejects, including an empty one, leaves SD or AV at 0;
				// the method returns true whether or not a row matched.
				if (isNumeric(sSD))
					SD=double.Parse(sSD);
				if (isNumeric(sAV))
					AV=double.Parse(sAV);
			}

			return true;
		}
	}
}
