/*
 * Builds sample data and hands it to Crystal Reports previews of the lab system's report
 * templates. PreviewPrintReport first reads the page record for a page id. Then, depending on the
 * page type, it either takes one row from a related table and passes its keys to a print routine,
 * or builds fixed demo tables in memory. The print methods here share one pattern: get the
 * template name from a page id or from GetPrinterAndReport, prefix ReportPath, read page size and
 * orientation with GetPageInfo, and call Report.previewReport with a data set. Results come back
 * as strings, with "0" for success and other text as a message or code; caught exceptions return
 * their message. All queries run over the class's shared sqlConn.
 */
namespace Evnerix.Laboman.LabomanDOTNET.Report
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using System.Drawing.Text;
    using CrystalDecisions.Shared;
    using CrystalDecisions.CrystalReports.Engine;

    public partial class PrepareReport
    {
        /// <summary>
        /// Each page type finds its own sample data. The result is "0", a fixed Chinese message,
        /// whatever a print method or previewReport returns, or the message of any exception caught
        /// at the end.
        /// </summary>
        public string PreviewPrintReport(string PageID, string PageType)
        {
            try
            {
                // The page record is read before the switch for every page type.
                string Strsql = "SELECT * FROM TB_SYSTEM_PAGES WHERE PAGE_ID=@PAGE_ID";
                DataSet myds = new DataSet();
                SqlDataAdapter myda = new SqlDataAdapter();
                myda.SelectCommand = new SqlCommand();
                myda.SelectCommand.Connection = sqlConn;
                myda.SelectCommand.CommandText = Strsql;
                myda.SelectCommand.Parameters.AddWithValue("@PAGE_ID", PageID.ToString());
                myda.Fill(myds, "PageInfo");
                // The later queries in the cases reuse this same command, so clearing here leaves
                // no stale @PAGE_ID on them.
                myda.SelectCommand.Parameters.Clear();
                // With no matching page row, Rows[0] throws, and the catch returns the exception
                // message instead of a preview.
                DataRow myrow = myds.Tables["PageInfo"].Rows[0];
                // Only case -1 reads this to choose between the micro and general summary; the
                // other cases overwrite it or read PageInfo directly.
                string strPagePath = myrow["PAGE_PATH"].ToString();

                // Page types are compared as strings, so any value not listed, including every
                // non-negative id, goes to the default branch.
                switch (PageType)
                {
                    case "-1":
                        {
                            // Any one row serves as sample data; with no ORDER BY, which row the
                            // server returns is not fixed.
                            Strsql = "select top 1 sample_code,sample_id,test_date,test_group  from tb_today_sample_result;";
                            myda.SelectCommand.CommandText = Strsql;
                            myda.Fill(myds, "PreViewTable");
                            if (myds.Tables["PreViewTable"].Rows.Count > 0)
                            {
                                DataRow dr = myds.Tables["PreViewTable"].Rows[0];
                                // This one test date is passed as both start and end below, so the
                                // summary preview covers that single day.
                                string strTestDate = dr["TEST_DATE"].ToString();

                                //汇总 
                                if (strPagePath == "Bio_SumDataReport.rpt")
                                {
                                    // Only a return of exactly "0" from the print routine counts
                                    // as success; anything else becomes the fixed summary error
                                    // text.
                                    if (PrintMicroSumReport(strTestDate, strTestDate, "", "", null, dr["TEST_GROUP"].ToString(), dr["sample_code"].ToString(), 0, true) == "0") return "0";
                                    else return "预览汇总时出错！";
                                }
                                else
                                {
                                    if (PrintSumReport(strTestDate, strTestDate, "", "", null, dr["TEST_GROUP"].ToString(), dr["sample_code"].ToString(), 0, PageID, true) == "0") return "0";
                                    else return "预览汇总时出错！";
                                }
                            }
                            else return "无记录！";
                        }
                    case "-2": //单次统计
                        {
                            // Works on built-in demo data, so this branch returns "0" without
                            // checking the print outcome.
                            PreViewStatistic(PageID);
                            return "0";
                        }
                    case "-3":
                        {
                            Strsql = "select top 1 sample_id,test_date,creator,lot_no from tb_QC_sample_result";
                            myda.SelectCommand.CommandText = Strsql;
                            myda.Fill(myds, "QC");
                            if (myds.Tables["QC"].Rows.Count > 0)
                            {
                                // The stored test date is round-tripped through its string form
                                // and parsed back with the current culture.
                                DateTime startDate = Convert.ToDateTime(myds.Tables["QC"].Rows[0]["Test_Date"].ToString());
                                // Date drops the time of day, so a test at 10:30 on the 15th gives
                                // an end of midnight on the 15th three months later.
                                DateTime endDate = startDate.Date.AddMonths(3);
                                // Start and end are passed as culture-formatted strings, and the
                                // row's lot number and creator are passed through unchanged.
                                if (PrintHQCReport(myds.Tables["QC"].Rows[0]["lot_no"].ToString(), myds.Tables["QC"].Rows[0]["creator"].ToString(), startDate.ToString(), endDate.ToString(), null, PageID, 0))
                                { return "0"; }
                                else
                                { return "无法预览！"; }
                            }
                            else return "无记录";
                        }
                    case "-4":
                        {
                            Strsql = "SELECT top 1 * FROM TB_ORDER ";
                            myda.SelectCommand.CommandText = Strsql;
                            myda.Fill(myds, "code");
                            if (myds.Tables["code"].Rows.Count > 0)
                            {
                                // Only the first order's SERIAL_NO feeds the barcode preview.
                                string SerialNo = myds.Tables["code"].Rows[0]["SERIAL_NO"].ToString();
                                if (PrintCodeReport(SerialNo, PageID))
                                { return "0"; }
                                else
                                { return "预览条形码出错！"; }
                            }
                            else return "无记录";

                        }
                    case "-5":
                        {//报告单预览
                            // Returns at once, with no query or preview.
                            return "无记录";
                        }
                    case "-6":
                        {//查询历史数据预览
                            Report myReport = new Report();

                            // Uses the fixed HistoryData.rpt template rather than the page
                            // record's path, and myds at this point holds only the PageInfo table.
                            strPagePath = ReportPath + "HistoryData.rpt";
                            // All page size and orientation arguments are empty strings here.
                            string ReportFlg = myReport.previewReport(strPagePath, myds, "", "", "", "", "", 0);
                            return ReportFlg;
                        }
                    case "-7":
                        {  //按照订单预览
                            Strsql = "select top 1 *  from TB_ORDER_TEST";
                            myda.SelectCommand.CommandText = Strsql;
                            myda.Fill(myds, "TB_ORDER_TEST");
                            if (myds.Tables["TB_ORDER_TEST"].Rows.Count > 0)
                            {
                                // A failed preview returns its message; on success control breaks
                                // out of the switch and the method ends with "0".
                                if (!PrintReport(myds.Tables["TB_ORDER_TEST"].Rows[0]["ORDER_ID"].ToString(), DateTime.Now.ToShortDateString(), 0, PageID)) return "预览报告单出错！";
                            }
                            else return "无记录";
                            // Reached only when the preview succeeded; the code after the switch then
                            // disposes the adapter and data set.
                            break;
                        }
                    case "-8": //预览函数 
                        {
                            // Cases -8 and -9 run the same query and FillBioReport call; they
                            // differ only in which filled table must have rows before previewing.
                            Strsql = "select top 1 *  from TB_BIO_BACT_RESULT";
                            myda.SelectCommand.CommandText = Strsql;
                            myda.Fill(myds, "TB_BIO_BACT_RESULT");
                            if (myds.Tables["TB_BIO_BACT_RESULT"].Rows.Count > 0)
                            {
                                DataRow dr = myds.Tables["TB_BIO_BACT_RESULT"].Rows[0];
                                string SampleID = dr["SAMPLE_ID"].ToString();
                                string SampleCode = dr["SAMPLE_CODE"].ToString();
                                string TestDate = dr["TEST_DATE"].ToString();
                                string TestGroup = dr["TEST_GROUP"].ToString();
                                DataSet BioMicroDS = new DataSet();
                                BioMicroDS = FillBioReport(SampleID, SampleCode, TestDate, TestGroup);
                                // Case -8 previews only when the bacteria result table came back
                                // non-empty.
                                if (BioMicroDS.Tables["TB_BIO_BACT_RESULT"].Rows.Count > 0)
                                {
                                    Report myReport = new Report();
                                    // The template path comes from GetPagePath here, not from the
                                    // PageInfo row already loaded.
                                    strPagePath = ReportPath + GetPagePath(PageID);
                                    string PageSize = "";
                                    string PageWidth = "";
                                    string PageHeight = "";
                                    string PageOrientation = "";
                                    GetPageInfo(PageID, out PageSize, out PageWidth, out PageHeight, out PageOrientation);
                                    // Height is passed before width, the same order the default
                                    // branch uses.
                                    string ReportFlg = myReport.previewReport(strPagePath, BioMicroDS, "", PageSize, PageHeight, PageWidth, PageOrientation, 0); //预览
                                    return ReportFlg;
                                }
                            }
                            // Reached both when the source table is empty and when FillBioReport
                            // yields no bacteria rows.
                            return "无记录";
                        }
                    case "-9":
                        {
                            Strsql = "select top 1 *  from TB_BIO_BACT_RESULT";
                            myda.SelectCommand.CommandText = Strsql;
                            myda.Fill(myds, "TB_BIO_BACT_RESULT");
                            if (myds.Tables["TB_BIO_BACT_RESULT"].Rows.Count > 0)
                            {
                                DataRow dr = myds.Tables["TB_BIO_BACT_RESULT"].Rows[0];
                                string SampleID = dr["SAMPLE_ID"].ToString();
                                string SampleCode = dr["SAMPLE_CODE"].ToString();
                                string TestDate = dr["TEST_DATE"].ToString();
                                string TestGroup = dr["TEST_GROUP"].ToString();
                                DataSet BioMicroDS = new DataSet();
                                BioMicroDS = FillBioReport(SampleID, SampleCode, TestDate, TestGroup);
                                // Case -9 checks the antibiotics table instead of the bacteria
                                // table.
                                if (BioMicroDS.Tables["TB_BIO_ANTIBIOTICS_RESULT"].Rows.Count > 0)
                                {
                                    Report myReport = new Report();
                                    strPagePath = ReportPath + GetPagePath(PageID);
                                    string PageSize = "";
                                    string PageWidth = "";
                                    string PageHeight = "";
                                    string PageOrientation = "";
                                    GetPageInfo(PageID, out PageSize, out PageWidth, out PageHeight, out PageOrientation);
                                    string ReportFlg = myReport.previewReport(strPagePath, BioMicroDS, "", PageSize, PageHeight, PageWidth, PageOrientation, 0); //预览
                                    return ReportFlg; //细菌报告单  药敏报告单
                                }
                            }
                            // Reached both when the source table is empty and when FillBioReport
                            // yields no antibiotics rows.
                            return "无记录";
                        }
                    case "-10":
                        {
                            // Delegates to the in-memory sample search preview, passing its result
                            // string back unchanged.
                            return PreViewSampleSearch(PageID);
                        }
                    default:
                        {
                            // Same query as case -1; its columns are read by position below.
                            Strsql = "select top 1 sample_code,sample_id,test_date,test_group  from tb_today_sample_result;";
                            myda.SelectCommand.CommandText = Strsql;
                            myda.Fill(myds, "PreViewTable");
                            if (myds.Tables["PreViewTable"].Rows.Count > 0)
                            {
                                DataSet previewDS = new DataSet();
                                // Indexes follow the select list: 0 is sample_code, 1 sample_id, 2
                                // test_date, 3 test_group.
                                string sampleID = myds.Tables["PreViewTable"].Rows[0][1].ToString();
                                string sampleCode = myds.Tables["PreViewTable"].Rows[0][0].ToString();
                                string testDate = myds.Tables["PreViewTable"].Rows[0][2].ToString();
                                string testGroup = myds.Tables["PreViewTable"].Rows[0][3].ToString();
                                previewDS = FillReport(sampleID, sampleCode, testDate, testGroup);
                                Report myReport = new Report();
                                strPagePath = ReportPath + myds.Tables["PageInfo"].Rows[0]["PAGE_PATH"].ToString();
                                // Page size, height, width and orientation come from the PageInfo
                                // row, trimmed before being passed.
                                return myReport.previewReport(strPagePath, previewDS, "", myds.Tables["PageInfo"].Rows[0]["Page_Size"].ToString().Trim(), myds.Tables["PageInfo"].Rows[0]["Page_Height"].ToString().Trim(), myds.Tables["PageInfo"].Rows[0]["Page_Width"].ToString().Trim(), myds.Tables["PageInfo"].Rows[0]["Page_Orientation"].ToString().Trim(), 0);
                            }
                            else
                            {
                                myda.Dispose();
                                myds.Dispose();
                                return "无记录";
                            }
                        }
                }
                // Only case -7 breaks out of the switch, so this is its success path.
                myda.Dispose();
                myds.Dispose();
                return "0";
            }
            catch (Exception ex)
            { return ex.Message; }
        }
        /// <summary>
        /// Builds a one-row table with fixed values for the sample search template and previews it
        /// with the given page.
        /// </summary>
        private string PreViewSampleSearch(string PageID)
        {
            #region 样本查询,由化分索引值生成表
            // Columns added without a type are string columns, so every value below is stored as
            // text.
            DataTable dt = new DataTable();
            dt.Columns.Add("TEST_DATE");
            dt.Columns.Add("SAMPLE_ID");
            dt.Columns.Add("NAME");
            dt.Columns.Add("GENDER");
            dt.Columns.Add("REC_AGE");
            dt.Columns.Add("DEP_NAME");
            dt.Columns.Add("ITEM_NAME");
            dt.Columns.Add("CURRENT_RESULT");
            dt.Columns.Add("PATIENT_ID");
            dt.Columns.Add("PATIENT_TYPE");
            dt.Columns.Add("BED");
            dt.Columns.Add("DISTRICT_NO");
            dt.Columns.Add("TEST_MEMO");
            DataRow dr = dt.NewRow();
            dr["TEST_DATE"] = "2004-6-3";
            dr["SAMPLE_ID"] = "01";
            dr["NAME"] = "无";
            dr["GENDER"] = "男";
            dr["REC_AGE"] = "19";
            dr["DEP_NAME"] = "科室";
            dr["ITEM_NAME"] = "白细胞";
            dr["CURRENT_RESULT"] = "21";
            dr["PATIENT_ID"] = "888";
            dr["PATIENT_TYPE"] = "门诊";
            dr["BED"] = "21";
            dr["DISTRICT_NO"] = "申请科室";
            dr["TEST_MEMO"] = "备注";
            dt.Rows.Add(dr);
            #endregion

            // Seven entries, one for each HospitalInfo column built in PrintSampleSearchReport, in
            // order; today's date fills both the start and end time.
            string[] strTitle = { "结果查询报告单", "管理员", System.DateTime.Today.ToString(), System.DateTime.Today.ToString(), "", "", "" };

            // Passing PageID means the template comes from the page record, not from the -10
            // setting.
            string returnStr = PrintSampleSearchReport(dt, strTitle, PageID); //样本查询预览
            dt.Dispose();
            return returnStr;
        }
        private void PreViewSampleStatistic()
        {
            //统计时间段、小组
            ArrayList list = new ArrayList();
            list.Add("统计时间段：2003-9-1---2003-10-1");
            list.Add("统计小组：临检血液");
        }
        /// <summary>
        /// Builds a statistics data set from fixed values covering the last three months and
        /// previews it with the given page.
        /// </summary>
        private void PreViewStatistic(string PageID)
        {

            // These three names label each item row, and the same array is handed to
            // PrintStatisticReport.
            string[] line_Eng = new string[3] { "WBC", "RBC", "红细胞" };

            // The range runs from today minus three months to the current moment; both ends appear
            // in the first title entry.
            DateTime tdate_S = System.DateTime.Today.AddMonths(-3);
            DateTime tdate_E = System.DateTime.Now;
            string[] strTitle = new string[5] { tdate_S.ToShortDateString() + "~" + tdate_E.ToShortDateString(), "", "临检血液", "工作量统计", "检验日期" };
            DataSet dsS = new DataSet();
            DataTable dt = new DataTable("Group");
            dt.Columns.Add("NAME", System.Type.GetType("System.String"));
            dt.Columns.Add("VGRP", System.Type.GetType("System.String"));
            dt.Columns.Add("VCNT", System.Type.GetType("System.Int32"));
            dt.Columns.Add("VFEE", System.Type.GetType("System.Double"));  //检验费
            dt.Columns.Add("PRICE", System.Type.GetType("System.Double"));//单价
            // One group row per month offset 0, 1 and 2 from the start date, each with the same
            // count, fee and price.
            for (int i = 0; i < 3; i++)
            {
                DataRow dr = dt.NewRow();
                dr[0] = tdate_S.AddMonths(i).ToShortDateString();
                dr[1] = tdate_S.AddMonths(i).ToShortDateString();
                dr[2] = 15;
                dr[3] = 560.09;
                dr[4] = 19.09;
                dt.Rows.Add(dr);
            }
            dsS.Tables.Add(dt);
            // One item table per group row, named ItemTable0, ItemTable1 and ItemTable2, so the
            // index links each item table to its group row.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataTable dtemp = new DataTable("ItemTable" + i.ToString());
                dtemp.Columns.Add("NAME", System.Type.GetType("System.String"));
                dtemp.Columns.Add("VCNT", System.Type.GetType("System.Int32"));
                dtemp.Columns.Add("PRICE", System.Type.GetType("System.Double"));
                dtemp.Columns.Add("VFEE", System.Type.GetType("System.Double"));  //检验费
                for (int j = 0; j < 3; j++)
                {
                    DataRow dr = dtemp.NewRow();
                    dr[0] = line_Eng[j];
                    // Each item row keeps count times price equal to fee: 5 × 14.03 = 70.15.
                    dr[1] = 5;
                    dr[2] = 14.03;
                    dr[3] = 70.15;
                    dtemp.Rows.Add(dr);
                }
                dsS.Tables.Add(dtemp);
                dtemp.Dispose();
            }
            PrintStatisticReport(0, dsS, line_Eng, strTitle, PageID); //包括预览
            dsS.Dispose();
            dt.Dispose();
        }
        //样本查询预览
        public string PrintSampleSearchReport(DataTable SampleDataSet, string[] strTitle)
        {            
            // An empty page id makes the private overload take its template, printer and page from
            // the -10 setting.
            return PrintSampleSearchReport(SampleDataSet, strTitle, "");
        }
        private string PrintSampleSearchReport(DataTable SampleDataSet, string[] strTitle, string PageID)
        {
            string strResult = "0";
            try
            {
                DataSet myds = new DataSet();
                string printerName = "";
                string ReportName = "";
                // With a page id, only the template name is resolved, so printerName stays empty;
                // without one, GetPrinterAndReport also sets PageID for GetPageInfo below.
                if (PageID != "")
                {
                    ReportName = GetPagePath(PageID);
                }
                else
                {
                    GetPrinterAndReport(-10, out printerName, out ReportName, out PageID);
                }
                // The caller's table goes in as a renamed copy, not as the table itself.
                myds.Tables.Add(MakeTB_SampleRESULT_LIST(SampleDataSet));  //样本查询

                DataTable table1 = new DataTable("HospitalInfo");
                table1.Columns.Add("HOSPITAL_NAME");    //医院名称
                table1.Columns.Add("TESTER");//报告者
                table1.Columns.Add("STARTTIME");
                table1.Columns.Add("ENDTIME");
                table1.Columns.Add("TESTDATE");
                table1.Columns.Add("TESTGROUP");
                table1.Columns.Add("ReportTitle");
                // Title values fill the columns in order; an array longer than the seven columns
                // throws, and the catch returns that message.
                table1.Rows.Add(strTitle);
                myds.Tables.Add(table1);
                table1.Dispose();
                ReportName = ReportPath + ReportName;
                // A missing template file returns the code "81001" without previewing.
                if (System.IO.File.Exists(ReportName))
                {
                    Report report = new Report();
                    string PageSize = "";
                    string PageWidth = "";
                    string PageHeight = "";
                    string PageOrientation = "";
                    GetPageInfo(PageID, out PageSize, out PageWidth, out PageHeight, out PageOrientation);
                    // Height and width are passed empty, so only page size and orientation reach
                    // the preview.
                    strResult = report.previewReport(ReportName, myds, printerName, PageSize, "", "", PageOrientation, 0);
                    return strResult;
                }
                else return "81001";

            }
            catch (Exception mye)
            {
                return mye.Message;
            }

        }
        /// <summary>
        /// Returns a full copy of the source table, structure and rows, under the name
        /// TB_SAMPLERESULT.
        /// </summary>
        private DataTable MakeTB_SampleRESULT_LIST(DataTable SourceDataSet)
        {
            DataTable dt = new DataTable("TB_SAMPLERESULT");
            // The copy replaces the empty table made above, and the caller's table stays outside
            // the report's data set.
            dt = SourceDataSet.Copy();
            dt.TableName = "TB_SAMPLERESULT";
            return dt;
        }
        #region 打印显微报告单

        //打印显微报告单
        public string PrintMicro(string instrid, string BoardCode, string TestDate, string Tester, int inFlg, int ISShow)
        {
            // An empty page id makes the full overload use the -5 setting.
            return PrintMicro(instrid, BoardCode, TestDate, Tester, "", inFlg, ISShow);
        }
        public string PrintMicro(string instrid, string BoardCode, string TestDate, string Tester, string PageID, int inFlg,int ISShow)
        {
            string strResult = "0";

            string printerName = "";
            string ReportName = "";

            try
            {
                DataSet myds = new DataSet();
                // FillReportMicro returns null when the board has no main record.
                myds = FillReportMicro(instrid, BoardCode, TestDate, Tester, inFlg);
                // A page passed in by the caller gives the template; without one, the template,
                // printer and page come from the -5 setting.
                if (PageID != "")
                    ReportName = GetPagePath(PageID);
                else
                    GetPrinterAndReport(-5, out printerName, out ReportName, out PageID);//获取Report
                // Both ways of finding the template yield a bare file name, which is joined to
                // ReportPath here.
                ReportName = ReportPath + ReportName;
                if (System.IO.File.Exists(ReportName))
                {
                    Report report = new Report();
                    string PageSize = "";
                    string PageWidth = "";
                    string PageHeight = "";
                    string PageOrientation = "";
                    // PageID here is either the caller's or the one GetPrinterAndReport wrote out.
                    GetPageInfo(PageID, out PageSize, out PageWidth, out PageHeight, out PageOrientation);
                   // ISShow is passed through as previewReport's last argument.
                   strResult = report.previewReport(ReportName, myds, printerName, PageSize, "", "", PageOrientation,ISShow);
                    return strResult;
                }
                else
                return "81001";

            }
            catch (Exception mye)
            {
                return mye.Message;
            }

        }

        //组织显微报告单的数据集
        private DataSet FillReportMicro(string instrid, string BoardCode, string TestDate, string Tester, int inflg)
        {
            // Builds up to four tables plus hospital info for one instrument and board; both
            // parameters are set once and reused by every query below.
            string Strsql = "";
            DataSet myds = new DataSet();
            SqlDataAdapter myda = new SqlDataAdapter();
            myda.SelectCommand = new SqlCommand();
            myda.SelectCommand.Connection = sqlConn;
            // A null instrument id or board code is sent as an empty string.
            myda.SelectCommand.Parameters.AddWithValue("@instrid", instrid ?? "");
            myda.SelectCommand.Parameters.AddWithValue("@BoardCode", BoardCode ?? "");

            #region 填充数据集
            //第一张表
            Strsql = "";
            // Main run record, with the wavelength of each of its two filters pulled through two
            // aliased joins on the filter table.
            Strsql = @"SELECT tb_labbymain.*, tb_labmbyfilter1.wavelen as wavelen1,"
            + @"tb_labmbyfilter2.wavelen as wavelen2  FROM tb_labbymain "
            + @"LEFT JOIN tb_labmbyfilter tb_labmbyfilter1 ON tb_labmbyfilter1.instrid=tb_labbymain.instrid"
            + @" AND tb_labmbyfilter1.filterno=tb_labbymain.filter1 LEFT JOIN tb_labmbyfilter tb_labmbyfilter2 "
            + @"ON tb_labmbyfilter2.instrid=tb_labbymain.instrid AND tb_labmbyfilter2.filterno=tb_labbymain.filter2 "
            + @"where tb_labbymain.instrid=@instrid and tb_labbymain.testno=@BoardCode";
            myda.SelectCommand.CommandText = Strsql;
            ExecuteSQL(myda, myds, "tb_labbymain");
            #endregion
            // With no main record, no further tables are built and the caller receives null.
            if (myds.Tables["tb_labbymain"].Rows.Count <= 0)
            {
                return null;
            }

            #region 第二张表
            Strsql = "";
            // inflg is written into the SQL text as a constant column SPARE_FLG; being an int, it
            // appears there as plain digits.
            Strsql = @"SELECT TB_GENERAL_ITEM_PROPERTY.NAME ,TB_GENERAL_ITEM_PROPERTY.ITEM_CODE "
         + @",TB_GENERAL_ITEM_PROPERTY.SHORTNAME ,TB_GENERAL_ITEM_PROPERTY.RESULT_TYPE,"
         + inflg + @" AS SPARE_FLG FROM TB_GENERAL_ITEM_PROPERTY LEFT JOIN tb_labbymain"
         + @" ON tb_labbymain.itemno=TB_GENERAL_ITEM_PROPERTY.ITEM_CODE "
         + @"where tb_labbymain.instrid=@instrid and tb_labbymain.testno=@BoardCode";
            myda.SelectCommand.CommandText = Strsql;
            ExecuteSQL(myda, myds, "TB_GENERAL_ITEM_PROPERTY");
            #endregion
            #region 第三张表
            Strsql = "";
            // Item settings for the run, with both of the item's filter numbers turned into
            // wavelengths.
            Strsql = @"SELECT TB_LABMBYITEM.instrid as instrid ,TB_LABMBYITEM.itemno as itemno,"
                + @"TB_LABMBYITEM.grey as grey,TB_LABMBYITEM.grey2 as grey2,"
                + @"TB_LABMBYITEM.formula as formula,TB_LABMBYITEM.cutoff as cutoff,"
                + @"tb_labmbyfilter1.wavelen as filter1,tb_labmbyfilter2.wavelen as filter2"
                + @" FROM tb_labbymain LEFT JOIN TB_LABMBYITEM ON tb_labbymain.instrid=TB_LABMBYITEM.instrid"
                + @" AND tb_labbymain.itemno=TB_LABMBYITEM.itemno LEFT JOIN tb_labmbyfilter tb_labmbyfilter1 "
                + @"ON tb_labmbyfilter1.instrid=TB_LABMBYITEM.instrid AND tb_labmbyfilter1.filterno="
                + @"TB_LABMBYITEM.filter1 LEFT JOIN tb_labmbyfilter tb_labmbyfilter2 ON "
                + @"tb_labmbyfilter2.instrid=TB_LABMBYITEM.instrid AND tb_labmbyfilter2.filterno="
                + @"TB_LABMBYITEM.filter2 where tb_labbymain.instrid=@instrid and tb_labbymain.testno=@BoardCode";
            myda.SelectCommand.CommandText = Strsql;
            ExecuteSQL(myda, myds, "TB_LABMBYITEM");
            #endregion
            #region 第四张表
            // The detail table depends on inflg: 0 adds the run's background value to each od, 1
            // keeps the raw od, and any other value builds no detail table.
            if (inflg == 0)
            {
                Strsql = "";
                // Example: od 0.1234 and background 0.0500, both cast to decimal(8,4), sum to
                // 0.1734, and that is returned as text.
                Strsql = "SELECT tb_labbydetail.result as result,tb_labbydetail.instrid as instrid,"
            + "tb_posno.posno as posno,tb_labbydetail.sampleno as sampleno,tb_labbydetail.pnflag as pnflag,"
            + "tb_labbydetail.reserver as reserver,cast(cast(tb_labbydetail.od as decimal(8,4)) + cast(tb_labbymain.bc as decimal(8,4)) as varchar(20)) as od" //od变为od加上背景值的的值
            + ",tb_labbydetail.testno as testno "
            + " FROM tb_posno left join tb_labbydetail on tb_labbydetail.posno=tb_posno.posno and tb_labbydetail.instrid=@instrid and tb_labbydetail.testno=@BoardCode left join tb_labbymain on tb_labbymain.testno= tb_labbydetail.testno order by tb_posno.posno";
                myda.SelectCommand.CommandText = Strsql;
                ExecuteSQL(myda, myds, "tb_labbydetail");

            }
            if (inflg == 1)
            {
                Strsql = "";
                // Same columns and row layout as the inflg 0 query, but od is only cast to text,
                // with no background added.
                Strsql = "SELECT cast(tb_labbydetail.od as varchar(20)) as od,tb_labbydetail.result as result,"
                + "tb_labbydetail.instrid as instrid,"
                + "tb_posno.posno as posno,tb_labbydetail.sampleno as sampleno,tb_labbydetail.pnflag as pnflag,"
                + "tb_labbydetail.reserver as reserver,tb_labbydetail.testno as testno"
                + "  FROM tb_posno left join tb_labbydetail on tb_labbydetail.posno=tb_posno.posno and tb_labbydetail.instrid=@instrid and tb_labbydetail.testno=@BoardCode" + " left join tb_labbymain on tb_labbymain.testno= tb_labbydetail.testno order by tb_posno.posno";
                myda.SelectCommand.CommandText = Strsql;
                ExecuteSQL(myda, myds, "tb_labbydetail");
            }
            #endregion
            // Hospital info is added only after all query tables, and only when a main record was
            // found.
            myds.Tables.Add(MakeHospitalInfoTable());
            return myds;

        }
        #endregion
        #region 未用函数
        /// <summary>
        /// Overwrites SAMPLE_ID with a fixed label for rows whose TEST_PROPERTY equals one of the
        /// four codes; rows with any other code keep their value.
        /// </summary>
        private void AddSampleID(DataTable dt)
        {
            DataRow[] dr = dt.Select("TEST_PROPERTY='001'");
            foreach (DataRow row in dr)
            {
                row["SAMPLE_ID"] = "空白";
            }

            dr = dt.Select("TEST_PROPERTY='002'");
            foreach (DataRow row in dr)
            {
                row["SAMPLE_ID"] = "阴性对照";
            }

            dr = dt.Select("TEST_PROPERTY='003'");
            foreach (DataRow row in dr)
            {
                row["SAMPLE_ID"] = "阳性对照";
            }

            dr = dt.Select("TEST_PROPERTY='004'");
            foreach (DataRow row in dr)
            {
                row["SAMPLE_ID"] = "QC";
            }
        }
        #endregion
        /// <summary>
        /// The shorter overload fixes inFlg at 1.
        /// </summary>
        public string PrintHZWorkList(string StartDate, string EndDate, string StartOrderID, string EndOrderID, string[] OrderIDs, string TestGroup, int ShowEnable)
        {
            return PrintHZWorkList(StartDate, EndDate, StartOrderID, EndOrderID, OrderIDs, TestGroup, ShowEnable, 1);
        }
        public string PrintHZWorkList(string StartDate, string EndDate, string StartOrderID, string EndOrderID, string[] OrderIDs, string TestGroup, int ShowEnable, int inFlg)
        {
            string returnStr = "0"; ;
            DataSet worklist_DS = new DataSet();
            // inFlg is passed on to the query and also picks the template variant below.
            worklist_DS = GetSampleListDataSet2(StartDate, EndDate, StartOrderID, EndOrderID, OrderIDs, TestGroup, inFlg);  //号池信息
            // An empty sample list returns a message asking for new print conditions, without
            // opening a preview.
            if (worklist_DS.Tables["TB_SAMPLE_LIST"].Rows.Count <= 0)
            { return "无可打印数据，请重新输入打印条件！"; }
            Report myReport = new Report();
            string PrinterName = "";
            string ReportName = "";
            string PageID = "";

            // PageID starts empty, so the -11 setting supplies the printer, template and page id.
            if (PageID != "")
                ReportName = GetPagePath(PageID);
            else
            {
                GetPrinterAndReport(-11, out PrinterName, out ReportName, out PageID);
                // inFlg 3 turns "X.rpt" into "X_Order.rpt" and inFlg 2 into "X_Store.rpt"; Replace
                // changes every ".rpt" in the name.
                if (inFlg == 3) ReportName = ReportName.Replace(".rpt", @"_Order.rpt");  //订单用不同格式
                else if (inFlg == 2) ReportName = ReportName.Replace(".rpt", @"_Store.rpt");
            }
            ReportName = ReportPath + ReportName;
            string PageSize = "";
            string PageWidth = "";
            string PageHeight = "";
            string PageOrientation = "";  //样本报告单
            GetPageInfo(PageID, out PageSize, out PageWidth, out PageHeight, out PageOrientation);
            // Height and width are passed empty; only the page id's size and orientation are
            // applied.
            returnStr = myReport.previewReport(ReportName, worklist_DS, PrinterName, PageSize, "", "", PageOrientation, 0);  //预览报告单  

            return returnStr;
        }
        //自定义号池格式
        public string PrintHZWorkList(DataSet sqlDS)
        {
            string returnStr = "0"; ;
            Report myReport = new Report();
            string ReportName = "";
            string PrinterName = "";
            string PageID = "";
            ReportName = "Report_WorkList_List.rpt";
            ReportName = ReportPath + ReportName;
            string PageSize = "";
            string PageWidth = "";
            string PageHeight = "";
            string PageOrientation = "";
            // PageID is empty here, so page size and orientation are whatever GetPageInfo gives
            // for an empty id.
            GetPageInfo(PageID, out PageSize, out PageWidth, out PageHeight, out PageOrientation);
            returnStr = myReport.previewReport(ReportName, sqlDS, PrinterName, PageSize, "", "", PageOrientation, 0);
            return returnStr;
        }
    }
}
