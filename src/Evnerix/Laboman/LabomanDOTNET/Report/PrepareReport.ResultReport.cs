/*
 * Builds DataSets from SQL Server queries and passes them to Report.previewReport to print three
 * kinds of report: a code report for an order serial number, a sample report for an order ID, and
 * result reports for one or more samples grouped by page. Each print path fills a DataSet first,
 * then resolves the report file and printer through GetPrinterAndReport or GetPagePath, prefixes
 * ReportPath, looks up page size and orientation, and treats only a previewReport status of "0" as
 * success. All queries share the class's sqlConn connection, and most go through the ExecuteSQL
 * helper. Result-report filling probes with IsInTodayTable to choose between TODAY and HISTORY
 * tables. Values spliced into SQL text pass through EscapeSqlLiteral first.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using CommonClass;

namespace Evnerix.Laboman.LabomanDOTNET.Report
{
    /// <summary>
    /// 打印报告整理数据源类
    /// </summary>
    public partial class PrepareReport
    {
        #region Print Code Report
        /// <summary>
        /// Passes an empty page ID, so the private overload takes printer, report file and page ID
        /// from the -4 setting of GetPrinterAndReport.
        /// </summary>
        public bool PrintCodeReport(string strCode)
        {
            return this.PrintCodeReport(strCode, "");
        }

        /// <summary>
        /// Returns true only when FillCodeReport yields data, a TB_SYSTEM_PAGES row exists for the
        /// page ID, and previewReport returns "0".
        /// </summary>
        private bool PrintCodeReport(string strCode, string PageID)
        {
            bool bResult = false;

            // The empty DataSet created here is replaced at once by FillCodeReport's result.
            DataSet tstReport = new DataSet();
            tstReport = FillCodeReport(strCode);
            // Passed as previewReport's last argument; the sample and result paths pass the
            // caller's ShowEnable in this position instead.
            int showModal = 0;
            if (tstReport != null)
            {
                string strPrinterName = "";
                string strReportSource = "";

                // With an explicit page ID only the report path is looked up, so strPrinterName
                // stays empty. Otherwise GetPrinterAndReport also overwrites PageID, which the
                // page query below then uses.
                if (PageID != "")
                    strReportSource = this.GetPagePath(PageID);
                else
                    this.GetPrinterAndReport(- 4, out strPrinterName, out strReportSource, out PageID);
 
                Report reportDocument = new Report();
                // The report path from either branch is joined onto ReportPath without a
                // separator, so it must already be relative to that folder.
                strReportSource = ReportPath + strReportSource;

                // Page size and orientation come from the first TB_SYSTEM_PAGES row with this page
                // ID; with no such row nothing is printed and false is returned, as it is when
                // previewReport does not return "0".
                SqlDataAdapter sda_Page = new SqlDataAdapter("SELECT * FROM TB_SYSTEM_PAGES WHERE PAGE_ID=@PageID", sqlConn);
                sda_Page.SelectCommand.Parameters.AddWithValue("@PageID", PageID);
                // The page row is added to the same DataSet that goes to the report, so the report
                // data source holds a "Page" table beside TB_ORDER.
                sda_Page.Fill(tstReport, "Page");
                if (tstReport.Tables["Page"].Rows.Count > 0)
                {
                    string strSize = tstReport.Tables["Page"].Rows[0]["PAGE_SIZE"].ToString().Trim();
                    string strWidth = tstReport.Tables["Page"].Rows[0]["PAGE_WIDTH"].ToString().Trim();
                    string strHight = tstReport.Tables["Page"].Rows[0]["PAGE_HEIGHT"].ToString().Trim();
                    string strOrientation = tstReport.Tables["Page"].Rows[0]["PAGE_ORIENTATION"].ToString().Trim();
                    // previewReport takes height before width, so strHight is passed ahead of
                    // strWidth.
                    bResult = reportDocument.previewReport(strReportSource, tstReport, strPrinterName, strSize, strHight, strWidth, strOrientation, showModal) == "0";
                }

                if (sda_Page != null) sda_Page.Dispose();
                if (reportDocument != null) reportDocument.Dispose();
            }
            else
                bResult = false;

            if (tstReport != null) tstReport.Dispose();
            return bResult;
        }

        /// <summary>
        /// Loads TB_ORDER rows whose SERIAL_NO equals the code, then replaces SERIAL_NO in memory
        /// with the code wrapped in asterisks. Nothing is written back to the database.
        /// </summary>
        private DataSet FillCodeReport(string strOrderID)
        {
            DataSet codingReport = new DataSet();
            SqlDataAdapter myCommand = new SqlDataAdapter();
            myCommand.SelectCommand = new SqlCommand();
            myCommand.SelectCommand.Connection = sqlConn;

            string myCommandText = "SELECT * FROM TB_ORDER WHERE SERIAL_NO='" + EscapeSqlLiteral(strOrderID) + "'";
            myCommand.SelectCommand.CommandText = myCommandText;
            ExecuteSQL(myCommand, codingReport, "TB_ORDER");

            if (codingReport.Tables["TB_ORDER"].Rows.Count < 0)
            {
                //"没有检测项目
                return null;
            }

            // With no matching order, a single placeholder row holding only the wrapped code, an
            // empty NAME and an empty GENDER is added, so the report still has one row to print.
            if (codingReport.Tables["TB_ORDER"].Rows.Count == 0)
            {
                DataRow newTestInfo = codingReport.Tables["TB_ORDER"].NewRow();
                newTestInfo["SERIAL_NO"] = "*" + strOrderID + "*";
                newTestInfo["NAME"] = "";
                newTestInfo["GENDER"] = "";
                codingReport.Tables["TB_ORDER"].Rows.Add(newTestInfo);
            }
            else
            {
                // Every matching row gets the same value; for example, strOrderID "1001" becomes
                // "*1001*".
                foreach (DataRow tstResult in codingReport.Tables["TB_ORDER"].Rows)
                {
                    tstResult["SERIAL_NO"] = "*" + strOrderID + "*";
                }
            }
            return codingReport;
        }
        #endregion

        #region 打印样本报告 SAMPLE REPORT
        /// <summary>
        /// Passes an empty page ID; the private four-argument overload then fixes PrintType at 0,
        /// which selects the -7 printer setting.
        /// </summary>
        public bool PrintReport(string OrderID, string strRDate, int ShowEnable)
        {
            return this.PrintReport(OrderID, strRDate, ShowEnable, "");
        }

        /// <summary>
        /// Returns false when FillReport returns null or no page row exists, and otherwise returns
        /// whether previewReport gave "0". PrintType matters only when PageID is empty: 0 picks the
        /// -7 setting, and any other value picks -4.
        /// </summary>
        public bool PrintReport(string OrderID, string strRDate, int ShowEnable, string PageID, int PrintType)
        {
            DataSet tstReport = new DataSet();
            // FillReport returns null if any of its three tables comes back empty, and that leads
            // straight to false.
            tstReport = FillReport(OrderID, strRDate);

            if (tstReport != null)
            {
                string strPrinterName = "";
                string strReportSource = "";

                //打印机表ID
                if (PageID != "")
                    strReportSource = this.GetPagePath(PageID);
                else
                {
                    if (PrintType == 0)
                        this.GetPrinterAndReport(- 7, out strPrinterName, out strReportSource, out PageID);
                    else
                        this.GetPrinterAndReport(- 4, out strPrinterName, out strReportSource, out PageID);
                }

                Report reportDocument = new Report();
                strReportSource = ReportPath + strReportSource;

                // The page lookup works as in the code report: the "Page" table joins the report
                // DataSet, and its first row supplies size and orientation.
                SqlDataAdapter sda_Page = new SqlDataAdapter("SELECT * FROM TB_SYSTEM_PAGES WHERE PAGE_ID=@PageID", sqlConn);
                sda_Page.SelectCommand.Parameters.AddWithValue("@PageID", PageID);
                sda_Page.Fill(tstReport, "Page");
                if (tstReport.Tables["Page"].Rows.Count > 0)
                {
                    string strSize = tstReport.Tables["Page"].Rows[0]["PAGE_SIZE"].ToString().Trim();
                    string strWidth = tstReport.Tables["Page"].Rows[0]["PAGE_WIDTH"].ToString().Trim();
                    string strHight = tstReport.Tables["Page"].Rows[0]["PAGE_HEIGHT"].ToString().Trim();
                    string strOrientation = tstReport.Tables["Page"].Rows[0]["PAGE_ORIENTATION"].ToString().Trim();
                    // Only "0" from previewReport is success.
                    string status = reportDocument.previewReport(strReportSource, tstReport, strPrinterName, strSize, strHight, strWidth, strOrientation, ShowEnable);
                    if (sda_Page != null) sda_Page.Dispose();
                    reportDocument.Dispose();
                    return status == "0";
                }
                else
                {
                    // With no page row nothing is previewed, but the adapter and report object are
                    // still released before returning false.
                    if (sda_Page != null) sda_Page.Dispose();
                    reportDocument.Dispose();
                    return false;
                }
            }
            else
                return false;
        }

        //打印样本报告
        private bool PrintReport(string OrderID, string strRDate, int ShowEnable, string PageID)
        {
            // Fixes PrintType at 0 for callers that give only a page ID.
            return this.PrintReport(OrderID, strRDate, ShowEnable, PageID, 0);
        }

        /// <summary>
        /// Builds the sample-report DataSet with three tables: TB_ORDER for the order, TB_SAMPLING
        /// for its TB_ORDER_TEST rows, and TB_ORDER_TEST for test names joined from the item
        /// property table. Returns null as soon as any of them is empty.
        /// </summary>
        private DataSet FillReport(string strOrderID, string strDate)
        {
            DataSet sampleReport = new DataSet();
            SqlDataAdapter myCommand = new SqlDataAdapter();
            myCommand.SelectCommand = new SqlCommand();
            myCommand.SelectCommand.Connection = sqlConn;

            string myCommandText;
            myCommandText = "SELECT * FROM TB_ORDER WHERE ORDER_ID='" + EscapeSqlLiteral(strOrderID) + "'";
            myCommand.SelectCommand.CommandText = myCommandText;
            ExecuteSQL(myCommand, sampleReport, "TB_ORDER");

            if (sampleReport.Tables["TB_ORDER"].Rows.Count <= 0)
            {
                //"没有报告项目
                return null;
            }

            myCommandText = "SELECT * FROM TB_ORDER_TEST";
            myCommandText += " WHERE ORDER_ID='" + EscapeSqlLiteral(strOrderID) + "'";
            myCommand.SelectCommand.CommandText = myCommandText;
            // The TB_ORDER_TEST rows are stored under the table name TB_SAMPLING; the same table
            // is queried again below under its own name with a join.
            ExecuteSQL(myCommand, sampleReport, "TB_SAMPLING");

            if (sampleReport.Tables["TB_SAMPLING"].Rows.Count <= 0)
            {
                //"没有报告项目
                return null;
            }

            // Select() with no filter returns all TB_SAMPLING rows as an array.
            DataRow[] rowOrder = sampleReport.Tables["TB_SAMPLING"].Select();
            foreach (DataRow currentCheckInfo in sampleReport.Tables["TB_ORDER"].Rows)
            {
                //报告日期 
                currentCheckInfo["REQUEST_SRC"] = strDate;

                for (int i = 0; i < rowOrder.Length; i++)
                {
                    // Every order row gets S_OPERATOR and SAMPLING_TIME from the first TB_SAMPLING
                    // row, placed in SPARE_FLG and SPARE_MES.
                    currentCheckInfo["SPARE_FLG"] = rowOrder[0]["S_OPERATOR"];
                    currentCheckInfo["SPARE_MES"] = rowOrder[0]["SAMPLING_TIME"];
                }
            }

            // Reuses SPARE_MES and SPARE_FLG as aliases for the item's short name and name. The
            // LEFT JOIN keeps tests with no matching item property, leaving those two columns
            // null.
            myCommandText = "SELECT TB_GENERAL_ITEM_PROPERTY.SHORTNAME AS SPARE_MES,";
            myCommandText += @"TB_ORDER_TEST.ORDER_ID AS ORDER_ID,";
            myCommandText += " TB_GENERAL_ITEM_PROPERTY.NAME AS SPARE_FLG";
            myCommandText += " FROM TB_ORDER_TEST LEFT JOIN TB_GENERAL_ITEM_PROPERTY";
            myCommandText += " ON TB_GENERAL_ITEM_PROPERTY.ITEM_CODE=TB_ORDER_TEST.SET_ITEM_CODE";
            myCommandText += " WHERE TB_ORDER_TEST.ORDER_ID='" + EscapeSqlLiteral(strOrderID) + "'";

            myCommand.SelectCommand.CommandText = myCommandText;
            ExecuteSQL(myCommand, sampleReport, "TB_ORDER_TEST");

            if (sampleReport.Tables["TB_ORDER_TEST"].Rows.Count <= 0)
            {
                return null;
            }
            return sampleReport;
        }

        #endregion

        #region Print Result Report
        /// <summary>
        /// Defaults PrintCon to "1", which applies no patient-type filter in FillReport.
        /// </summary>
        public string PrintReport(string[] SampleIDs, string[] SampleCodes, string[] TestDates,
                                    string[] TestGroups, int ShowEnable)
        {
            return this.PrintReport(SampleIDs, SampleCodes, TestDates, TestGroups, ShowEnable, "1");
        }

        /// <summary>
        /// Prints several samples, one previewReport call per distinct page ID. First, each
        /// sample's instrument list picks its printer, report file and page ID. Next, the page IDs
        /// are reduced to distinct values, and all samples sharing one are merged into a single
        /// DataSet. Returns "0" on success, the first non-"0" status from previewReport, or "82004"
        /// when a page group yields no data. The four arrays are read in parallel by index, so each
        /// must be at least as long as SampleIDs.
        /// </summary>
        public string PrintReport(string[] SampleIDs, string[] SampleCodes, string[] TestDates,
                                    string[] TestGroups, int ShowEnable, string PrintCon)
        {
            string result = "0";
            string[] strRPath = new string[SampleIDs.Length];
            string[] strRPageID = new string[SampleIDs.Length];
            string[] strPrinter = new string[SampleIDs.Length];
            for (int i = 0; i < SampleIDs.Length; i++)
            {
                int instcnt;
                string strPrinterName;
                string strReportPath;
                byte bPageID;
                // instcnt is the number of distinct creators found; an empty or null list replaces
                // it with 2 before the printer lookup.
                string instrument = this.GetInstrument(SampleIDs[i], SampleCodes[i], TestDates[i], TestGroups[i], out instcnt);
                if (instrument == null || instrument.Equals(""))
                    instcnt = 2;

                this.GetPrinterAndReport(TestGroups[i], instrument, out strPrinterName, out strReportPath, out bPageID, instcnt);
                // Checked only for group "FS" because && stops early, and then SampleIDs[i] must
                // be non-empty for Substring. For example, "urine.rpt" becomes "urine_zskt.rpt"
                // when the sample ID starts with "A".
                if (TestGroups[i] == "FS" && SampleIDs[i].Substring(0, 1) == "A")
                    strReportPath = strReportPath.Replace(".rpt", "_zskt.rpt");
                strRPath[i] = strReportPath;
                // strRPageID holds the page ID and strPrinter holds the printer name; the grouping
                // loops below rely on these two arrays exactly as filled here.
                strRPageID[i] = bPageID.ToString();
                strPrinter[i] = strPrinterName;
            }

            ArrayList alPageID = new ArrayList();
            ArrayList alPrinter = new ArrayList();
            ArrayList alRPath = new ArrayList();


            // Keeps the first occurrence of each page ID with that sample's report path and
            // printer. For example, page IDs "3","5","3" give groups "3" and "5", and the third
            // sample prints with the first sample's report and printer.
            for (int i = 0; i < strRPageID.Length; i++)
            {
                if (!alPageID.Contains(strRPageID[i]))
                {
                    alPageID.Add(strRPageID[i]);
                    alRPath.Add(strRPath[i]);
                    alPrinter.Add(strPrinter[i]);
                }
            }

            for (int i = 0; i < alPageID.Count; i++)
            {
                // 根据打印机Id循环打印
                DataSet ds = new DataSet();
                // Scans all samples for each group, so samples print in their original order
                // within a group.
                for (int j = 0; j < strRPageID.Length; j++)
                {
                    if (strRPageID[j] == Convert.ToString(alPageID[i]))
                    {
                        DataSet rds = new DataSet();
                        // Samples for which FillReport returns null are skipped without error, and
                        // the rest of the group still prints.
                        rds = this.FillReport(SampleIDs[j], SampleCodes[j], TestDates[j], TestGroups[j], PrintCon);
                        if (rds != null)
                        {
                            // Merge combines tables by name, so rows from several samples end up
                            // in the same TB_TEST_INFO, TB_UF_ITEM_RESULT and other tables.
                            ds.Merge(rds);
                            rds.Dispose();
                        }
                    }
                }

                // A table count of zero means every sample in this group returned null; "82004" is
                // then returned and later groups are not printed.
                if (ds != null && ds.Tables.Count > 0)
                {
                    Report reportDocument = new Report();
                    string strReportSource = Convert.ToString(alRPath[i]);
                    strReportSource = ReportPath + strReportSource;

                    string strSize = "";
                    string strWidth = "";
                    string strHight = "";
                    string strOrientation = "";
                    // Page settings come from GetPageInfo here, whereas the single-order paths
                    // query TB_SYSTEM_PAGES directly.
                    this.GetPageInfo(Convert.ToString(alPageID[i]), out strSize, out strWidth, out strHight, out strOrientation);

                    result = reportDocument.previewReport(strReportSource, ds, Convert.ToString(alPrinter[i]), strSize, strHight, strWidth, strOrientation, ShowEnable);
                    if (ds != null) ds.Dispose();
                    reportDocument.Dispose();
                    // Groups already sent to previewReport stay printed; the first failing status
                    // stops the remaining groups.
                    if (result != "0") return result;
                }
                else
                {
                    if (ds != null) ds.Dispose();
                    return "82004";
                }
            }
            // With an empty SampleIDs array no group runs, and "0" is returned.
            return result;
        }

        /// <summary>
        /// Returns the distinct CREATOR values of valid serial-0 results, joined by commas, for
        /// example "U1,U2". The TODAY table is used when it has any such rows, and the HISTORY
        /// table otherwise. InstrumentCount is the number of distinct creators, and the result is
        /// "" when there are none.
        /// </summary>
        private string GetInstrument(string SampleID, string SampleCode, string TestDate, string TestGroup, out int InstrumentCount)
        {
            SampleID = EscapeSqlLiteral(SampleID);
            SampleCode = EscapeSqlLiteral(SampleCode);
            TestDate = EscapeSqlLiteral(TestDate);
            TestGroup = EscapeSqlLiteral(TestGroup);

            string strInstSQL = "SELECT DISTINCT CREATOR FROM TB_TODAY_ITEM_RESULT WHERE SAMPLE_ID='" + SampleID + "' AND SAMPLE_CODE='" + SampleCode + "'"
                                + "AND TEST_DATE='" + TestDate + "' AND TEST_GROUP='" + TestGroup + "'" + "AND serial_no=0 and valid_flg=0";

            // IsInTodayTable runs the full query itself, so the chosen query is executed a second
            // time below to read its rows.
            if (!this.IsInTodayTable(strInstSQL))
            {
                strInstSQL = "SELECT DISTINCT CREATOR FROM TB_HISTORY_ITEM_RESULT WHERE SAMPLE_ID='" + SampleID + "' AND SAMPLE_CODE='" + SampleCode + "'"
                            + "AND TEST_DATE='" + TestDate + "' AND TEST_GROUP='" + TestGroup + "'" + "AND serial_no=0 and valid_flg=0";
            }

            SqlDataAdapter myCommand = new SqlDataAdapter(strInstSQL, this.sqlConn);
            DataSet InstrumentList = new DataSet();
            myCommand.Fill(InstrumentList, "Instrument");
            // The filled table is "Instrument", the only table in the DataSet, so Tables[0] and
            // Tables["Instrument"] are the same.
            InstrumentCount = InstrumentList.Tables[0].Rows.Count;
            if (InstrumentCount > 0)
            {
                string strInstCollection = "";

                foreach (DataRow curInst in InstrumentList.Tables["Instrument"].Rows)
                {
                    strInstCollection = strInstCollection + curInst["CREATOR"].ToString() + ",";
                }

                // Removes the trailing comma added after the last creator; "U1,U2," becomes
                // "U1,U2".
                if (strInstCollection.EndsWith(",")) strInstCollection = strInstCollection.Substring(0, strInstCollection.Length - 1);
                return strInstCollection;
            }
            return "";
        }


        /// <summary>
        /// Passes PrintCon "", which, like "1", applies no patient-type filter.
        /// </summary>
        private DataSet FillReport(string SampleID, string SampleCode, string TestDate, string TestGroup)
        {
            return this.FillReport(SampleID, SampleCode, TestDate, TestGroup, "");
        }

        /// <summary>
        /// Builds one sample's result-report DataSet. Tables keep TODAY names (TB_TODAY_TEST_STATUS
        /// and others) even when HISTORY tables are read, so the report sees the same names either
        /// way. Returns null when the test info, the item results or the status rows are empty. The
        /// unescaped IDs are passed to the comment and hospital tables at the end.
        /// </summary>
        private DataSet FillReport(string SampleID, string SampleCode, string TestDate, string TestGroup, string PrintCon)
        {
            string sqlSampleID = EscapeSqlLiteral(SampleID);
            string sqlSampleCode = EscapeSqlLiteral(SampleCode);
            string sqlTestDate = EscapeSqlLiteral(TestDate);
            string sqlTestGroup = EscapeSqlLiteral(TestGroup);

            // 当天/历史表名标识
            string HORT = "";

            //"结果数据源
            DataSet testReport = new DataSet();
            SqlDataAdapter myCommand = new SqlDataAdapter();

            // "报告结果内容
            myCommand.SelectCommand = new SqlCommand();
            myCommand.SelectCommand.Connection = this.sqlConn;

            bool flagIsInToday = true;

            string myCommandText = "select * from TB_TODAY_TEST_INFO where SAMPLE_CODE= '" + sqlSampleCode + "' AND SAMPLE_ID= '" + sqlSampleID + "' AND TEST_DATE= '" + sqlTestDate +
                                "' AND TEST_GROUP= '" + sqlTestGroup + "' ";
            // PrintCon "0" drops samples whose PATIENT_TYPE is outpatient (门诊) or emergency (急诊).
            if (PrintCon == "0")
            {
                myCommandText += " AND PATIENT_TYPE<>'门诊'";
                myCommandText += " AND PATIENT_TYPE<>'急诊'";
            }

            // The TODAY/HISTORY choice is made once here, from the test info table, and drives
            // every later query. Replacing "_TODAY_" turns TB_TODAY_TEST_INFO into
            // TB_HISTORY_TEST_INFO while keeping the same filters.
            if (!this.IsInTodayTable(myCommandText))
            {
                myCommandText = myCommandText.Replace("_TODAY_", "_HISTORY_");
                flagIsInToday = false;
            }
            myCommand.SelectCommand.CommandText = myCommandText;
            ExecuteSQL(myCommand, testReport, "TB_TEST_INFO");

            if (testReport.Tables["TB_TEST_INFO"].Rows.Count <= 0)
            {
                //"没有报告项目
                return null;
            }

            // HORT is spliced into table names such as TB_TODAY_ITEM_RESULT and
            // TB_HISTORY_ITEM_RESULT.
            if (flagIsInToday)
                HORT = "TODAY";
            else
                HORT = "HISTORY";

            foreach (DataRow curTestInfo in testReport.Tables["TB_TEST_INFO"].Rows)
            {
                // Each REC_AGE value is replaced in memory by RealAge applied to its string form.
                curTestInfo["REC_AGE"] = RealAge(curTestInfo["REC_AGE"].ToString());
            }

            #region 查询结果项目
            // Selects only results with serial_no 0, valid_flg 0 and PRINT_FLG 0, sorted by the
            // item's TEST_TYPE and then PRINT_SEQ. The LEFT JOINs keep results that have no item
            // property or instrument, with null names.
            myCommandText = "Select SAMPLE_CODE, SAMPLE_ID, TEST_DATE, TEST_GROUP, SERIAL_NO, " +
                            "TB_GENERAL_ITEM_PROPERTY.ITEM_CODE,TB_GENERAL_ITEM_PROPERTY.NAME as ITEM_NAME, TB_GENERAL_ITEM_PROPERTY.SHORTNAME AS ITEM_SHORTNAME, TB_" +
                            HORT +
                            "_ITEM_RESULT.DEFAULT_VIEW as SPARE_MES, TB_" + HORT + "_ITEM_RESULT.DEFAULT_VIEW as DEFAULT_VIEW," +
                            " TB_CURRENT_INSTRUMENT.NAME AS CREATOR, TEST_TIME, TB_" +
                            HORT + "_ITEM_RESULT.TEST_METHOD, TB_" +
                            HORT + "_ITEM_RESULT.RESULT_TYPE, CURRENT_RESULT, ORIGINAL_RESULT, RESULT_FLG, LIMIT_FLG, PREVIOUS_FLG, LIMIT_CHKER, LIMIT_CHK_TIME, TB_" +
                            HORT + "_ITEM_RESULT.NORMAL_HIGH, TB_" +
                            HORT + "_ITEM_RESULT.NORMAL_LOW, ADDT_RESULT, OTHER_RESULT, CREATE_METHOD, TB_" +
                            HORT + "_ITEM_RESULT.VALID_FLG, REVISE_TYPE, TB_" +
                            HORT + "_ITEM_RESULT.REVISOR, TB_" +
                            HORT + "_ITEM_RESULT.REVISE_TIME, MULTI_REVISE, TB_" +
                            HORT + "_ITEM_RESULT.SPARE_FLG, TB_" +
                            HORT + "_ITEM_RESULT.SPARE_MES,TB_GENERAL_ITEM_PROPERTY.OFFICIAL_CODE, TB_" +
                            HORT + "_ITEM_RESULT.UNIT AS UNIT " +
                            " FROM TB_" +
                            HORT + "_ITEM_RESULT " +
                            " LEFT JOIN TB_GENERAL_ITEM_PROPERTY ON TB_" +
                            HORT +
                            "_ITEM_RESULT.ITEM_CODE = TB_GENERAL_ITEM_PROPERTY.ITEM_CODE " +
                            "LEFT JOIN TB_CURRENT_INSTRUMENT on TB_" + HORT + "_ITEM_RESULT.creator=TB_CURRENT_INSTRUMENT.instrument_id " +
                            "WHERE SAMPLE_CODE= '" + sqlSampleCode + "'" +
                            " AND SAMPLE_ID= '" + sqlSampleID + "'" +
                            " AND TEST_DATE= '" + sqlTestDate + "'" +
                            " AND TEST_GROUP= '" + sqlTestGroup + "'" +
                            "AND serial_no=0 and TB_" + HORT + "_ITEM_RESULT.valid_flg=0 AND TB_" + HORT + "_ITEM_RESULT.PRINT_FLG=0 " +
                            "ORDER BY TB_GENERAL_ITEM_PROPERTY.TEST_TYPE,TB_GENERAL_ITEM_PROPERTY.PRINT_SEQ";

            myCommand.SelectCommand.CommandText = myCommandText;
            #endregion

            // Stored as TB_UF_ITEM_RESULT whichever table the rows came from.
            ExecuteSQL(myCommand, testReport, "TB_UF_ITEM_RESULT");
            if (testReport.Tables["TB_UF_ITEM_RESULT"].Rows.Count <= 0)
            {
                // 没有报告项目
                return null;
            }

            // 显示F/P
            string fpResult = "";
            // fpResult is the item 70011 value divided by an item 70017 value and rounded to two
            // places. For example, 50 and 8 give 6.25. When several pairs qualify, the last one
            // computed wins.
            DataRow[] proportionRows = testReport.Tables["TB_UF_ITEM_RESULT"].Select("ITEM_CODE='70011'");
            foreach (DataRow curTestResult in proportionRows)
            {
                string proportionStr = curTestResult["CURRENT_RESULT"].ToString();
                DataRow[] dilutionRows = testReport.Tables["TB_UF_ITEM_RESULT"].Select("ITEM_CODE='70017'");
                foreach (DataRow curTestResult2 in dilutionRows)
                {
                    string dilution = "";
                    // A database null is DBNull rather than null, so it passes this test, becomes
                    // "", and then fails conversion inside the try.
                    if (curTestResult2["CURRENT_RESULT"] != null)
                    {
                        dilution = curTestResult2["CURRENT_RESULT"].ToString();
                        try
                        {
                            // Only values from 4 to 20 inclusive are used; a 70017 value of 3 or
                            // 25 leaves fpResult unchanged. Non-numeric values throw and are
                            // ignored by the empty catch.
                            if ((Convert.ToDecimal(dilution) >= 4 && Convert.ToDecimal(dilution) <= 20))
                            {
                                fpResult = Convert.ToString(Math.Round((Convert.ToDecimal(proportionStr) / Convert.ToDecimal(dilution)), 2));
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // When a value was computed, one extra row is added. It copies the first result row's
            // columns, then sets the name to "F/P", the result to fpResult, and clears the flag,
            // short name and default view. The break after the first Add makes it one row only,
            // appended after the sorted results.
            if (fpResult != "")
            {
                foreach (DataRow curTestResult in testReport.Tables["TB_UF_ITEM_RESULT"].Rows)
                {
                    DataRow newRow = testReport.Tables["TB_UF_ITEM_RESULT"].NewRow();
                    newRow.ItemArray = curTestResult.ItemArray;
                    newRow["ITEM_NAME"] = "F/P";
                    newRow["CURRENT_RESULT"] = fpResult;
                    newRow["LIMIT_FLG"] = "";
                    newRow["ITEM_SHORTNAME"] = "";
                    newRow["DEFAULT_VIEW"] = "";
                    testReport.Tables["TB_UF_ITEM_RESULT"].Rows.Add(newRow);
                    break;
                }
            }

            // 判断是当天还是历史
            string TABLE_TYPE = "TB_TODAY_TEST_STATUS";
            if (!flagIsInToday)
                TABLE_TYPE = "TB_HISTORY_TEST_STATUS";

            // Joins tb_operator under seven aliases to turn the revisor, order person, sampler,
            // tester, receiver, input user and validator IDs into names.
            myCommandText = "select sample_code,sample_id,test_date,test_group,valid_flg,order_memo,serialno,request_src,revise_type,revise_date,order_flg,order_date,sampling_flg,sampling_date,"
                            + "receive_flg,receive_date,input_flg,input_date,test_flg,test_time,validate_flg,validate_date,sp_flg,sp_executor,sp_date,record_add_date,"
                            + "spare_flg," + TABLE_TYPE + ".spare_mes,revisor.name as revisor ,ORDER_PERSON.name as ORDER_PERSON ,SAMPLER.name as sampler,VALIDATOR.name as VALIDATOR,TESTER.name as tester "
                            + ",receiver.name as receiver,input_user.name as input_user "
                            + "from " + TABLE_TYPE + " left outer join tb_operator REVISOR "
                            + "on revisor.operator_id=" + TABLE_TYPE + ".Revisor "
                            + "left join tb_operator ORDER_PERSON "
                            + "on ORDER_PERSON.operator_id=" + TABLE_TYPE + ".ORDER_PERSON "
                            + "left join tb_operator SAMPLER "
                            + "on SAMPLER.operator_id=" + TABLE_TYPE + ".SAMPLER "
                            + "left join tb_operator TESTER"
                            + "\ton tester.operator_id=" + TABLE_TYPE + ".TESTER "
                            + "left join tb_operator RECEIVER "
                            + "on RECEIVER.operator_id=" + TABLE_TYPE + ".RECEIVER "
                            + "left outer join tb_operator INPUT_USER"
                            + "\ton INPUT_USER.operator_id=" + TABLE_TYPE + ".INPUT_USER "
                            + "left outer join tb_operator VALIDATOR"
                            + "\ton VALIDATOR.operator_id=" + TABLE_TYPE + ".VALIDATOR "
                            + "where SAMPLE_CODE= '" + sqlSampleCode + "'"
                            + " AND SAMPLE_ID= '" + sqlSampleID + "'"
                            + " AND TEST_DATE= '" + sqlTestDate + "'"
                            + " AND TEST_GROUP= '" + sqlTestGroup + "' ";
            myCommand.SelectCommand.CommandText = myCommandText;

            // Status rows are stored as TB_TODAY_TEST_STATUS even when read from the history
            // table.
            ExecuteSQL(myCommand, testReport, "TB_TODAY_TEST_STATUS");
            if (testReport.Tables["TB_TODAY_TEST_STATUS"].Rows.Count <= 0)
            {
                //"没有报告项目
                return null;
            }

            // 设置报告数目
            foreach (DataRow curTestStatus in testReport.Tables["TB_TODAY_TEST_STATUS"].Rows)
            {
                // SPARE_MES of each status row is overwritten with the number of result rows,
                // including any F/P row; 12 results plus F/P gives 13.
                curTestStatus["SPARE_MES"] = testReport.Tables["TB_UF_ITEM_RESULT"].Rows.Count;
            }

            // 查询样本结果
            if (!flagIsInToday)
            {
                myCommandText = "select * from TB_HISTORY_SAMPLE_RESULT where SAMPLE_CODE= '" + sqlSampleCode + "' AND SAMPLE_ID= '" + sqlSampleID + "' AND TEST_DATE= '" + sqlTestDate +
                               "' AND TEST_GROUP= '" + sqlTestGroup + "' AND serial_no=0 and valid_flg=0";
                myCommand.SelectCommand.CommandText = myCommandText;
            }
            else
            {
                myCommandText = "select * from TB_TODAY_SAMPLE_RESULT where SAMPLE_CODE= '" + sqlSampleCode + "' AND SAMPLE_ID= '" + sqlSampleID + "' AND TEST_DATE= '" + sqlTestDate +
                               "' AND TEST_GROUP= '" + sqlTestGroup + "' AND serial_no=0 and valid_flg=0";
                myCommand.SelectCommand.CommandText = myCommandText;
            }
            // Unlike the earlier tables, an empty sample-result table does not make the method
            // return null.
            ExecuteSQL(myCommand, testReport, "TB_TODAY_SAMPLE_RESULT");

            if (!flagIsInToday)
            {
                myCommandText = "select * from TB_HISTORY_SAMPLE_ADDT_RESULT where SAMPLE_CODE= '" + sqlSampleCode + "' AND SAMPLE_ID= '" + sqlSampleID + "' AND TEST_DATE= '" + sqlTestDate +
                                "' AND TEST_GROUP= '" + sqlTestGroup + "' AND serial_no=0 and valid_flg=0 AND IMAGE_DATA IS NOT NULL";
                myCommand.SelectCommand.CommandText = myCommandText;
            }
            else
            {
                // Only rows whose IMAGE_DATA is not null are loaded into this table.
                myCommandText = "select * from TB_TODAY_SAMPLE_ADDT_RESULT where SAMPLE_CODE= '" + sqlSampleCode + "' AND SAMPLE_ID= '" + sqlSampleID + "' AND TEST_DATE= '" + sqlTestDate +
                                "' AND TEST_GROUP= '" + sqlTestGroup + "' AND serial_no=0 and valid_flg=0 AND IMAGE_DATA IS NOT NULL";
                myCommand.SelectCommand.CommandText = myCommandText;
            }
            ExecuteSQL(myCommand, testReport, "TB_TODAY_SAMPLE_ADDT_RESULT");
            DataTable addt_image = testReport.Tables["TB_TODAY_SAMPLE_ADDT_RESULT"];
            // The table is passed by ref, so addt_image refers to whatever table
            // MakeTB_SAMPLE_ADDT_RESULT leaves in it.
            MakeTB_SAMPLE_ADDT_RESULT(ref addt_image);
            // The comment table gets the today flag and the raw, unescaped sample keys.
            testReport.Tables.Add(MakeCommentTable(flagIsInToday, SampleID, SampleCode, TestDate, TestGroup));

            // Adds a one-row HospitalInfo table holding the hospital name and the sample's four
            // keys.
            testReport.Tables.Add(MakeHospitalInfoTable(SampleID, SampleCode, TestDate, TestGroup));

            if (addt_image != null) addt_image.Dispose();

            if (myCommand != null) myCommand.Dispose();
            return testReport;
        }

        /// <summary>
        /// 检查语句在当天项目表中
        /// </summary>
        private bool IsInTodayTable(string strTodaySQL)
        {
            // Runs any SELECT given to it and returns true when its first result table has at
            // least one row. Callers pass TODAY queries and switch to HISTORY tables when this
            // returns false.
            bool result = false;
            SqlDataAdapter sda = new SqlDataAdapter(strTodaySQL, sqlConn);
            DataSet ds = new DataSet();
            sda.Fill(ds);
            if (ds.Tables[0].Rows.Count == 0)
                result = false;
            else
                result = true;

            if (sda != null) sda.Dispose();
            if (ds != null) ds.Dispose();
            return result;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. Null stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds a one-row, one-column table holding only HospitalName.
        /// </summary>
        private DataTable MakeHospitalInfoTable()
        {
            DataTable HospitalInfo = new DataTable("HospitalInfo");

            DataColumn HOSPITAL_NAME = new DataColumn("HOSPITAL_NAME", System.Type.GetType("System.String"));
            HospitalInfo.Columns.Add(HOSPITAL_NAME);

            DataRow newrow = HospitalInfo.NewRow();
            newrow["HOSPITAL_NAME"] = HospitalName;
            HospitalInfo.Rows.Add(newrow);

            return HospitalInfo;
        }

        /// <summary>
        /// Builds a one-row HospitalInfo table with the hospital name and the sample keys as
        /// strings.
        /// </summary>
        private DataTable MakeHospitalInfoTable(string SampleID, string SampleCode, string TestDate, string TestGroup)
        {
            DataTable HospitalInfo = new DataTable("HospitalInfo");

            HospitalInfo.Columns.Add(new DataColumn("HOSPITAL_NAME", System.Type.GetType("System.String")));
            HospitalInfo.Columns.Add(new DataColumn("SAMPLE_ID", System.Type.GetType("System.String")));
            HospitalInfo.Columns.Add(new DataColumn("SAMPLE_CODE", System.Type.GetType("System.String")));
            HospitalInfo.Columns.Add(new DataColumn("TEST_DATE", System.Type.GetType("System.String")));
            HospitalInfo.Columns.Add(new DataColumn("TEST_GROUP", System.Type.GetType("System.String")));
            // Added without a type, so the column is string typed, and the 1 below is stored as
            // "1".
            HospitalInfo.Columns.Add("TABLE_NO");

            DataRow newrow = HospitalInfo.NewRow();
            newrow["HOSPITAL_NAME"] = HospitalName;
            newrow["SAMPLE_ID"] = SampleID;
            newrow["SAMPLE_CODE"] = SampleCode;
            newrow["TEST_DATE"] = TestDate;
            newrow["TEST_GROUP"] = TestGroup;
            newrow["TABLE_NO"] = 1;

            HospitalInfo.Rows.Add(newrow);

            return HospitalInfo;
        }
        #endregion
    }
}
