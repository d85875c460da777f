/*
 * Builds ADO.NET DataSets for laboratory reports and passes them with a template file under
 * ReportPath to Report.previewReport, returning its status string. The public Print methods each
 * call a Fill or Make helper to query the database or reshape caller data, add a header or
 * parameter table, look up the template and page settings, and then preview. Queries go through
 * the shared adapter sda, except in FillBioReport, which uses its own adapter on the same
 * connection. The constructor must run before any Print call because it wires the adapter to the
 * connection and sets HospitalName, which every header table uses.
 */
using Evnerix.Laboman.LabomanDOTNET.Report;
using System;
using System.Data;
using System.Data.SqlClient;
namespace Evnerix.Laboman.LabomanDOTNET.Report
{
	/// <summary>
	/// 预览各种报告的类
	/// </summary>
	public partial class PrepareReport
	{

		/// <summary>
		/// Connection supplied by the caller and used by every query here; no method in this class
		/// closes or disposes it.
		/// </summary>
		private SqlConnection sqlConn;
		/// <summary>
		/// Adapter shared by the instance methods: each query overwrites SelectCommand.CommandText
		/// before filling, so one instance can serve only one query at a time.
		/// </summary>
		private SqlDataAdapter sda;
		/// <summary>
		/// Relative folder, so template paths resolve against the process's current directory, not
		/// against the assembly's location.
		/// </summary>
		private const string ReportPath = ".\\ReportSource\\";		//报告路径
		private const int TableCount = 28;				//数据集的table个数
		private string TerminalCode;

		/// <summary>
		/// Read at query time by FillBioReport and FillMicroSumData: with "1" both add a non-empty
		/// NAME filter, and any other value adds nothing.
		/// </summary>
		public string strPrintNameFlg = "1";              //是否打印姓名为空的样本 0 打印 1 不打印

 		/// <summary>
 		/// Wires the shared adapter to the connection, then fills HospitalName from
 		/// GetSystemParameter("HOSPITAL_NAME") and TerminalCode from GetTerminalCode.
 		/// </summary>
 		public PrepareReport(SqlConnection sqlConn)
		{
			this.sqlConn = sqlConn;
			sda = new SqlDataAdapter();
			sda.SelectCommand = new SqlCommand();
			sda.SelectCommand.Connection = this.sqlConn;
			HospitalName=GetSystemParameter("HOSPITAL_NAME");
			TerminalCode=GetTerminalCode();
		}

		/// <summary>
		/// Same adapter setup as the other constructor, but it takes the hospital name from the
		/// caller and does no lookup, so TerminalCode keeps its default null.
		/// </summary>
		public PrepareReport(SqlConnection sqlConn,string hospital)
		{
			this.sqlConn = sqlConn;
			sda = new SqlDataAdapter();
			sda.SelectCommand = new SqlCommand();
			sda.SelectCommand.Connection = this.sqlConn;
			HospitalName=hospital;
		}

		/// <summary>
		/// Releases only the shared adapter; the connection stays with the caller.
		/// </summary>
		public void Dispose()
		{
			if( sda != null )
				sda.Dispose();
		}

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		private static string EscapeSql(string value)
		{
			// Doubles each single quote so the value can sit inside a quoted SQL literal, for
			// example a'b becomes a''b; null stays null.
			return value == null ? null : value.Replace("'", "''");
		}

		#region 打印培养鉴定结果统计
		/// <summary>
		/// Previews the organism-result statistics template Bio_StatReport1.rpt from the caller's
		/// result table plus a one-row STAT_INFO title table; iShow is not forwarded, and the
		/// preview always gets 0 as its last argument.
		/// </summary>
		public string PrintBioSta(DataTable dt, string[] strSearchCon, int iShow)
		{
			string rtn="0";
			DataSet data=new DataSet();
			data=FillBioSta( dt,strSearchCon);

			Report printReport = new Report();
			string rptFullName = "Bio_StatReport1.rpt";
			string rptTableName = "";
			rptFullName = ReportPath + rptFullName;
			string printerName = "";
			string zoomText = "";

			// Table name, printer, orientation, paper and zoom are all empty, so the template's
			// own settings decide the output; the returned string is passed straight back.
			rtn=printReport.previewReport(rptFullName, data, rptTableName, printerName, "", "", zoomText, 0);
			printReport.Dispose();
			data.Dispose();
			return rtn;
		}

		/// <summary>
		/// Returns a DataSet holding a copy of the search result and a STAT_INFO row; strSearchCon
		/// needs at least five elements (start date, end date, result type, sample type, search
		/// type).
		/// </summary>
		private DataSet FillBioSta(DataTable dtSearchResult, string[] strSearchCon)
		{
			DataSet ds=new DataSet();
			// A DataTable can belong to only one DataSet, so the caller's table is copied instead
			// of being added directly.
			DataTable dtContent = dtSearchResult.Copy();
			ds.Tables.Add(dtContent);

			//统计报告的参数
			DataTable dtTitle=new DataTable("STAT_INFO");
			dtTitle.Columns.Add("HOSPITAL_NAME");
			dtTitle.Columns.Add("START_DATE");
			dtTitle.Columns.Add("END_DATE");
			dtTitle.Columns.Add("RESULT_TYPE");
			dtTitle.Columns.Add("SAMPLE_TYPE");
			dtTitle.Columns.Add("SEARCH_TYPE");
			dtTitle.Columns.Add("REPORT_NAME");

			//增加报告名称，因为报告名称不能固定
			string strReportName="";
			// Search type "1" or "2" gets the title "阴阳性统计"; any other value, including empty,
			// gets "细菌结果统计".
			if(strSearchCon[4]=="1"||strSearchCon[4]=="2")
                strReportName = "阴阳性统计";
			else
				strReportName="细菌结果统计";

			DataRow dtRow=dtTitle.NewRow();
			dtRow["HOSPITAL_NAME"]=HospitalName	;
			dtRow["START_DATE"]=strSearchCon[0];
			dtRow["END_DATE"]=strSearchCon[1];
			dtRow["RESULT_TYPE"]=strSearchCon[2];
			dtRow["SAMPLE_TYPE"]=strSearchCon[3];
			dtRow["SEARCH_TYPE"]=strSearchCon[4];
			dtRow["REPORT_NAME"] = strReportName;
			dtTitle.Rows.Add(dtRow);

			ds.Tables.Add(dtTitle);
			dtTitle.Dispose();
			dtContent.Dispose();
			return ds;
		}
		/// <summary>
		/// 统计信息的报告预览,药敏统计
		/// </summary>
		/// <param name="strSearchCon"></param>
		/// <returns>"0":成功,否则返回出错原因</returns>
		public string PrintBioSta2( DataTable dt,string[] strSearchCon,int iShow)
		{
			// Same flow as PrintBioSta, but with template Bio_StatReport2.rpt and FillBioSta2,
			// where the caller supplies the report title.
			string rtn = "0";
			DataSet data = new DataSet();
			data = FillBioSta2( dt, strSearchCon);

			Report printReport = new Report();
			string rptFullName = "Bio_StatReport2.rpt";
			string rptTableName = "";
			rptFullName = ReportPath + rptFullName;
			string printerName = "";
			string zoomText = "";

			rtn = printReport.previewReport(rptFullName, data, rptTableName, printerName, "", "", zoomText, 0);
			printReport.Dispose();
			data.Dispose();
			return rtn;
		}

		/// <summary>
		/// Like FillBioSta, but REPORT_NAME comes from strSearchCon[5], so the array needs at least
		/// six elements or an IndexOutOfRangeException is thrown.
		/// </summary>
		private DataSet FillBioSta2(DataTable dtSearchResult, string[] strSearchCon)
		{
			DataSet ds = new DataSet();
			DataTable dtContent = dtSearchResult.Copy();
			ds.Tables.Add(dtContent);

			//统计报告的参数
			DataTable dtTitle = new DataTable("STAT_INFO");
			dtTitle.Columns.Add("HOSPITAL_NAME");
			dtTitle.Columns.Add("START_DATE");
			dtTitle.Columns.Add("END_DATE");
			dtTitle.Columns.Add("RESULT_TYPE");
			dtTitle.Columns.Add("SAMPLE_TYPE");
			dtTitle.Columns.Add("SEARCH_TYPE");
			dtTitle.Columns.Add("REPORT_NAME");

			DataRow dtRow = dtTitle.NewRow();
			dtRow["HOSPITAL_NAME"] = HospitalName;
			dtRow["START_DATE"] = strSearchCon[0];
			dtRow["END_DATE"] = strSearchCon[1];
			dtRow["RESULT_TYPE"] = strSearchCon[2];
			dtRow["SAMPLE_TYPE"] = strSearchCon[3];
			dtRow["SEARCH_TYPE"] = strSearchCon[4];
			dtRow["REPORT_NAME"] = strSearchCon[5];
			dtTitle.Rows.Add(dtRow);

			ds.Tables.Add(dtTitle);
			dtContent.Dispose();
			dtTitle.Dispose();
			return ds;
		}
		#endregion

		#region 统计报告查询结果
		//统计报告查询结果
		/// <summary>
		/// 统计信息的报告预览
		/// </summary>
		/// <param name=""></param>
		/// <returns>"0":成功,否则返回出错原因</returns>
		public string PrintStatisticReport(DataSet sqlDS, int dateType, string date1, string date2,
			string groupID, string groupText, int validateType,
			int classType, string patientType, string patientText, int printType)
		{
			// "0" is the success value; a missing template yields "81001" and an exception yields
			// its message.
			string reVal = "0";

			try
			{
				DataSet data = new DataSet();

				//报告模板名
				string strReportName = "StatisticDetailReport.rpt";
				//数据集中报告名
				string strDBRepName = "";
				string strPageName = "";//界面标识
				// strPageName is set to empty just above, so this branch goes to
				// GetPrinterAndReport(-14, ...), which supplies the dataset table name, the
				// template name and the page id used for GetPageInfo.
				if (strPageName != "")
				{
					strReportName = GetPagePath(strPageName);
				}
				else
				{
					GetPrinterAndReport(-14, out strDBRepName, out strReportName, out strPageName);
				}
				//获取报告参数表
				data.Tables.Add(MakeParamTable(dateType, date1, date2, groupText, validateType, classType, patientText));
				//获取报告头表Header
				data.Tables.Add(MakeHospitalInfoTable());

				//获取报告正式内容
				data.Tables.Add(MakeTB_RESULT_LIST1(sqlDS, printType));

				//报告模板路径
				strReportName = ReportPath + strReportName;

				// Checks the full relative path before previewing; when the file is absent, no
				// Report object is created and "81001" is returned.
				if (System.IO.File.Exists(strReportName))
				{
					Report printReport = new Report();

					//报告打印相关属性
					string strPrinter = "", strPaper = "", strOrientation = "", strZoomText = "";
					//获取本界面对应的打印机、报告打印方向、纸张、缩放参数
					GetPageInfo(strPageName, out strPrinter, out strPaper, out strOrientation, out strZoomText);
					//打印报告，进行打印设置后返回值
					reVal = printReport.previewReport(strReportName, data, strDBRepName,
									strPrinter, "", "",
									strZoomText, 0);
					// Returns whatever previewReport reports; orientation and paper are read by
					// GetPageInfo but passed as empty strings.
					return reVal;
				}
				else
				{
					return "81001";//无报告模板
				}

			}
			catch (System.Exception e1)
			{
                
				// Any failure while building tables, looking up settings or previewing becomes a
				// returned message string rather than a thrown exception.
				return e1.Message;
			}
		}
		#endregion

		#region

		/// <summary>
		/// 统计信息的报告,添加参数表,用于类构造透视表
		/// </summary>
		/// <param name=""></param>
		/// <returns></returns>
		private DataTable MakeParamTable(int dateType,string date1, string date2,
			string groupText, int validateType,
			int classType, string patientText)
		{
			// Builds the one-row ParamTable of six string columns (TestDay, CheckDay, TestGroup,
			// ValidateType, ClassType, PatientText) that describes the statistic's search
			// conditions in readable text.
			DataTable dtTemp=new DataTable("ParamTable");
			
			//检验日期、审核日期、起始检验日期、终止检验日期、（起始审核日期）、终止审核日期
			DataColumn testDayCol=new DataColumn("TestDay",Type.GetType("System.String"));
			dtTemp.Columns.Add(testDayCol);
			//检验日止，（审核日止）
			DataColumn checkDayCol=new DataColumn("CheckDay",Type.GetType("System.String"));
			dtTemp.Columns.Add(checkDayCol);

			//检验组标识
			DataColumn testGroupCol=new DataColumn("TestGroup",Type.GetType("System.String"));
			dtTemp.Columns.Add(testGroupCol);

			//审核类型：0为样本审核，1为检验审核
			DataColumn validateTypeCol=new DataColumn("ValidateType",Type.GetType("System.String"));
			dtTemp.Columns.Add(validateTypeCol);

			//病区/科室类型：0为无分类，1为病区，2为科室
			DataColumn classTypeCol=new DataColumn("ClassType",Type.GetType("System.String"));
			dtTemp.Columns.Add(classTypeCol);
			
			//病人属性
			DataColumn patientTextCol=new DataColumn("PatientText",Type.GetType("System.String"));
			dtTemp.Columns.Add(patientTextCol);

			DataRow dtRow=dtTemp.NewRow();
			// Seeds the first five columns with date1; each of them is then assigned again by the
			// lines that follow.
			for(int i=0;i<5;i++)
				dtRow[i]=date1;
			// Example: dateType 0, date1 A and date2 B give TestDay "按检验日期统计" and CheckDay "A～B";
			// any nonzero dateType gives "按审核日期统计".
			dtRow[0]=(dateType==0)?"按检验日期统计":"按审核日期统计";
			dtRow[1]=date1+"～"+date2;
			dtRow[2]=groupText;

			dtRow[3]=(validateType==0)?"采样审核申请信息":"检验申请信息";
			dtRow[4]="";
			// ClassType stays empty unless classType is 1 or 2; for example, classType 3 leaves it
			// empty.
			if(classType==1)
				dtRow[4]="病区分类";
			else if(classType==2)
				dtRow[4]="科室分类";

			//报告条件中病人属性
			dtRow[5]=patientText;
			// Exactly one row is added, so the report reads its condition text from row 0.
			dtTemp.Rows.Add(dtRow);
			return dtTemp;
		}
		#endregion

		#region 打印细菌报告
		/// <summary>
		/// 细菌报告的报告预览
		/// </summary>
		/// <param name="SampleID"></param>
		/// <param name="SampleCode"></param>
		/// <param name="TestDate"></param>
		/// <param name="TestGroup"></param>
        /// <returns>"0":成功,否则返回出错原因</returns>
		public string Print_BioReport(string[] SampleIDs, string[] SampleCodes, string[] TestDates, string[] TestGroups,
			int ShowEnable)
		{
			// Uses PrintFlg "1", which FillBioReport treats as no patient-type restriction; only
			// "0" adds one.
			return Print_BioReport(SampleIDs, SampleCodes, TestDates, TestGroups, ShowEnable, "1");
		}

		/// <summary>
		/// Gathers report data for each sample in turn, merges it into one DataSet and previews it
		/// once with the page settings from GetPrinterAndReport(-8, ...).
		/// </summary>
		public string Print_BioReport(string[] SampleIDs, string[] SampleCodes, string[] TestDates, string[] TestGroups,
			int ShowEnable, string PrintFlg)
		{
			string rtn = "0";
			DataSet data=new DataSet ();

			// SampleCodes, TestDates and TestGroups are indexed in parallel with SampleIDs, so
			// each must be at least as long as SampleIDs.
			for(int i=0;i<SampleIDs.Length;i++)
			{
				DataSet ds=new DataSet ();
				ds = FillBioReport(SampleIDs[i],SampleCodes[i],TestDates[i],TestGroups[i],PrintFlg);
				if(ds!=null)
				{
					// Merge combines tables with the same name, so rows from every sample collect
					// in shared tables such as TB_TODAY_TEST_INFO; samples with no matching test
					// info return null and are skipped.
					data.Merge(ds);
					ds.Dispose();
				}
			}
			// data is always non-null here; it has no tables only when every sample was skipped,
			// which yields "82004".
			if(data!=null && data.Tables.Count > 0)
			{
				// When tables exist but this one has no rows, nothing is previewed and "0" is
				// returned.
				if (data.Tables["TB_TODAY_TEST_INFO"].Rows.Count > 0)
				{
					Report printReport = new Report();

					string rptFullPath = "", rptPageName = "";
					string rptTableName = "";
					//取得报告名称

					GetPrinterAndReport(-8, out rptTableName, out rptFullPath, out rptPageName);
					// The name returned by GetPrinterAndReport is a file name relative to
					// ReportPath.
					rptFullPath = ReportPath + rptFullPath; //报告模板路径

					// get Page information
					string PrinterName = "", PaperSize = "", Orientation = "", ZoomText = "";
					GetPageInfo(rptPageName, out PrinterName, out PaperSize, out Orientation, out ZoomText);

					// Unlike the statistic reports, this preview passes orientation, paper size
					// and ShowEnable through.
					rtn = printReport.previewReport(rptFullPath, data, rptTableName, PrinterName, Orientation, PaperSize, ZoomText, ShowEnable);
					printReport.Dispose();
				}
			}
			else rtn = "82004";
			// Disposes the merged set after previewing, so previewReport must have finished using
			// it by then.
			if(data!=null)data.Dispose();
			
			return rtn;
		}

		/// <summary>
		/// Empty PrintCon means no patient-type restriction.
		/// </summary>
		private DataSet FillBioReport(string SampleID,string SampleCode,string TestDate,
									  string TestGroup)
		{
			return FillBioReport(SampleID, SampleCode, TestDate, TestGroup, "");
		}
		
		/// <summary>
		/// 细菌报告的报告配置各个表数据源
		/// </summary>
		/// <param name="SampleCode"></param>
		/// <param name="TestGroup"></param>
		/// <param name="TestDate"></param>
		/// <param name="SampleID"></param>
		/// <returns></returns>
		private DataSet FillBioReport(string SampleID,string SampleCode,string TestDate,
									  string TestGroup, string PrintCon)
		{
			// Returns null when no test-info row matches; otherwise it returns test info, process
			// status, organism results, antibiotic results and a header table for one sample.
			DataSet data=new DataSet ();	
			// Local adapter hides the instance field sda inside this method; both use the same
			// connection.
			SqlDataAdapter sda=new SqlDataAdapter ();
			sda.SelectCommand = new SqlCommand ();
			sda.SelectCommand.Connection=sqlConn;

			bool bToday = true;

			//获取检验信息，是否初次检验
			string sqlCmd = "select LEN(SAMPLE_ID) AS REPORT_FLG,TB_GENERAL_ITEM_PROPERTY.NAME AS ORDER_ITEM,TB_TODAY_TEST_INFO.* "
				          +" from TB_TODAY_TEST_INFO "
				          +" LEFT JOIN TB_GENERAL_ITEM_PROPERTY ON TB_GENERAL_ITEM_PROPERTY.ITEM_CODE=TB_TODAY_TEST_INFO.ORDER_ITEM "
				          +" where SAMPLE_CODE= '" + EscapeSql(SampleCode) + "' "
						  +" AND SAMPLE_ID= '" + EscapeSql(SampleID) + "' "
						  +" AND TEST_DATE= '" + EscapeSql(TestDate) + "' "
						  +" AND TEST_GROUP= '" + EscapeSql(TestGroup) + "' ";

			// This uses the instance field rather than a parameter, as the caller set it.
			if (strPrintNameFlg == "1")
				sqlCmd += " AND (TB_TODAY_TEST_INFO.NAME<>'' AND TB_TODAY_TEST_INFO.NAME IS NOT null)"; //打印姓名为空的样本 0 打印空的 1 不打印空的

			// PrintCon "0" removes samples whose PATIENT_TYPE is '门诊' or '急诊'; any other value
			// keeps all patient types.
			if (PrintCon == "0")
			{
				sqlCmd += " AND PATIENT_TYPE<>'门诊'";
				sqlCmd += " AND PATIENT_TYPE<>'急诊'";
			}
			
			// IsInTodayTable decides from the finished query text whether the sample is still in
			// the today tables.
			if (!IsInTodayTable(sqlCmd))
			{
				// Replace rewrites every occurrence of TODAY in the text, so both
				// TB_TODAY_TEST_INFO and its column prefixes become TB_HISTORY_TEST_INFO.
				sqlCmd = sqlCmd.Replace("TODAY", "HISTORY"); //当日表中没有时查 HISTORY 表
				bToday = false;
			}

			sda.SelectCommand.CommandText = sqlCmd;
			// Results land in a table named TB_TODAY_TEST_INFO even when they come from the
			// history table, so the template sees one table name.
			ExecuteSQL( sda, data, "TB_TODAY_TEST_INFO");

			// Empty results, including those caused by the name or patient-type filters, end the
			// method before any other query runs.
			if (data.Tables["TB_TODAY_TEST_INFO"].Rows.Count <= 0)
			{
				return null;
			}

			//所有年龄真实化
			foreach (DataRow drData in data.Tables["TB_TODAY_TEST_INFO"].Rows)
				drData["REC_AGE"] = RealAge(drData["REC_AGE"].ToString());

			// bToday keeps the status query on the same today or history side as the test-info
			// query.
			string strStatus="TB_TODAY_TEST_STATUS";
			if(!bToday)strStatus="TB_HISTORY_TEST_STATUS";

			//查询检验流程信息
			sqlCmd=String.Concat("select sample_code,sample_id,test_date,test_group,valid_flg,order_memo,serialno,request_src,revise_type,",
				"revise_date,order_flg,order_date,sampling_flg,sampling_date,receive_flg,receive_date,input_flg,input_date,test_flg,test_time,validate_flg,validate_date,",
				"sp_flg,sp_executor,sp_date,record_add_date,spare_flg,",strStatus,".spare_mes,revisor.name as revisor ,ORDER_PERSON.name as ORDER_PERSON ,SAMPLER.name as sampler",
				",VALIDATOR.name as VALIDATOR,TESTER.name as tester ,receiver.name as receiver,input_user.name as input_user from ",strStatus,
				" left outer join tb_operator REVISOR on revisor.operator_id=",strStatus,".Revisor left join tb_operator ORDER_PERSON",
				" on ORDER_PERSON.operator_id=",strStatus,".ORDER_PERSON left join tb_operator SAMPLER on SAMPLER.operator_id=",strStatus,".SAMPLER",
				" left join tb_operator TESTER",
				" on tester.operator_id=",strStatus,".TESTER left join tb_operator RECEIVER on RECEIVER.operator_id=",strStatus,".RECEIVER",
				" left outer join tb_operator INPUT_USER",
				" on INPUT_USER.operator_id=",strStatus,".INPUT_USER left outer join tb_operator VALIDATOR",
				" on VALIDATOR.operator_id=",strStatus,".VALIDATOR where SAMPLE_CODE= '",EscapeSql(SampleCode),"' ",
				"AND SAMPLE_ID= '",EscapeSql(SampleID),"' ",
				"AND TEST_DATE= '",EscapeSql(TestDate),"' ",
				"AND TEST_GROUP= '",EscapeSql(TestGroup),"' ");
			sda.SelectCommand.CommandText=sqlCmd;

			// The status rows are stored as TB_TODAY_TEST_STATUS whichever source table was
			// queried.
			ExecuteSQL( sda, data, "TB_TODAY_TEST_STATUS");

			sqlCmd = "SELECT RESULT.NAME AS CURRENT_RESULT, BACT.*, TB_BIO_BACTERIA_ITEM.SHORTNAME AS BACT_SHORTNAME, " +
				" TB_BIO_BACTERIA_ITEM.ENGLISHNAME,TB_BIO_BACTERIA_ITEM.ENGLISHSHORTNAME FROM TB_BIO_BACT_RESULT BACT " +
				" LEFT JOIN TB_BIO_BACTERIA_ITEM ON BACT.BACT_CODE=TB_BIO_BACTERIA_ITEM.ITEM_CODE " +
				" LEFT JOIN TB_CODE_INFO RESULT ON RESULT.CLASS_ID='C17' AND RESULT.CODE=BACT.CURRENT_RESULT ";

			sqlCmd=sqlCmd+" WHERE BACT.SAMPLE_CODE='"+EscapeSql(SampleCode)+"'";
			sqlCmd=sqlCmd+" AND BACT.SAMPLE_ID='"+EscapeSql(SampleID)+"'";
			sqlCmd=sqlCmd+" AND BACT.TEST_DATE='"+EscapeSql(TestDate)+"'";
			sqlCmd=sqlCmd+" AND BACT.TEST_GROUP='"+EscapeSql(TestGroup)+"'";
			// Rows with BACT_CODE '6001' are left out of the organism table.
			sqlCmd=sqlCmd+" AND BACT_CODE<>'6001'";

			sda.SelectCommand.CommandText=sqlCmd;
			ExecuteSQL( sda, data, "TB_BIO_BACT_RESULT");

			//药敏结果查询：
				sqlCmd = "SELECT RESULT.NAME AS ADDT_RESULT,ANTI.*,TB_BIO_BACTERIA_ITEM.NAME AS BACT_NAME, " +
				" TB_BIO_BACTERIA_ITEM.SHORTNAME AS BACT_SHORTNAME, TB_BIO_ANTIBIOTICS_ITEM.SHORTNAME AS ANTI_SHORTNAME, " +
				" TB_BIO_ANTIBIOTICS_ITEM.ENGLISHNAME,TB_BIO_ANTIBIOTICS_ITEM.DOSAGE1, " +
				" TB_BIO_ANTIBIOTICS_ITEM.DOSAGE2, "
				+" TB_BIO_ANTIBIOTICS_ITEM.SUREM1, TB_BIO_ANTIBIOTICS_ITEM.SUREM2, TB_BIO_ANTIBIOTICS_ITEM.URINE1, " +
				 "TB_BIO_ANTIBIOTICS_ITEM.URINE2 FROM TB_BIO_ANTIBIOTICS_RESULT ANTI " +
				 "LEFT JOIN TB_CODE_INFO RESULT ON RESULT.CLASS_ID='C16' AND RESULT.CODE=ANTI.ADDT_RESULT " +
				 "LEFT JOIN TB_BIO_BACTERIA_ITEM ON ANTI.BACT_CODE=TB_BIO_BACTERIA_ITEM.ITEM_CODE " +
				 "LEFT JOIN TB_BIO_ANTIBIOTICS_ITEM ON TB_BIO_ANTIBIOTICS_ITEM.ITEM_CODE=ANTI.ANTI_CODE ";

			sqlCmd=sqlCmd+" WHERE ANTI.SAMPLE_CODE='"+EscapeSql(SampleCode)+"'";
			sqlCmd=sqlCmd+" AND ANTI.SAMPLE_ID='"+EscapeSql(SampleID)+"'";
			sqlCmd=sqlCmd+" AND ANTI.TEST_DATE='"+EscapeSql(TestDate)+"'";
			sqlCmd=sqlCmd+" AND ANTI.TEST_GROUP='"+EscapeSql(TestGroup)+"'";
			sqlCmd=sqlCmd+" ORDER BY";
			// Sorting by BACT_CODE and then PRINT_SEQ groups each organism's antibiotics together
			// in print order.
			sqlCmd=sqlCmd+" ANTI.BACT_CODE,TB_BIO_ANTIBIOTICS_ITEM.PRINT_SEQ";

			sda.SelectCommand.CommandText=sqlCmd;
			ExecuteSQL( sda, data, "TB_BIO_ANTIBIOTICS_RESULT");

			//为用于做check的阳性菌CODE设置Flag
			foreach (DataRow drBact in data.Tables["TB_BIO_BACT_RESULT"].Rows)
			{
				// SPARE_FLG is overwritten with "1" when at least one antibiotic row has the same
				// BACT_CODE, otherwise "0"; the code is concatenated into the filter expression in
				// single quotes.
				DataRow[] drIsChkAntiBiotic = data.Tables["TB_BIO_ANTIBIOTICS_RESULT"].Select("BACT_CODE='"+drBact["BACT_CODE"].ToString()+"'");
				if(drIsChkAntiBiotic.Length>0)
					drBact["SPARE_FLG"]="1";
				else
					drBact["SPARE_FLG"]="0";
			}

			//对阳性菌的CODE 进行排序，要求细菌CODE为1的序号提前
			DataTable dataBacts = data.Tables["TB_BIO_BACT_RESULT"].Clone();
			// A descending sort on the string flag puts "1" rows before "0" rows, so organisms
			// with susceptibility results come first.
			foreach (DataRow drBact in data.Tables["TB_BIO_BACT_RESULT"].Select("","SPARE_FLG DESC"))
			{
				DataRow drNew = dataBacts.NewRow();
				drNew.ItemArray=drBact.ItemArray;
				dataBacts.Rows.Add(drNew);
			}
			// The sorted copy replaces the original table under the same name, which Clone keeps.
			data.Tables.Remove("TB_BIO_BACT_RESULT");
			data.Tables.Add(dataBacts);
			dataBacts.Dispose();
			// Header table for this sample from MakeHospitalInfoTable with the four key values.
			data.Tables.Add(MakeHospitalInfoTable(SampleID,SampleCode,TestDate,TestGroup));//获取Header的Tabel
			return data;
		}
		#endregion

		#region 微生物综合查询报告查询结果
		/// <summary>
		/// 微生物综合查询报告的报告预览
		/// </summary>
		/// <param name="StartDate"></param>
		/// <param name="EndDate"></param>
		/// <param name="StartSampleID"></param>
		/// <param name="EndSampleID"></param>
		/// <param name="SampleCodeS"></param>
		/// <param name="TestGroup"></param>
		/// <param name="SampleCode"></param>
		/// <returns>"0":成功,否则返回出错原因</returns>
		private string PrintMicroSumReport(string StartDate, string EndDate,
			string StartSampleID, string EndSampleID,
			string[] SampleIDs, string TestGroup, string SampleCode,
			int ShowEnable, string PageID, bool booDataFlg) 
		{
			// Fills the data, picks the template and page, previews, then disposes the data.
			// FillMicroSumData may return null, and that null is passed to previewReport.
			string rtn = "0";
			DataSet data = new DataSet();
			data = FillMicroSumData( StartDate, EndDate,
				StartSampleID, EndSampleID,
				SampleIDs, TestGroup, SampleCode, booDataFlg);

			Report printReport = new Report();
			string rptFullName = "Bio_SumDataReport.rpt";
			string rptTableName = "";
			// A non-empty PageID selects the template through GetPagePath; otherwise
			// GetPrinterAndReport(-9, ...) sets the dataset table name, the template and PageID.
			if (PageID != "")
				rptFullName = GetPagePath(PageID);
			else
				GetPrinterAndReport(-9, out rptTableName, out rptFullName, out PageID);
			rptFullName = ReportPath + rptFullName;

			string printerName = "", paperSize = "", orientation = "", zoomText = "";
			GetPageInfo(PageID, out printerName, out paperSize, out orientation, out zoomText);

			// Only the printer, zoom and ShowEnable come from the page settings; orientation and
			// paper are passed empty.
			rtn = printReport.previewReport(rptFullName, data, rptTableName, printerName, "", "", zoomText, ShowEnable);

			printReport.Dispose();
			if (data != null) data.Dispose();
			return rtn;
		}
		/// <summary>
		/// Public entry that passes an empty PageID, so page and template always come from
		/// GetPrinterAndReport(-9, ...).
		/// </summary>
		public string PrintMicroSumReport(string StartDate, string EndDate,
			string StartSampleID, string EndSampleID,
			string[] SampleIDs, string TestGroup, string SampleCode,
			int ShowEnable, bool booDataFlg)
		{
			return PrintMicroSumReport( StartDate,  EndDate,
				 StartSampleID,  EndSampleID,
				 SampleIDs,  TestGroup,  SampleCode,
				 ShowEnable, "",   booDataFlg);
		} 


		/// <summary>
		/// 生成报告数据
		/// </summary>
		/// <param name="StartDate"></param>
		/// <param name="EndDate"></param>
		/// <param name="StartSampleID"></param>
		/// <param name="EndSampleID"></param>
		/// <param name="SampleCodeS"></param>
		/// <param name="TestGroup"></param>
		/// <param name="SampleCode"></param>
		/// <returns></returns>
		/// <returns>data</returns>
		public DataSet FillMicroSumData(string StartDate, string EndDate,
			string StartSampleID, string EndSampleID,
			string[] SampleIDs, string TestGroup, string SampleCode, bool booDataFlg)
		{
			// Builds the microbiology summary with three queries that share one filter string,
			// then adds a HospitalInfo header row. It returns null when no test info matches or
			// when any step throws.
			DataSet data = new DataSet();
			try
			{
				//按检验组标识
				string CheckSql = "";
				//要执行的SQL语句

				string CheckPara = " TB_BIO_BACT_RESULT.TEST_GROUP='" + EscapeSql(TestGroup) + "' ";

				//按样本类型
				if (SampleCode != "")
					CheckPara = CheckPara + " AND TB_BIO_BACT_RESULT.SAMPLE_CODE='" + EscapeSql(SampleCode) + "' ";

				//按检验日期
				if (StartDate != "")
					CheckPara = CheckPara + " AND TB_BIO_BACT_RESULT.TEST_DATE>='" + EscapeSql(StartDate) + "'";
				// Each empty range bound is left out, so an empty StartDate and EndDate mean no
				// date limit.
				if (EndDate != "")
					CheckPara = CheckPara + " AND TB_BIO_BACT_RESULT.TEST_DATE<='" + EscapeSql(EndDate) + "'";
				//按样本ID		
				if (StartSampleID != "")
					CheckPara = CheckPara + " AND TB_BIO_BACT_RESULT.SAMPLE_ID>='" + EscapeSql(StartSampleID) + "'";
				// SAMPLE_ID bounds compare as strings, so '10' sorts before '9'.
				if (EndSampleID != "")
					CheckPara = CheckPara + " AND TB_BIO_BACT_RESULT.SAMPLE_ID<='" + EscapeSql(EndSampleID) + "'";

				//按样本ID列表
				if (SampleIDs != null)
				{
					// For IDs x and y this appends AND (…SAMPLE_ID='x' then OR …SAMPLE_ID='y' and
					// closes the parenthesis after the last one; an empty array adds nothing.
					for (int i = 0; i < SampleIDs.Length; i++)
					{
						if (i == 0)
							CheckPara = CheckPara + " AND (TB_BIO_BACT_RESULT.SAMPLE_ID='" + EscapeSql(SampleIDs[i]) + "'";
						else
							CheckPara = CheckPara + "OR TB_BIO_BACT_RESULT.SAMPLE_ID='" + EscapeSql(SampleIDs[i]) + "'";
						if (i == SampleIDs.Length - 1) CheckPara += ")";
					}
				}
				// First query: each organism result left-joined to its antibiotic rows and to code
				// names, filled into TB_BIO_ANTIBIOTICS_RESULT; organisms without antibiotics
				// still appear once.
				CheckSql = "SELECT TB_BIO_BACT_RESULT.SAMPLE_CODE AS SAMPLE_CODE";
				CheckSql = CheckSql + ",TB_BIO_BACT_RESULT.SAMPLE_ID AS SAMPLE_ID";
				CheckSql = CheckSql + ",TB_BIO_BACT_RESULT.TEST_GROUP AS TEST_GROUP";
				CheckSql = CheckSql + ",TB_BIO_BACT_RESULT.TEST_DATE AS TEST_DATE";
				CheckSql = CheckSql + ",TB_BIO_BACT_RESULT.BACT_CODE AS BACT_CODE";
				CheckSql = CheckSql + ",TB_BIO_BACT_RESULT.BACT_NAME AS BACT_NAME";
				CheckSql = CheckSql + ",TB_BACTRESULT.NAME AS BACT_RESULT";
				CheckSql = CheckSql + ",TB_BIO_BACT_RESULT.ADDT_RESULT AS BACT_ADDTRESULT";
				CheckSql = CheckSql + ",TB_BIO_BACT_RESULT.RESULT_TYPE AS BACT_RESULTTYPE";
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_RESULT.ANTI_CODE AS ANTI_CODE";
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_RESULT.ANTI_NAME AS ANTI_NAME";
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_RESULT.CURRENT_RESULT AS CURRENT_RESULT";
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_RESULT.ADDT_RESULT AS ADDT_RESULT";
				CheckSql = CheckSql + ",TB_ANTIRESULT.NAME AS ADDT_RESULT";
				CheckSql = CheckSql + " FROM TB_BIO_BACT_RESULT ";
				CheckSql = CheckSql + " LEFT JOIN  TB_BIO_ANTIBIOTICS_RESULT ";
				CheckSql = CheckSql + " ON TB_BIO_ANTIBIOTICS_RESULT.TEST_DATE=TB_BIO_BACT_RESULT.TEST_DATE";
				CheckSql = CheckSql + " AND TB_BIO_ANTIBIOTICS_RESULT.SAMPLE_ID=TB_BIO_BACT_RESULT.SAMPLE_ID";
				CheckSql = CheckSql + " AND TB_BIO_ANTIBIOTICS_RESULT.SAMPLE_CODE=TB_BIO_BACT_RESULT.SAMPLE_CODE";
				CheckSql = CheckSql + " AND TB_BIO_ANTIBIOTICS_RESULT.TEST_GROUP=TB_BIO_BACT_RESULT.TEST_GROUP";
				CheckSql = CheckSql + " AND TB_BIO_ANTIBIOTICS_RESULT.BACT_CODE=TB_BIO_BACT_RESULT.BACT_CODE";
				CheckSql = CheckSql + " LEFT JOIN TB_CODE_INFO TB_BACTRESULT";
				CheckSql = CheckSql + " ON TB_BACTRESULT.CODE=TB_BIO_BACT_RESULT.CURRENT_RESULT";
				CheckSql = CheckSql + " AND TB_BACTRESULT.CLASS_ID='C17'";
				CheckSql = CheckSql + " LEFT JOIN TB_CODE_INFO TB_ANTIRESULT";
				CheckSql = CheckSql + " ON TB_ANTIRESULT.CODE=TB_BIO_ANTIBIOTICS_RESULT.ADDT_RESULT";
				CheckSql = CheckSql + " AND TB_ANTIRESULT.CLASS_ID='C16'";
				CheckSql = CheckSql + " LEFT JOIN TB_BIO_ANTIBIOTICS_ITEM ";
				CheckSql = CheckSql + " ON TB_BIO_ANTIBIOTICS_ITEM.ITEM_CODE=TB_BIO_ANTIBIOTICS_RESULT.ANTI_CODE ";
				CheckSql = CheckSql + " WHERE " + CheckPara;
				CheckSql = CheckSql + " ORDER BY";
				CheckSql = CheckSql + " TB_BIO_BACT_RESULT.BACT_CODE";
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_ITEM.PRINT_SEQ";
				sda.SelectCommand.CommandText = CheckSql;
				// The shared adapter is used, so this overwrites any CommandText left by an
				// earlier call.
				sda.Fill(data, "TB_BIO_ANTIBIOTICS_RESULT");

				// Second query: today test info joined to its status row on all four keys.
				CheckSql = "SELECT TB_TODAY_TEST_INFO.* FROM ";
				CheckSql = CheckSql + " TB_TODAY_TEST_INFO,TB_TODAY_TEST_STATUS";
				CheckSql = CheckSql + " WHERE";
				CheckSql = CheckSql + " TB_TODAY_TEST_INFO.SAMPLE_CODE=TB_TODAY_TEST_STATUS.SAMPLE_CODE";
				CheckSql = CheckSql + " AND TB_TODAY_TEST_INFO.SAMPLE_ID=TB_TODAY_TEST_STATUS.SAMPLE_ID";
				CheckSql = CheckSql + " AND TB_TODAY_TEST_INFO.TEST_DATE=TB_TODAY_TEST_STATUS.TEST_DATE";
				CheckSql = CheckSql + " AND TB_TODAY_TEST_INFO.TEST_GROUP=TB_TODAY_TEST_STATUS.TEST_GROUP";
				// The same filter is reused by renaming the table prefix, so the test-info table
				// must have the same column names.
				CheckSql = CheckSql + " AND " + CheckPara.Replace("TB_BIO_BACT_RESULT", "TB_TODAY_TEST_INFO");

				// Restricting to entered and tested samples also turns the empty-name filter on for
				// this query; the caller's strPrintNameFlg stays as it was for later reports.
				string strNameFlg = strPrintNameFlg;
				// When booDataFlg is false, only entered and tested samples are kept.
				if (!booDataFlg)
				{
					//按审核查询时限定是AND INPUT_FLG='1' AND TEST_FLG='1'
					CheckSql = CheckSql + " AND TB_TODAY_TEST_STATUS.INPUT_FLG='1'";
					CheckSql = CheckSql + " AND TB_TODAY_TEST_STATUS.TEST_FLG='1'";
					strNameFlg = "1";
 
				}

				// Example: strPrintNameFlg "0" with booDataFlg true keeps rows with empty names;
				// with booDataFlg false they are dropped.
				if (strNameFlg == "1")
				{
					CheckSql = CheckSql + " AND TB_TODAY_TEST_INFO.NAME<>''";
					CheckSql = CheckSql + " AND TB_TODAY_TEST_INFO.NAME IS NOT null";
				}
	
				// Swapping _TODAY_ for _HISTORY_ turns the whole statement, joins and filters
				// included, into its history form, and UNION also removes duplicate rows across
				// the two halves.
				string strSql2 = CheckSql.Replace("_TODAY_", "_HISTORY_");

				CheckSql = CheckSql + " UNION " + strSql2;

				sda.SelectCommand.CommandText = CheckSql;
				sda.Fill(data, "TB_TEST_INFO");

				// No test info means no report data; the results already filled are discarded.
				if (data.Tables["TB_TEST_INFO"].Rows.Count <= 0)
				{
					return null;
				}
				// Same age conversion as in FillBioReport, applied to the combined rows.
				foreach (DataRow drData in data.Tables["TB_TEST_INFO"].Rows)
					drData["REC_AGE"] = RealAge(drData["REC_AGE"].ToString());

				//细菌结果集
				CheckSql = "SELECT TB_BIO_ANTIBIOTICS_RESULT.SAMPLE_CODE AS SAMPLE_CODE";
				// Third query: antibiotic rows with method and result names, filled into
				// TB_RESULT.
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_RESULT.SAMPLE_ID AS SAMPLE_ID";
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_RESULT.TEST_GROUP AS TEST_GROUP";
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_RESULT.TEST_DATE AS TEST_DATE";
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_RESULT.BACT_CODE AS BACT_CODE";
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_RESULT.ANTI_CODE AS ANTI_CODE";
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_RESULT.ANTI_NAME AS ANTI_NAME";
				CheckSql = CheckSql + ",TB_BIO_ANTIBIOTICS_RESULT.CURRENT_RESULT AS CURRENT_RESULT";
				CheckSql = CheckSql + ",METHOD.NAME AS METHOD_NAME";
				CheckSql = CheckSql + ",RESULT.NAME AS RESULT_NAME";
				CheckSql = CheckSql + " FROM TB_BIO_ANTIBIOTICS_RESULT";
				CheckSql = CheckSql + " LEFT JOIN TB_CODE_INFO METHOD ";
				CheckSql = CheckSql + "  ON METHOD.CLASS_ID='C15' AND METHOD.CODE=TB_BIO_ANTIBIOTICS_RESULT.TEST_METHOD ";
				CheckSql = CheckSql + " LEFT JOIN TB_CODE_INFO RESULT ";
				CheckSql = CheckSql + " ON RESULT.CLASS_ID='C16' AND RESULT.CODE=TB_BIO_ANTIBIOTICS_RESULT.ADDT_RESULT ";
				CheckSql = CheckSql + " LEFT JOIN TB_BIO_ANTIBIOTICS_ITEM ITEM ";
				CheckSql = CheckSql + " ON ITEM.ITEM_CODE=TB_BIO_ANTIBIOTICS_RESULT.ANTI_CODE ";
				// Filtering is done on the antibiotic table's own columns, so all organisms'
				// antibiotics for matching samples are returned.
				CheckSql = CheckSql + " WHERE " + CheckPara.Replace("TB_BIO_BACT_RESULT", "TB_BIO_ANTIBIOTICS_RESULT");
				sda.SelectCommand.CommandText = CheckSql;
				sda.Fill(data, "TB_RESULT");

				// HOSPITAL_NAME, START_DATE, END_DATE, START_SAMPLE, END_SAMPLE
				DataTable dtHospitalInfo = new DataTable("HospitalInfo");
				// Holds one row of hospital name and the raw range inputs, empty strings included,
				// for the report header.
				dtHospitalInfo.Columns.Add(new DataColumn("HOSPITAL_NAME", Type.GetType("System.String")));
				dtHospitalInfo.Columns.Add(new DataColumn("START_DATE", Type.GetType("System.String")));
				dtHospitalInfo.Columns.Add(new DataColumn("END_DATE", Type.GetType("System.String")));
				dtHospitalInfo.Columns.Add(new DataColumn("START_SAMPLE", Type.GetType("System.String")));
				dtHospitalInfo.Columns.Add(new DataColumn("END_SAMPLE", Type.GetType("System.String")));
				DataRow dtrow = dtHospitalInfo.NewRow();
				dtrow["HOSPITAL_NAME"] = HospitalName;
				dtrow["START_DATE"] = StartDate;
				dtrow["END_DATE"] = EndDate;
				dtrow["START_SAMPLE"] = StartSampleID;
				dtrow["END_SAMPLE"] = EndSampleID;

				dtHospitalInfo.Rows.Add(dtrow);
				data.Tables.Add(dtHospitalInfo);
				dtHospitalInfo.Dispose();
				// Returned tables: TB_BIO_ANTIBIOTICS_RESULT, TB_TEST_INFO, TB_RESULT and
				// HospitalInfo.
				return data;
			}
			catch
			{
				// Any exception, such as a SQL error, is swallowed and reported only as null, the
				// same result as an empty test-info query.
				return null;
			}

		}
		#endregion
	}
}
