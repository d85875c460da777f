/*
 * Builds DataSets for lab history, statistics and QC reports from SQL Server queries and passes
 * each one to Report.previewReport, together with a printer name, report file and page settings.
 * Each public Print method delegates to its fullest overload with an empty page ID. That overload
 * gathers the data (FillHistoryReport, FillData, MakeTB_RESULT_LIST), then looks up the report and
 * printer either from the page ID through GetPagePath or from a fixed code through
 * GetPrinterAndReport, and reads page size and orientation through GetPageInfo. Queries share the
 * sqlConn connection, and FillData also reuses the sda adapter field, clearing its parameters
 * before and after use. Results come back as "0" for success or an error code or message, and the
 * QC reports return bool.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

namespace Evnerix.Laboman.LabomanDOTNET.Report
{
	public partial class PrepareReport
	{
		/// <summary>
		/// 制作留言表
		/// </summary>
		/// <param name="IsInToday">是否是当天</param>
		/// <param name="SampleID">样本号</param>
		/// <param name="SampleCode">样本类型</param>
		/// <param name="TestDate">测试日</param>
		/// <param name="TestGroup">测试组</param>
		/// <returns></returns>
		private DataTable MakeCommentTable(bool IsInToday,string SampleID,string SampleCode,string TestDate,string TestGroup)
		{
			// Only the table name is placed into the SQL text. The sample filters are sent as
			// parameters. IsInToday true reads the today table, and false reads the history table.
			string TableName=IsInToday?"TB_TODAY_SAMPLE_ADDT_RESULT":"TB_HISTORY_SAMPLE_ADDT_RESULT";
			string SqlStr=@"SELECT SAMPLE_CODE,TEST_DATE,SAMPLE_ID,TEST_GROUP,TB_A.RESULT_NAME AS RESULT_NAME,TB_A.RESULT_MES1 AS RESULT_MES1,TB_A.RESULT_MES2 AS RESULT_MES2 FROM "+TableName+@" as TB_A WHERE TB_A.SAMPLE_CODE=@SampleCode AND TB_A.SAMPLE_ID = @SampleID AND TB_A.TEST_DATE = @TestDate AND TB_A.TEST_GROUP = @TestGroup AND TB_A.ADDT_RESULT_TYPE='IP'AND TB_A.SERIAL_NO = '0'AND TB_A.VALID_FLG='0'";  //取住院备注
			SqlDataAdapter sda=new SqlDataAdapter(SqlStr,sqlConn);
			// Null arguments become empty strings, so every parameter carries a string value when
			// the command runs.
			sda.SelectCommand.Parameters.AddWithValue("@SampleCode",SampleCode??"");
			sda.SelectCommand.Parameters.AddWithValue("@SampleID",SampleID??"");
			sda.SelectCommand.Parameters.AddWithValue("@TestDate",TestDate??"");
			sda.SelectCommand.Parameters.AddWithValue("@TestGroup",TestGroup??"");
			DataSet ds=new DataSet();
			// Fill puts the query result in the first table of a fresh DataSet, which the loop
			// below reads as Tables[0].
			sda.Fill(ds,"CommentTable1");
			// Each source row can produce several rows here, one for each '^'-separated piece of
			// either message column.
			DataTable dt=new DataTable("CommentTable");
			DataColumn dc=new DataColumn("RESULT_NAME",System.Type.GetType("System.String"));
			dt.Columns.Add(dc);
			DataColumn dc1=new DataColumn("RESULT_MES",System.Type.GetType("System.String"));
			dt.Columns.Add(dc1);

			if(ds.Tables[0].Rows.Count>=0)
			{
				foreach(DataRow dr in ds.Tables[0].Rows)
				{
					string strMessage;
					strMessage=dr["RESULT_MES1"].ToString();
					// A DBNull column gives an empty string from ToString, so null and empty
					// messages add no rows.
					if(! strMessage.Equals(string.Empty))
					{
						// For example, RESULT_MES1 "x^y" with an empty RESULT_MES2 yields two
						// rows, (name,"x") and (name,"y"). "x^^y" would also yield a row with an
						// empty RESULT_MES.
						string []strArray=strMessage.Split('^');
						for(int j=0;j<strArray.Length;j++)
						{
							DataRow dr1;
							dr1=dt.NewRow();
							dr1["RESULT_NAME"]=dr["RESULT_NAME"];
							dr1["RESULT_MES"]=strArray[j];
							dt.Rows.Add(dr1);
						}
					}
					// Pieces from RESULT_MES2 follow those of RESULT_MES1 for the same source row,
					// so the report keeps that order.
					strMessage=dr["RESULT_MES2"].ToString();
					if(! strMessage.Equals(string.Empty))
					{
						string []strArray=strMessage.Split('^');
						for(int j=0;j<strArray.Length;j++)
						{
							DataRow dr1;
							dr1=dt.NewRow();
							dr1["RESULT_NAME"]=dr["RESULT_NAME"];
							dr1["RESULT_MES"]=strArray[j];
							dt.Rows.Add(dr1);
						}
					}
				}
			}
			dt.Dispose();
			ds.Dispose();
			sda.Dispose();
			
			
			return dt;
		}

		/// <summary>
		/// 制作样本检验留言表
		/// </summary>
		/// <param name="SourceTable">原始表</param>
		private void MakeTB_SAMPLE_ADDT_RESULT(ref DataTable SourceTable)
		{
			// Only rows that hold image bytes are converted. Rows with a null IMAGE_DATA are left
			// as they are. The rows are changed in place, and the ref table itself is never
			// replaced.
			DataRow[] drArray=SourceTable.Select("not (image_data is null)");

			byte [] by;
			System.IO.MemoryStream dgStream;
			System.Drawing.Image dgImage;
			System.IO.MemoryStream dgStream_2;
			foreach(DataRow dr in drArray)
			{
				by=(byte[])dr["IMAGE_DATA"];
				dgStream=new System.IO.MemoryStream(by);			// Stream 
				// GDI+ decodes whatever format the stored bytes are in, and the Save below
				// re-encodes the image as BMP. After the loop, every non-null IMAGE_DATA holds BMP
				// bytes.
				dgImage =System.Drawing.Image.FromStream(dgStream);	// Bitmap
				dgStream_2= new System.IO.MemoryStream();
				dgImage.Save(dgStream_2,
					System.Drawing.Imaging.ImageFormat.Bmp);	
				// ToArray takes only the bytes written, not the stream's spare capacity.
				dr["IMAGE_DATA"]=dgStream_2.ToArray();
				// The image is disposed before its source stream because an Image made by
				// FromStream needs that stream open for as long as the image is used.
				dgImage.Dispose();
				dgStream.Dispose();
				dgStream_2.Dispose();
			}
			
		}

		/// <summary>
		/// 执行SQL语句
		/// </summary>
		public	static	bool ExecuteSQL(SqlDataAdapter daSource,DataSet dsTarget,string dtName)
		{
			// An empty dtName lets Fill use the adapter's default table name. Any exception is
			// written to the console and turned into false, so callers must check the return
			// value.
			try
			{
				if(dtName=="")
					daSource.Fill(dsTarget);
				else
					daSource.Fill(dsTarget,dtName);
				return true;
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
				return false;
			}
		}

		public string PrintHistoryReport(string PatientID,string GroupID,string SampleCode,string SampleDate,string SampleID,string HistoryMode,string strSampleType,DateTime StartDate,DateTime EndDate,string ItemCode,DataTable dt,int ShowEnable)
		{
			// An empty page ID makes the private overload take the printer, report and page from
			// lookup code -6.
			return PrintHistoryReport(PatientID,GroupID,SampleCode,SampleDate,SampleID,HistoryMode,strSampleType,StartDate,EndDate,ItemCode,dt,ShowEnable,"");
		}

		/// <summary>
		/// 打印历史结果
		/// </summary>
		/// <param name="PatientID">病人ID</param>
		/// <param name="GroupID">测试组</param>
		/// <param name="SampleCode">样本类型代码</param>
		/// <param name="SampleDate">测试日</param>
		/// <param name="SampleID">样本ID</param>
		/// <param name="HistoryMode">时间控制方式</param>
		/// <param name="strSampleType">样本类型简称</param>
		/// <param name="StartDate">开始日期</param>
		/// <param name="EndDate">结束日期</param>
		/// <param name="ItemCode">项目名</param>
		/// <param name="dt">图像数据表</param>
		/// <param name="ShowEnable">是否预览0:打印，1:预览，2:重新查询</param>
		/// <returns>返回状态0:成功，其他:失败</returns>
		private string PrintHistoryReport(string PatientID,string GroupID,string SampleCode,string SampleDate,string SampleID,string HistoryMode,string strSampleType,DateTime StartDate,DateTime EndDate,string ItemCode,DataTable dt,int ShowEnable,string PageID)
		{
			string Ret="0";
			try
			{	
				DataSet ds=new DataSet();
				// The DataSet created on the previous line is replaced by the one
				// FillHistoryReport builds.
				ds=FillHistoryReport(PatientID,GroupID,SampleCode,SampleDate,SampleID,HistoryMode,strSampleType,StartDate,EndDate,ItemCode,dt);
				if(ds!=null)
				{
					Report pc=new Report();
					string rptName="";
					string prtName="";
					// With a page ID, only PageID is rewritten through GetPagePath. Without one,
					// code -6 supplies the printer name, report name and page ID together.
					if (PageID!="") PageID=GetPagePath(PageID);
					else GetPrinterAndReport(-6,out prtName,out rptName,out PageID);
					rptName=ReportPath+rptName;
					string PageSize="";
					string PageHeight="";
					string PageWidth="";
					string PageOrientation="";
					// Page height and width are read here but not passed on. The preview call
					// below sends empty strings in their place.
					GetPageInfo(PageID,out PageSize,out PageWidth,out PageHeight,out PageOrientation);
					// ShowEnable is passed through unchanged, so one method covers print (0),
					// preview (1) and requery (2). A result other than "0" is returned to the
					// caller as the status.
					Ret=pc.previewReport(rptName,ds,prtName,PageSize,"","",PageOrientation,ShowEnable);
					if (Ret!="0") return Ret;
					return Ret;
				}
				else return "82004";
	
			}
			catch(Exception e)
			{				
				// Any exception returns its message text in place of a numeric code, so callers
				// can only treat a non-"0" value as failure.
				return e.Message;
			}	
		}

		/// <summary>
		/// 填写主体数据集
		/// </summary>
		/// <param name="PatientID">病人ID</param>
		/// <param name="GroupID">测试组</param>
		/// <param name="SampleCode">样本类型代码</param>
		/// <param name="SampleDate">测试日</param>
		/// <param name="SampleID">样本ID</param>
		/// <param name="HistoryMode">时间控制方式</param>
		/// <param name="strSampleType">样本类型简称</param>
		/// <param name="StartDate">开始日期</param>
		/// <param name="EndDate">结束日期</param>
		/// <param name="ItemCode">项目名</param>
		/// <param name="dt">图像数据表</param>
		/// <returns>数据集</returns>
		private DataSet FillHistoryReport(string PatientID,string GroupID,string SampleCode,string SampleDate,string SampleID,string HistoryMode,string strSampleType,DateTime StartDate,DateTime EndDate,string ItemCode,DataTable dt)
		{
            DataSet ds=new DataSet();   
			SqlDataAdapter da=new SqlDataAdapter();
            da.SelectCommand=new SqlCommand();
			da.SelectCommand.Connection=sqlConn;
			// The stored procedure is run as a text command, so its arguments bind by position in
			// the order listed.
			da.SelectCommand.CommandText="osp_Sample_Get_HistoryResult @PatientID,@GroupID,@HistoryMode,@SampleType,@StartDate,@EndDate";
			da.SelectCommand.Parameters.AddWithValue("@PatientID",PatientID??"");
			da.SelectCommand.Parameters.AddWithValue("@GroupID",GroupID??"");
			da.SelectCommand.Parameters.AddWithValue("@HistoryMode",HistoryMode??"");
			da.SelectCommand.Parameters.AddWithValue("@SampleType",strSampleType??"");
			// Both dates are sent as eight-digit year-month-day strings with no separators, for
			// example "yyyyMMdd".
			da.SelectCommand.Parameters.AddWithValue("@StartDate",StartDate.ToString("yyyyMMdd"));
			da.SelectCommand.Parameters.AddWithValue("@EndDate",EndDate.ToString("yyyyMMdd"));
			
			// TB_RESULT is filled first. Its column order matters later, because rows from
			// ADD_TABLE are copied into it by position.
			da.Fill(ds ,"TB_RESULT");
			// Mode "0" is labelled "latest results" in MakeInputParam. Only in this mode does the
			// current sample's own today result get appended to the history rows.
			if(HistoryMode=="0")
			{
				string tableType="TODAY";
				da.SelectCommand.Parameters.Clear();
				// Test-info rows with VALIDATE_FLG '2' or '6' are excluded. TB_SAMPLE is then used
				// here only to check that the sample exists, and it also stays in the DataSet
				// passed to the report.
				da.SelectCommand.CommandText="select * from tb_"+tableType+"_test_info where SAMPLE_CODE=@SampleCode and SAMPLE_ID=@SampleID"
					+" and TEST_DATE=@TestDate and TEST_GROUP=@GroupID and VALIDATE_FLG <> '2' and  VALIDATE_FLG <> '6' ";
				da.SelectCommand.Parameters.AddWithValue("@SampleCode",SampleCode??"");
				da.SelectCommand.Parameters.AddWithValue("@SampleID",SampleID??"");
				da.SelectCommand.Parameters.AddWithValue("@TestDate",SampleDate??"");
				da.SelectCommand.Parameters.AddWithValue("@GroupID",GroupID??"");
				da.Fill(ds,"TB_SAMPLE");
                if(ds.Tables["TB_SAMPLE"].Rows.Count>0)
                {
                    da.SelectCommand.Parameters.Clear();
                    // The query joins the sample's today test info to its item results (serial
                    // '0', valid '0') and to TB_GENERAL_ITEM_PROPERTY for the item name. It also
                    // requires the patient ID to match.
                    da.SelectCommand.CommandText=@" SELECT ITEM.NAME,ITEM.RESULT_TYPE,RESULT.TEST_DATE,RESULT.TEST_GROUP,RESULT.SAMPLE_CODE,RESULT.SAMPLE_ID,RESULT.ITEM_CODE,RESULT.CURRENT_RESULT,RESULT.LIMIT_FLG,RESULT.CREATOR FROM ((tb_"+tableType+@"_test_info INFO INNER JOIN TB_" + tableType +@"_ITEM_RESULT RESULT ON INFO.SAMPLE_ID = RESULT.SAMPLE_ID AND INFO.SAMPLE_CODE = RESULT.SAMPLE_CODE AND INFO.TEST_GROUP=RESULT.TEST_GROUP AND INFO.TEST_DATE = RESULT.TEST_DATE AND INFO.SAMPLE_CODE= @SampleCode AND INFO.SAMPLE_ID=@SampleID AND INFO.TEST_DATE= @TestDate AND INFO.TEST_GROUP = @GroupID AND INFO.PATIENT_ID = @PatientID AND RESULT.SERIAL_NO = '0' AND RESULT.VALID_FLG = '0') INNER JOIN TB_GENERAL_ITEM_PROPERTY ITEM ON RESULT.ITEM_CODE = ITEM.ITEM_CODE)";
                    da.SelectCommand.Parameters.Add("@SampleCode",SqlDbType.VarChar);
                    da.SelectCommand.Parameters.Add("@SampleID",SqlDbType.VarChar);
                    da.SelectCommand.Parameters.Add("@TestDate",SqlDbType.VarChar);
                    da.SelectCommand.Parameters.Add("@GroupID",SqlDbType.VarChar);
                    da.SelectCommand.Parameters.Add("@PatientID",SqlDbType.VarChar);
                    // These parameters are typed VarChar and take the argument values directly,
                    // without the empty-string substitution used by the other queries.
                    da.SelectCommand.Parameters["@SampleCode"].Value=SampleCode;
                    da.SelectCommand.Parameters["@SampleID"].Value=SampleID;
                    da.SelectCommand.Parameters["@TestDate"].Value=SampleDate;
                    da.SelectCommand.Parameters["@GroupID"].Value=GroupID;
                    da.SelectCommand.Parameters["@PatientID"].Value=PatientID;
                    da.Fill(ds,"ADD_TABLE");
                    foreach(DataRow dr in ds.Tables["ADD_TABLE"].Rows)
                    {
                        DataRow dr1=ds.Tables["TB_RESULT"].NewRow();
                        // Values are copied by column index. ADD_TABLE's i-th column lands in
                        // TB_RESULT's i-th column, so the procedure's result must start with the
                        // same columns in the same order. If TB_RESULT has fewer columns, the
                        // indexer throws.
                        for(int i=0;i<ds.Tables["ADD_TABLE"].Columns.Count;i++)
                        dr1[i]=dr[i];
                        ds.Tables["TB_RESULT"].Rows.Add(dr1);
                    }
                }
                
			}
			DataTable dtResult=ds.Tables["TB_RESULT"];
			// MakeTB_RESULT must run after the ADD_TABLE rows are appended so they also get
			// limits. Running it twice on the same table would fail, because it adds columns that
			// already exist.
			MakeTB_RESULT(ref dtResult);
			// An empty ItemCode keeps every item. Any other value reduces the table to that one
			// item before the report is built.
			if(ItemCode!="")
				SelectItemCode(ItemCode,dtResult);
			da.SelectCommand.Parameters.Clear();
			// NAME is aliased to PATIENT_NAME so it does not clash with the item NAME column in
			// the report.
			da.SelectCommand.CommandText="select PATIENT_ID,NAME PATIENT_NAME,REC_AGE,GENDER from TB_PATIENT where PATIENT_ID=@PatientID";
			da.SelectCommand.Parameters.AddWithValue("@PatientID",PatientID??"");
			da.Fill(ds,"TB_PATIENT");
			if(ds.Tables["TB_PATIENT"].Rows.Count>0)
			{
				DataRow dr=ds.Tables["TB_PATIENT"].Rows[0];
				// REC_AGE is rewritten by RealAge. AcceptChanges then marks the row unchanged, so
				// the edit is not treated as pending.
				dr["REC_AGE"]=RealAge(dr["REC_AGE"].ToString());
				dr.AcceptChanges();                
			}
            ds.Tables.Add(MakeInputParam(HistoryMode,StartDate,EndDate));
            ds.Tables.Add(MakeHospitalInfoTable());
			// The caller's image table is attached to the returned DataSet. A DataTable can belong
			// to only one DataSet, so dt must not already sit in another one or share a name with
			// a table here.
			ds.Tables.Add(dt);
			da.Dispose();
			dtResult.Dispose();
			return ds;
		}

		/// <summary>
		/// 去表里删除不需要显示的项目名
		/// </summary>
		/// <param name="ItemCode">项目代码</param>
		/// <param name="dt">历史数据表</param>
		private void SelectItemCode(string ItemCode,DataTable dt)
		{
			// The filter is built by placing ItemCode inside quotes. For example, ItemCode "A01"
			// marks every row whose ITEM_CODE is not A01 for deletion.
			DataRow [] drArray=dt.Select("ITEM_CODE<>'"+ItemCode+"'");
			foreach(DataRow dr in drArray)
				dr.Delete();
			// AcceptChanges physically removes the deleted rows. Without it they would stay in the
			// table in the Deleted state, and reading their values would throw.
			dt.AcceptChanges();
		}

		/// <summary>
		/// 制作仪器限值
		/// </summary>
		/// <param name="SourceTable">	data源</param>
		private void MakeTB_RESULT(ref DataTable SourceTable)
		{
			// Four string columns are added to hold the limits. Adding them to a table that
			// already has these names throws.
			DataColumn dc1=new DataColumn("NORMAL_HIGH",System.Type.GetType("System.String"));
			SourceTable.Columns.Add(dc1);
			DataColumn dc2=new DataColumn("NORMAL_LOW",System.Type.GetType("System.String"));
			SourceTable.Columns.Add(dc2);
			DataColumn dc3=new DataColumn("PANIC_HIGH",System.Type.GetType("System.String"));
			SourceTable.Columns.Add(dc3);
			DataColumn dc4=new DataColumn("PANIC_LOW",System.Type.GetType("System.String"));
			SourceTable.Columns.Add(dc4);

			// Each row triggers one GetLimits query, so n result rows cost n round trips on
			// sqlConn.
			foreach(DataRow dr in SourceTable.Rows)
			{
                string ItemCode,Creator;
                string NormalHigh,NormalLow,PanicHigh,PanicLow;
                ItemCode = dr["ITEM_CODE"].ToString();
                Creator = dr["CREATOR"].ToString();
                // CREATOR is passed as the instrument ID, so the same item can get different
                // limits depending on the instrument that produced the result.
                this.GetLimits(out NormalHigh,out NormalLow,out PanicHigh,out PanicLow,ItemCode,Creator);
                dr["NORMAL_HIGH"]=NormalHigh;
                dr["NORMAL_LOW"]=NormalLow;
                dr["PANIC_HIGH"]=PanicHigh;
                dr["PANIC_LOW"]=PanicLow;
			}
		}
        /// <summary>
        /// 取阴阳性界限值
        /// </summary>
        /// <param name="NormalHigh">阴性上限</param>
        /// <param name="NormalLow">阴性下限</param>
        /// <param name="PanicHigh">阳性上限</param>
        /// <param name="PanicLow">阳性下限</param>
        /// <param name="ItemCode">项目代码</param>
        /// <param name="Creator">仪器代码</param>
        private void GetLimits(out String NormalHigh, out String NormalLow,out String PanicHigh, out String PanicLow,string ItemCode,string Creator)
        {
            DataSet ds = new DataSet();
            string SqlStr = "SELECT NORMAL_HIGH,NORMAL_LOW,PANIC_HIGH,PANIC_LOW FROM TB_INSTRUMENT_ITEM_LIMITS " +
                "WHERE INSTRUMENT_ID=@Creator AND ITEM_CODE=@ItemCode";
            SqlDataAdapter da=new SqlDataAdapter(SqlStr,sqlConn);
            da.SelectCommand.Parameters.AddWithValue("@Creator",Creator??"");
            da.SelectCommand.Parameters.AddWithValue("@ItemCode",ItemCode??"");
            da.Fill(ds);
            // Limits are used only when exactly one row matches. Zero rows or several rows leave
            // all four outputs empty. DBNull columns also come out as empty strings through
            // ToString.
            if (ds.Tables[0].Rows.Count == 1)
            {
                // The column positions 0 to 3 follow the SELECT list order: NORMAL_HIGH,
                // NORMAL_LOW, PANIC_HIGH, PANIC_LOW.
                NormalHigh = ds.Tables[0].Rows[0][0].ToString();
                NormalLow = ds.Tables[0].Rows[0][1].ToString();
                PanicHigh = ds.Tables[0].Rows[0][2].ToString();
                PanicLow = ds.Tables[0].Rows[0][3].ToString();
            }
            else
            {
                NormalHigh = "";
                NormalLow = "";
                PanicHigh = "";
                PanicLow = "";
            }
        }

		/// <summary>
		///制作查询输入数据表
		/// </summary>
		/// <param name="HistoryMode">查询方式</param>
		/// <param name="StartDate">开始日期</param>
		/// <param name="EndDate">结束日期</param>
		/// <returns>查询输入数据表</returns>
		private DataTable MakeInputParam(string HistoryMode,DateTime StartDate,DateTime EndDate)
		{
			DataTable dt=new DataTable("InputParam");
			DataColumn dc1=new DataColumn("HistoryMode",System.Type.GetType("System.String"));
			dt.Columns.Add(dc1);
			DataColumn dc2=new DataColumn("StartDate",System.Type.GetType("System.DateTime"));
			dt.Columns.Add(dc2);
			DataColumn dc3=new DataColumn("EndDate",System.Type.GetType("System.DateTime"));
			dt.Columns.Add(dc3);
			DataRow InputParamdr=dt.NewRow();
			string HMCh="";
			// Convert.ToByte turns a null string into 0, throws on non-numeric text, and throws on
			// values outside 0 to 255. Codes 3 to 255 fall to default and leave an empty label.
			switch(Convert.ToByte(HistoryMode))
			{
				case 0:  HMCh="查询最近结果";break;
				case 1:  HMCh="查询所有历史结果";break;
				case 2:  HMCh="查询带日期段的历史结果";break;
				default: break;
			}
			InputParamdr["HistoryMode"]=HMCh;
			InputParamdr["StartDate"]=StartDate;
			InputParamdr["EndDate"]=EndDate;
			dt.Rows.Add(InputParamdr);
			dt.Dispose();
			return dt;
		}

		/// <summary>
		/// 打印统计报告
		/// </summary>
		/// <param name="StatisticType">统计类型</param>
		/// <param name="StatisticDataSet">统计数据集</param>
		/// <param name="names">参数名称</param>
		/// <param name="values">参数值</param>
		/// <returns>0：成功，其它：错误码</returns>
        public string PrintStatisticReport(byte StatisticType,DataSet StatisticDataSet,string []names,string [] values)
        {
            // An empty page ID makes the full overload look up the report and printer with code
            // -2.
            return PrintStatisticReport(StatisticType,StatisticDataSet,names,values,"");
        }

        public string PrintStatisticReport(byte StatisticType,DataSet StatisticDataSet,string [] names,string [] values,string PageID)
		{
			string Ret="0";
			try
			{
				//选择存取统计结果的DataSet
				DataSet dsStatistic=new DataSet(); 
				string rptName="";
				string prtName="";
				// With a page ID, only the report name comes from GetPagePath, and the printer
				// name stays empty. Without one, code -2 supplies the printer, report and page ID.
				if (PageID!="") rptName=GetPagePath(PageID);
				else GetPrinterAndReport(-2,out prtName,out rptName,out PageID);
				// Types 0 and 1 build the same three tables. Any other type leaves dsStatistic
				// empty and rptName without the ReportPath prefix, so the existence check below
				// looks at the bare name.
				switch(StatisticType)
				{
					case 0:
					case 1:
						dsStatistic.Tables.Add(MakeTB_RESULT_LIST(StatisticDataSet));
						dsStatistic.Tables.Add(MakeParamTable(values));
						dsStatistic.Tables.Add(MakeHospitalInfoTable());
						rptName=ReportPath+rptName;
						break;
					default:
						Console.WriteLine("Input Error!");
						break;
				}
				// A missing report file returns "81001" without calling the previewer.
				if (File.Exists(rptName))
				{
					Report pc=new Report();
                    string pageSize = "";
					string pageHeight="";
					string pageWidth="";
					string pageOrientation="";
					GetPageInfo(PageID,out pageSize,out pageWidth,out pageHeight,out pageOrientation);
					// ShowEnable is fixed at 0 here, unlike the history and QC reports, which take
					// it from the caller.
					Ret=pc.previewReport(rptName,dsStatistic,prtName,pageSize,"","",pageOrientation,0);
					return Ret;
				}
				else return "81001";
			}
			catch(Exception e)
			{				
				return e.Message;
			}	
		}

		/// <summary>
		/// 制作TB_RESULT_LIST
		/// </summary>
		/// <param name="SourceDataSet">原始数据集</param>
		/// <returns>TB_RESULT_LIST表</returns>
		private DataTable MakeTB_RESULT_LIST(DataSet SourceDataSet)
		{
			// The nine columns of the flat table mix group totals (VGRP, VCNT, VFEE) with item
			// details (ITEM_*). CHARGE_NAME and PRICE are always blank or zero.
			DataTable dtResult=new DataTable("TB_RESULT_LIST");
			DataColumn dc1=new DataColumn("CHARGE_NAME",System.Type.GetType("System.String"));
			dtResult.Columns.Add(dc1);
			DataColumn dc2=new DataColumn("VGRP",System.Type.GetType("System.String"));
			dtResult.Columns.Add(dc2);
			DataColumn dc3=new DataColumn("VCNT",System.Type.GetType("System.Int32"));
			dtResult.Columns.Add(dc3);
			DataColumn dc4=new DataColumn("VFEE",System.Type.GetType("System.Double"));
			dtResult.Columns.Add(dc4);
			DataColumn dc5=new DataColumn("PRICE",System.Type.GetType("System.Double"));
			dtResult.Columns.Add(dc5);
			DataColumn dc6=new DataColumn("ITEM_NAME",System.Type.GetType("System.String"));
			dtResult.Columns.Add(dc6);
			DataColumn dc7=new DataColumn("ITEM_COUNT",System.Type.GetType("System.Int32"));
			dtResult.Columns.Add(dc7);
			DataColumn dc8=new DataColumn("ITEM_PRICE",System.Type.GetType("System.Double"));
			dtResult.Columns.Add(dc8);
			DataColumn dc9=new DataColumn("ITEM_SUM",System.Type.GetType("System.Double"));
			dtResult.Columns.Add(dc9);

			// Tables[0] holds the parent rows, and Tables[i] holds the children of the i-th
			// parent, counting from 1. The DataSet therefore needs one extra table per parent row,
			// or Tables[i] throws.
			int i=1;

			foreach(DataRow drParent in SourceDataSet.Tables[0].Rows)
			{
			   // For example, two parents whose child tables hold 3 rows and 1 row give 4 output
			   // rows. The first three repeat parent one's totals. A parent with no children adds
			   // no row.
			   foreach(DataRow drChild in SourceDataSet.Tables[i].Rows)
				{
					DataRow drNew=dtResult.NewRow();
					drNew["CHARGE_NAME"]="";
					drNew["VGRP"]=drParent["VGRP"];
					drNew["VCNT"]=drParent["VCNT"];
					drNew["VFEE"]=drParent["VFEE"];
					drNew["PRICE"]=Convert.ToDouble(0);
					drNew["ITEM_PRICE"]=drChild["VPRICE"];
					drNew["ITEM_NAME"]=drChild["NAME"];
					drNew["ITEM_COUNT"]=drChild["VCNT"];
					drNew["ITEM_SUM"]=drChild["VFEE"];

					dtResult.Rows.Add(drNew);
				}
				i++;
			}

			return dtResult;
		}
		/// <summary>
		/// printType 0 copies Result_List with VITM. Any other value reads Result_List2 and leaves
		/// VITM blank. VPRICE is kept as a string in both cases.
		/// </summary>
		private DataTable MakeTB_RESULT_LIST1(DataSet SourceDataSet,int printType)//printType 打印方式 0按项目 1按组
		{
			DataTable dtResult=new DataTable("TB_RESULT_LIST");
			DataColumn dc1=new DataColumn("VITM",System.Type.GetType("System.String"));
			dtResult.Columns.Add(dc1);
			DataColumn dc2=new DataColumn("NAME",System.Type.GetType("System.String"));
			dtResult.Columns.Add(dc2);
			DataColumn dc3=new DataColumn("VPRICE",System.Type.GetType("System.String"));
			dtResult.Columns.Add(dc3);
			DataColumn dc4=new DataColumn("VCNT",System.Type.GetType("System.Int32"));
			dtResult.Columns.Add(dc4);
			DataColumn dc5=new DataColumn("VFEE",System.Type.GetType("System.Double"));
			dtResult.Columns.Add(dc5);


			if(printType==0)
			{
				foreach(DataRow dr in SourceDataSet.Tables["Result_List"].Rows)
				{
					DataRow ndr=dtResult.NewRow();
					ndr["VITM"]=dr["VITM"];
					ndr["NAME"]=dr["NAME"];
					ndr["VPRICE"]=dr["VPRICE"];
					ndr["VCNT"]=dr["VCNT"];
					ndr["VFEE"]=dr["VFEE"];
					dtResult.Rows.Add(ndr);
			
				}
				return dtResult;
			}
			else
			{
				foreach(DataRow dr in SourceDataSet.Tables["Result_List2"].Rows)
				{
					DataRow ndr=dtResult.NewRow();
					ndr["VITM"]="";
					ndr["NAME"]=dr["NAME"];
					ndr["VPRICE"]=dr["VPRICE"];
					ndr["VCNT"]=dr["VCNT"];
					ndr["VFEE"]=dr["VFEE"];
					dtResult.Rows.Add(ndr);
				}
				return dtResult;
			}
		}

		/// <summary>
		/// 制作历史统计结果的临时表,日期框格式已经规范
		/// </summary>
		/// <param name="dateType">日期类型</param>
		/// <param name="date1">起始日期</param>
		/// <param name="date2">结束日期</param>
		/// <param name="groupText">测试组</param>
		/// <param name="validateType">审核状态</param>
		/// <param name="classType">统计类型</param>
		/// <returns>返回一个表格，已制作好</returns>
		private DataTable MakeTB_RESULT_LIST(int dateType,string date1,string date2,string groupText,int validateType,string classType,string patientText)//根据测试组或项目统计
		{
			DataTable dt=new DataTable("TB_RESULT_LIST");
			DataColumn dc1=new DataColumn("VGROUP",System.Type.GetType("System.String"));
			dt.Columns.Add(dc1);
			DataColumn dc2=new DataColumn("VCNT",System.Type.GetType("System.Int32"));
			dt.Columns.Add(dc2);
			DataColumn dc3=new DataColumn("VFEE",System.Type.GetType("System.Double"));
			dt.Columns.Add(dc3);
			DataColumn dc4=new DataColumn("PRICE",System.Type.GetType("System.Double"));
			dt.Columns.Add(dc4);
			return dt;
		}
		private DataTable MakeParamTable(params string [] values)
		{
			DataTable dt=new DataTable("ParamTable");
			DataColumn dc1=new DataColumn("TestDay",System.Type.GetType("System.String"));
			dt.Columns.Add(dc1);
			DataColumn dc2=new DataColumn("CheckDay",System.Type.GetType("System.String"));
			dt.Columns.Add(dc2);
			DataColumn dc3=new DataColumn("TestGroup",System.Type.GetType("System.String"));
			dt.Columns.Add(dc3);
			DataColumn dc4=new DataColumn("StatisticClass",System.Type.GetType("System.String"));
			dt.Columns.Add(dc4);
			DataColumn dc5=new DataColumn("StatisticGroup",System.Type.GetType("System.String"));
			dt.Columns.Add(dc5);
			DataRow dr=dt.NewRow();
			// The first five values fill TestDay, CheckDay, TestGroup, StatisticClass and
			// StatisticGroup in that order. Fewer than five values throws, and any extra values
			// are ignored.
			for(int i=0;i<5;i++)
				dr[i]=values[i];
			dt.Rows.Add(dr);
			return dt;
		}

		/// <summary>
		/// 打印统计报告
		/// </summary>
		/// <param name="dsStatistic">统计数据集</param>
		/// <returns>0：成功，其它：错误码</returns>
		public string PrintStatisticReport(DataSet dsStatistic)
		{
			string Ret="0";
			try
			{
				string prtName="";
				string rptName="";
                string pageID = "";
				// The caller's DataSet goes to the previewer as it is. Report, printer and page
				// always come from lookup code -2.
				GetPrinterAndReport(-2,out prtName,out rptName,out pageID);
				rptName=ReportPath+rptName;
				if (File.Exists(rptName))
				{
					Report pc=new Report();
                    string pageSize = "";
					string pageHeight="";
					string pageWidth="";
					string pageOrientation="";
					GetPageInfo(pageID, out pageSize, out pageWidth, out pageHeight, out pageOrientation); 
					Ret=pc.previewReport(rptName,dsStatistic,prtName,pageSize,"","",pageOrientation,0);
					return Ret;
				}
				else return "81001";
			}
			catch(Exception e)
			{				
				return e.Message;
			}	
		}

		/// <summary>
		/// 打印QC报告
		/// </summary>
		/// <param name="SearchLotNO">质控品批号</param>
		/// <param name="SearchApplicator">测试员</param>
		/// <param name="SearchStart">起始日期</param>
		/// <param name="SearchEnd">结束日期</param>
		/// <returns>返回结果</returns>
		public bool PrintHQCReport(string SearchLotNO,string SearchApplicator,string SearchStart,string SearchEnd,int ShowEnable)
		{
			// A null ItemCodes means no item filter, and an empty page ID means lookup code -3 is
			// used.
			return PrintHQCReport(SearchLotNO,SearchApplicator,SearchStart,SearchEnd,null,"",ShowEnable);
		}

		public bool PrintHQCReport(string SearchLotNO,string SearchApplicator,string SearchStart,string SearchEnd,string [] ItemCodes,string PageID,int ShowEnable)
		{
			try
			{
				
				DataSet dsCQC=new DataSet();
				// A null result from FillData means MakeTBITEMRESULT rejected the result table,
				// and the method then returns false.
				dsCQC=FillData(SearchLotNO,SearchApplicator,SearchStart,SearchEnd,ItemCodes);

				if(dsCQC!=null)
				{
					string rptName="";
					string prtName="";
					// With a page ID, only the report name comes from GetPagePath, and the printer
					// name stays empty.
					if (PageID!="") rptName=GetPagePath(PageID);
					else GetPrinterAndReport(-3,out prtName,out rptName,out PageID);
					rptName=ReportPath+rptName;
					Report pc=new Report();
					string PageSize;
					string PageHeight;
					string PageWidth;
					string PageOrientation;
					GetPageInfo(PageID,out PageSize,out PageWidth,out PageHeight,out PageOrientation);
					// Unlike the other reports, QC also passes the page height and width, and
					// any error becomes false.
					if(pc.previewReport(rptName,dsCQC,prtName,PageSize,PageHeight,PageWidth,PageOrientation,ShowEnable)!="0") return false;
					return true;
				}
				else return false;
	
			}
			catch
			{
        		// Any exception, including failures in the SQL or the previewer, is reported only
        		// as false.
        		return false;
        	}
		}

		public bool PrintHQCReport(string SearchLotNO,string SearchApplicator,string SearchStart,string SearchEnd,string [] ItemCodes,int ShowEnable)
		{
			return PrintHQCReport(SearchLotNO,SearchApplicator,SearchStart,SearchEnd,ItemCodes,"",ShowEnable);
		}

		/// <summary>
		/// 获取质控品结果数据和表头数据
		/// </summary>
		private DataSet FillData(string SearchLotNO, string SearchApplicator,string SearchStart,string SearchEnd,string [] ItemCodes)
		{
			DataSet dsItemResult=new DataSet();

			string SqlStr="";

			// The query keeps item results with a numeric CURRENT_RESULT for one lot and creator
			// within an inclusive date range. Item rows are joined to sample rows on sample ID,
			// date, time, group and creator, and the tester's name comes from TB_OPERATOR.
			SqlStr+="Select TB_QC_ITEM_RESULT.TEST_DATE TEST_DATE,TB_QC_ITEM_RESULT.CURRENT_RESULT CURRENT_RESULT,TB_QC_ITEM_RESULT.ITEM_CODE ITEM_CODE,TB_OPERATOR.NAME AS TESTER";
			SqlStr+=" From ";
			SqlStr+=" TB_QC_ITEM_RESULT,TB_QC_SAMPLE_RESULT,TB_OPERATOR";
			SqlStr+=" Where";
            SqlStr+=" TB_OPERATOR.OPERATOR_ID=TB_QC_ITEM_RESULT.TESTER AND ";
			// Sample results with VALID_FLG '0' or '2' are accepted, while item results must have
			// '0'.
			SqlStr+="(TB_QC_SAMPLE_RESULT.VALID_FLG = '0' OR TB_QC_SAMPLE_RESULT.VALID_FLG = '2') AND ";
			SqlStr+=" TB_QC_ITEM_RESULT.VALID_FLG = '0'";
			SqlStr+=" and";
			SqlStr+=" ISNUMERIC(TB_QC_ITEM_RESULT.CURRENT_RESULT)=1 AND ";
			SqlStr+="  TB_QC_SAMPLE_RESULT.LOT_NO = @LotNo";
			SqlStr+=" and";
			SqlStr+=" TB_QC_ITEM_RESULT.CREATOR = @Applicator";
			SqlStr+=" and";
			SqlStr+=" TB_QC_ITEM_RESULT.TEST_DATE <= @SearchEnd";
			SqlStr+=" and";
			SqlStr+=" TB_QC_ITEM_RESULT.TEST_DATE >= @SearchStart";
			SqlStr+=" and";
			SqlStr+=" TB_QC_ITEM_RESULT.SAMPLE_ID = TB_QC_SAMPLE_RESULT.SAMPLE_ID";
			SqlStr+=" and";
			SqlStr+=" TB_QC_ITEM_RESULT.TEST_DATE = TB_QC_SAMPLE_RESULT.TEST_DATE";
			SqlStr+=" and";
			SqlStr+=" TB_QC_ITEM_RESULT.TEST_TIME = TB_QC_SAMPLE_RESULT.TEST_TIME";
			SqlStr+=" and";
			SqlStr+=" TB_QC_ITEM_RESULT.TEST_GROUP = TB_QC_SAMPLE_RESULT.TEST_GROUP";
			SqlStr+=" and";
			SqlStr+=" TB_QC_ITEM_RESULT.CREATOR = TB_QC_SAMPLE_RESULT.CREATOR";
			// The sda field is shared, so leftover parameters from earlier use are cleared before
			// this query adds its own. Its SelectCommand and connection must already be set up
			// elsewhere.
			sda.SelectCommand.Parameters.Clear();
			sda.SelectCommand.Parameters.AddWithValue("@LotNo",SearchLotNO??"");
			sda.SelectCommand.Parameters.AddWithValue("@Applicator",SearchApplicator??"");
			sda.SelectCommand.Parameters.AddWithValue("@SearchEnd",SearchEnd??"");
			sda.SelectCommand.Parameters.AddWithValue("@SearchStart",SearchStart??"");
			if(ItemCodes!=null)
			{
				SqlStr+=" AND (";
				for(int k=0;k<ItemCodes.Length;k++)
				{
					// Each code gets its own numbered parameter. For example, {"A","B"} appends "
					// AND ( ...=@ItemCode0 OR ...=@ItemCode1 OR", and the trailing "OR" is trimmed
					// below before ")" closes the group.
					SqlStr+=" TB_QC_ITEM_RESULT.ITEM_CODE=@ItemCode"+k+" OR";
					sda.SelectCommand.Parameters.AddWithValue("@ItemCode"+k,ItemCodes[k]??"");
				}
				if(SqlStr.EndsWith("OR")) SqlStr=SqlStr.Substring(0,SqlStr.Length-2);
				SqlStr+=")";
			}
			// Ordering by item and then date groups each item's results in time order for the
			// report.
			SqlStr+=" order by item_code,test_date ASC";
			sda.SelectCommand.CommandText=SqlStr;			
			sda.Fill(dsItemResult,"TB_ITEM_RESULT");
			// Parameters are cleared again so the next user of sda starts without this query's
			// values.
			sda.SelectCommand.Parameters.Clear();
			DataTable dtItemResult=dsItemResult.Tables["TB_ITEM_RESULT"];
			if(!MakeTBITEMRESULT(dtItemResult)) return null;
            DataTable dtComData= MakeComDataTable(SearchLotNO,SearchApplicator,SearchStart,SearchEnd);
			dsItemResult.Tables.Add(dtComData);
			DataTable dtItemTable=MakeItemTable(SearchLotNO,SearchApplicator); 
			if(dtItemTable!=null)
			{
				dsItemResult.Tables.Add(dtItemTable);
				// ComData is expected to hold one row at index 0. It is copied once per item so
				// each item carries the same header values with its own ITEM_CODE.
				dsItemResult.Tables["ComData"].Columns.Add("ITEM_CODE");
				for(int i=0;i<dtItemTable.Rows.Count;i++)
				{
					if(i==0) 
						dsItemResult.Tables["ComData"].Rows[0]["ITEM_CODE"]=dtItemTable.Rows[0]["ITEM_CODE"].ToString();
					else
					{
						// For example, three items give three ComData rows. Row 0 gets the first
						// item's code, and rows 1 and 2 are copies of row 0 with ITEM_CODE
						// replaced.
						DataRow NewRow=dsItemResult.Tables["ComData"].NewRow();
						for(int j=0;j<dsItemResult.Tables["ComData"].Columns.Count;j++)
							NewRow[j]=dsItemResult.Tables["ComData"].Rows[0][j];
						NewRow["ITEM_CODE"]=dtItemTable.Rows[i]["ITEM_CODE"];
						dsItemResult.Tables["ComData"].Rows.Add(NewRow);
					}
				}
			}
			return dsItemResult;
		}
		
	}
}
