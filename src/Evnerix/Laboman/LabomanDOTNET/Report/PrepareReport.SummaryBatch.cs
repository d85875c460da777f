/*
 * Builds the data for a lab system's printed reports and hands it to Report.previewReport. The
 * report types are a summary over a sample range, an order slip, a validation list, and batch
 * printing of pending samples. Each public entry point first fills a DataSet, through a private
 * fill method or the caller's own, with named tables such as TB_TEST_INFO, TB_ITEM_RESULT and
 * HospitalInfo. GetPrinterAndReport and GetPageInfo then supply the report file, printer and page
 * settings, and the file path is prefixed with ReportPath. Queries run either through the shared
 * field adapter sda or through local adapters on sqlConn. Because sda.SelectCommand is shared,
 * each query sets CommandText just before it executes, and parameters added by one method remain
 * on that command. Results come back as status strings: "0" from previewReport, numeric codes such
 * as "82001", or a message text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using CrystalDecisions.Shared;

namespace Evnerix.Laboman.LabomanDOTNET.Report
{
    public partial class PrepareReport
    {
        /// <summary>
        /// 判断一字符串是否是一数字
        /// </summary>
        /// <param name="strNumber">要判断的字符串</param>
        public static bool isNumeric(string strNumber)
        {
            // Any exception counts as not numeric; a null argument makes IsMatch throw, so null
            // returns false here.
            try
            {
                // Rejects any character other than digits, '.' and '-', so "1e5" and " 12" are
                // refused before the pattern test.
                System.Text.RegularExpressions.Regex regInvalidChar = new System.Text.RegularExpressions.Regex(@"[^0-9.-]");
                // Matches two dots anywhere in the string, so "1.2.3" is refused even though the
                // decimal pattern alone would not catch every such case.
                System.Text.RegularExpressions.Regex regTwoDots = new System.Text.RegularExpressions.Regex(@"[0-9]*[.][0-9]*[.][0-9]*");
                System.Text.RegularExpressions.Regex regTwoDashes = new System.Text.RegularExpressions.Regex(@"[0-9]*[-][0-9]*[-][0-9]*");
                // Here [-.] is a character class matching one '-' or one '.', not the pair "-.".
                // Trace "-.5": the first group takes '-', [0-9]* takes nothing, [.]* takes '.',
                // and [0-9]+ takes '5', so it matches. "5." fails because at least one digit must
                // end the string.
                string strDecimal = @"^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$";//包括正负小数
                // Accepts an optional leading '-' followed by digits, so "-5" and "42" match,
                // while "" fails because one character is required.
                string strInteger = @"^([-]|[0-9])[0-9]*$";               //包括正负整数
                System.Text.RegularExpressions.Regex regNumber = new System.Text.RegularExpressions.Regex("(" + strDecimal + ")|(" + strInteger + ")");
                // All three rejection tests must miss and the combined pattern must hit. For
                // "12.5" none of the rejection tests match and the decimal pattern does, so the
                // result is true. For "1-2" only one dash is present, but neither pattern allows
                // an inner dash, so the result is false.
                if (regInvalidChar.IsMatch(strNumber) || regTwoDots.IsMatch(strNumber) || regTwoDashes.IsMatch(strNumber) || !(regNumber.IsMatch(strNumber)))
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="strValue">要写入SQL字符串的值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlString(string strValue)
        {
            // Null passes straight through, and concatenating null into a string adds nothing, so
            // callers end up with an empty literal ''.
            if (strValue == null)
                return null;
            // Doubling each single quote keeps the value inside the surrounding quoted SQL
            // literal. For example, O'Neil becomes O''Neil.
            return strValue.Replace("'", "''");
        }

        #region 调用的其他方法

        /// <summary>
        /// 根据机器名取得其编码
        /// </summary>
        private string GetTerminalCode()
        {
            // Stays empty when no terminal row matches the machine name.
            string strTerminalCode = "";
            string strMachineName = Environment.MachineName;
            // Reuses the shared command, replacing whatever text the previous caller left on it.
            sda.SelectCommand.CommandText = "SELECT ID,NAME FROM TB_SYSTEM_TERMINAL WHERE NAME='" + EscapeSqlString(strMachineName) + "'";
            System.Data.SqlClient.SqlDataReader sqlReader = sda.SelectCommand.ExecuteReader();
            // Only the first matching row is read; any further rows with the same NAME are
            // ignored.
            if (sqlReader.Read())
                strTerminalCode = sqlReader.GetString(0);
            sqlReader.Close();
            return strTerminalCode;
        }

        /// <summary>
        /// 取得系统参数值
        /// </summary>
        /// <returns>参数的值</returns>
        private string GetSystemParameter(string ParamCode)
        {
            // Empty is returned when the code has no row.
            string strValue = "";
            string strSql = "SELECT PARAMETER FROM TB_SYSTEM_PARAMETER WHERE CODE='" + EscapeSqlString(ParamCode) + "'";
            sda.SelectCommand.CommandText = strSql;
            System.Data.SqlClient.SqlDataReader sqlreader = sda.SelectCommand.ExecuteReader();
            if (sqlreader.Read())
            {
                // A database NULL comes back as DBNull.Value rather than null. Its ToString() is
                // "", so a NULL parameter and a missing row both yield "".
                object value = sqlreader.GetValue(0);
                if (value != null)
                    strValue = value.ToString();
            }
            // The reader is closed before returning, after the value has been copied out.
            sqlreader.Close();
            return strValue;
        }

        /// <summary>
        /// 打印汇总报表
        /// </summary>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="StartSampleID">开始样本号</param>
        /// <param name="EndSampleID">结束样本号</param>
        /// <param name="SampleIDs">样本号</param>
        /// <param name="TestGroup">检验小组</param>
        /// <param name="SampleCode">样本类型</param>
        /// <param name="ShowEnable">类型</param>
        /// <param name="PageID">样式</param>
        /// <param name="booDataFlg">是否显示姓名</param>
        private string PrintSumReport(string StartDate, string EndDate, string StartSampleID, string EndSampleID, string[] SampleIDs, string TestGroup, string SampleCode, int ShowEnable, string PageID, bool booDataFlg)
        {
            // Overwritten by previewReport's result whenever data is found.
            string strRuslt = "0";
            DataSet dstReport = new DataSet();
            // FillSumData returns null both when no test-info rows match and when any exception
            // occurs. Either case produces the same no-data message.
            dstReport = FillSumData(StartDate, EndDate, StartSampleID, EndSampleID, SampleIDs, TestGroup, SampleCode, booDataFlg);
            if (dstReport == null)
                return "此范围内无数据！";
            else
            {
                Report prt = new Report();
                // This default name is kept only when PageID is empty and the group -1 lookup
                // assigns it unchanged; otherwise it is replaced.
                string strReportSource = "SumDataReport.rpt";
                string strprinterName = "";
                // An explicit page ID selects the report file directly. When it is empty, the
                // settings for group -1 supply the report source, printer and page ID instead.
                if (PageID != "")
                    strReportSource = GetPagePath(PageID);
                else
                    GetPrinterAndReport(-1, out strprinterName, out strReportSource, out PageID);
                // GetPagePath and GetPrinterAndReport supply a name relative to ReportPath, so the
                // folder prefix is added here in both branches.
                strReportSource = ReportPath + strReportSource;
                string strPageSize = "";
                string strPageWidth = "";
                string strPageHeight = "";
                string strPageOrientation = "";
                // PageID may have been set by GetPrinterAndReport above, so the page info follows
                // the report actually chosen.
                GetPageInfo(PageID, out strPageSize, out strPageWidth, out strPageHeight, out strPageOrientation);
                // Empty strings are passed for height and width, the two arguments after page
                // size, so only the page size and orientation from GetPageInfo reach the report.
                strRuslt = prt.previewReport(strReportSource, dstReport, strprinterName, strPageSize, "", "", strPageOrientation, ShowEnable);
                return strRuslt;
            }
        }


        /// <summary>
        /// 打印汇总报表
        /// </summary>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="StartSampleID">开始样本号</param>
        /// <param name="EndSampleID">结束样本号</param>
        public string PrintSumReport(string StartDate, string EndDate, string StartSampleID, string EndSampleID, string[] SampleIDs, string TestGroup, string SampleCode, int ShowEnable, bool booDataFlg)
        {
            // Passing an empty PageID means this public overload always takes the group -1
            // settings branch.
            return PrintSumReport(StartDate, EndDate, StartSampleID, EndSampleID, SampleIDs, TestGroup, SampleCode, ShowEnable, "", booDataFlg);
        }

        /// <summary>
        /// 取得Sumdata的打印数据
        /// </summary>
        /// <param name="booDataFlg">打印姓名标志</param>
        private System.Data.DataSet FillSumData(string StartDate, string EndDate, string StartSampleID, string EndSampleID, string[] SampleIDs, string TestGroup,
            string SampleCode, bool booDataFlg)
        {
            // Filled with TB_ITEM_RESULT, TB_TEST_INFO and HospitalInfo in that order; null is
            // returned instead when nothing matches or anything throws.
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                string strHistoryData = "";
                string strSql = "";
                // The test group filter is always present, so an empty TestGroup matches only rows
                // whose TEST_GROUP is ''.
                string strWhere = " TB_TODAY_ITEM_RESULT.TEST_GROUP='" + EscapeSqlString(TestGroup) + "' ";
                if (SampleCode != "")
                    strWhere += " AND TB_TODAY_ITEM_RESULT.SAMPLE_CODE='" + EscapeSqlString(SampleCode) + "' ";
                // Dates are compared as the literal text the caller passes, so its format must
                // suit the database's comparison.
                if (StartDate != "")
                    strWhere += " AND TB_TODAY_ITEM_RESULT.TEST_DATE>='" + EscapeSqlString(StartDate) + "'";
                if (EndDate != "")
                    strWhere += " AND TB_TODAY_ITEM_RESULT.TEST_DATE<='" + EscapeSqlString(EndDate) + "'";

                // A null StartSampleID or EndSampleID throws here, which the catch turns into a
                // null result.
                int intStartSampleLen = StartSampleID.Length;
                int intEndSampleLen = EndSampleID.Length;
                // The range filter applies only when both IDs are given and the end ID is at least
                // as long as the start ID; otherwise no sample-ID filter is added.
                if (intEndSampleLen >= intStartSampleLen && (StartSampleID != "") && (EndSampleID != ""))
                {
                    // Sample IDs compare as strings, so length is fixed within each clause to make
                    // string order match numeric order for equal-length IDs.
                    if (intEndSampleLen != intStartSampleLen)
                    {
                        // Trace Start "98", End "1005": this clause adds "98" and "99" (length 2).
                        // The next clause adds "1000" to "1005" (length 4), and the clause at the
                        // end of the block adds every length-3 ID.
                        strWhere += " AND ((TB_TODAY_ITEM_RESULT.SAMPLE_ID>='" + EscapeSqlString(StartSampleID) + "' AND LEN(TB_TODAY_ITEM_RESULT.SAMPLE_ID)=" + intStartSampleLen + ")";
                        strWhere += " OR (TB_TODAY_ITEM_RESULT.SAMPLE_ID<='" + EscapeSqlString(EndSampleID) + "' AND LEN(TB_TODAY_ITEM_RESULT.SAMPLE_ID)=" + intEndSampleLen + ")";
                    }
                    else
                    {
                        // For equal lengths, such as "010" to "020", a single bounded clause
                        // suffices. The length clause appended after it can never be true, because
                        // no length is both greater than and less than 3.
                        strWhere += " AND ((TB_TODAY_ITEM_RESULT.SAMPLE_ID>='" + EscapeSqlString(StartSampleID) + "' AND TB_TODAY_ITEM_RESULT.SAMPLE_ID<='" + EscapeSqlString(EndSampleID) + "' AND LEN(TB_TODAY_ITEM_RESULT.SAMPLE_ID)=" + intStartSampleLen + ")";
                    }
                    // Rows whose ID length lies strictly between the two lengths are taken whole;
                    // the "))" below closes the group opened by "((".
                    strWhere += " OR (LEN(TB_TODAY_ITEM_RESULT.SAMPLE_ID)>" + intStartSampleLen;
                    strWhere += " AND  LEN(TB_TODAY_ITEM_RESULT.SAMPLE_ID)<" + intEndSampleLen + "))";
                }

                // Only rows with SERIAL_NO 0 and valid_flg 0 are taken. The left join keeps result
                // rows whose item code has no property row, leaving the property columns null.
                strSql = "SELECT TEST_DATE,TEST_GROUP,SAMPLE_CODE,SAMPLE_ID,TB_TODAY_ITEM_RESULT.ITEM_CODE,CURRENT_RESULT AS ITEM_RESULT, LIMIT_FLG AS ITEM_FLG,TB_TODAY_ITEM_RESULT.UNIT AS ITEM_UNIT,NORMAL_HIGH,NORMAL_LOW, DEFAULT_VIEW,TB_GENERAL_ITEM_PROPERTY.SHORTNAME AS ITEM_SHORT_NAME,TB_GENERAL_ITEM_PROPERTY.NAME AS ITEM_NAME ,TB_GENERAL_ITEM_PROPERTY.PRINT_SEQ ,TB_GENERAL_ITEM_PROPERTY.TEST_TYPE FROM TB_TODAY_ITEM_RESULT LEFT JOIN TB_GENERAL_ITEM_PROPERTY ON TB_GENERAL_ITEM_PROPERTY.ITEM_CODE=TB_TODAY_ITEM_RESULT.ITEM_CODE WHERE SERIAL_NO=0 and TB_TODAY_ITEM_RESULT.valid_flg=0 AND " + strWhere;
                // The history query is the same text with every "_TODAY_" table name swapped,
                // including those inside strWhere; TB_GENERAL_ITEM_PROPERTY has no such part and
                // stays shared.
                strHistoryData = strSql.Replace("_TODAY_", "_HISTORY_");

                // UNION drops rows that are identical in today's and history data.
                strSql += " UNION " + strHistoryData;

                // This ORDER BY sorts the combined union result, not just the history half.
                strSql += " ORDER BY ";
                strSql += " TB_GENERAL_ITEM_PROPERTY.TEST_TYPE";
                strSql += " , TB_GENERAL_ITEM_PROPERTY.PRINT_SEQ";

                // The shared command's text is replaced before each fill; the adapter fills a
                // table named after the second argument.
                sda.SelectCommand.CommandText = strSql;
                sda.Fill(ds, "TB_ITEM_RESULT");

                strSql = "SELECT TB_TODAY_TEST_INFO.* FROM ";
                strSql += " TB_TODAY_TEST_INFO,TB_TODAY_TEST_STATUS";
                strSql += " WHERE";
                strSql += " TB_TODAY_TEST_INFO.SAMPLE_CODE=TB_TODAY_TEST_STATUS.SAMPLE_CODE";
                strSql += " AND TB_TODAY_TEST_INFO.SAMPLE_ID=TB_TODAY_TEST_STATUS.SAMPLE_ID";
                strSql += " AND TB_TODAY_TEST_INFO.TEST_DATE=TB_TODAY_TEST_STATUS.TEST_DATE";
                strSql += " AND TB_TODAY_TEST_INFO.TEST_GROUP=TB_TODAY_TEST_STATUS.TEST_GROUP";
                // The same filters are reused by renaming the table prefix. For example,
                // TB_TODAY_ITEM_RESULT.TEST_GROUP becomes TB_TODAY_TEST_INFO.TEST_GROUP.
                strSql += " AND " + strWhere.Replace("TB_TODAY_ITEM_RESULT", "TB_TODAY_TEST_INFO");
                // When booDataFlg is false, only samples with input and test both marked '1' and
                // with a non-empty name are printed. The flag is local, so the caller's
                // strPrintNameFlg stays as it was for later reports.
                string strNameFlg;
                if (!booDataFlg)
                {
                    strSql += " AND TB_TODAY_TEST_STATUS.INPUT_FLG='1'";
                    strSql += " AND TB_TODAY_TEST_STATUS.TEST_FLG='1'";
                    strNameFlg = "1";
                }
                else
                    strNameFlg = "0";
                // The name filter is tied to the status filter: both apply together or neither
                // does.
                if (strNameFlg == "1")
                {
                    strSql += " AND TB_TODAY_TEST_INFO.NAME<>''";
                    strSql += " AND TB_TODAY_TEST_INFO.NAME IS NOT null";
                }

                // Swapping "_TODAY_" also renames TB_TODAY_TEST_STATUS, so the history half joins
                // history info with history status.
                strHistoryData = strSql.Replace("_TODAY_", "_HISTORY_");
                strSql += " UNION " + strHistoryData;

                sda.SelectCommand.CommandText = strSql;
                sda.Fill(ds, "TB_TEST_INFO");

                // Matching item results alone are not enough; without test-info rows the whole
                // report is treated as empty.
                if (ds.Tables["TB_TEST_INFO"].Rows.Count <= 0)
                    return null;
                // REC_AGE is replaced in place with RealAge's conversion of the stored text,
                // before the report sees it.
                foreach (System.Data.DataRow dr in ds.Tables["TB_TEST_INFO"].Rows)
                    dr["REC_AGE"] = RealAge(dr["REC_AGE"].ToString());

                #region 添加报告页需要的医院信息字段

                // The single-row table carries the hospital name and the requested range so the
                // report header can print them.
                DataTable dtHospital = new DataTable("HospitalInfo");
                dtHospital.Columns.Add(new DataColumn("HOSPITAL_NAME", System.Type.GetType("System.String")));
                dtHospital.Columns.Add(new DataColumn("START_DATE", System.Type.GetType("System.String")));
                dtHospital.Columns.Add(new DataColumn("END_DATE", System.Type.GetType("System.String")));
                dtHospital.Columns.Add(new DataColumn("START_SAMPLE", System.Type.GetType("System.String")));
                dtHospital.Columns.Add(new DataColumn("END_SAMPLE", System.Type.GetType("System.String")));
                DataRow newRowHospitalInfo = dtHospital.NewRow();
                newRowHospitalInfo["HOSPITAL_NAME"] = HospitalName;
                newRowHospitalInfo["START_DATE"] = StartDate;
                newRowHospitalInfo["END_DATE"] = EndDate;
                newRowHospitalInfo["START_SAMPLE"] = StartSampleID;
                newRowHospitalInfo["END_SAMPLE"] = EndSampleID;
                dtHospital.Rows.Add(newRowHospitalInfo);
                ds.Tables.Add(dtHospital);
                dtHospital?.Dispose();

                #endregion

                return ds;
            }
            catch
            {
                // Any failure, including a SQL error or a missing column, is reported to the
                // caller the same way as having no data.
                return null;
            }
        }

        /// <summary>
        /// 打印检验单据
        /// </summary>
        public bool PrintOrderReport(System.Data.DataSet datasetCode, int ShowEnable)
        {
            // Stays false when the DataSet is null or when the page ID has no TB_SYSTEM_PAGES row.
            bool ret = false;
            if (datasetCode != null)
            {
                string strprinterName = "";
                string strReportSource = "";
                string strPageID = "";
                // The out order here is printer, report source, then page ID.
                GetPrinterAndReport(-4, out strprinterName, out strReportSource, out strPageID);
                Report prt = new Report();
                strReportSource = ReportPath + strReportSource;
                // This local adapter hides the field sda, so the shared command is not changed
                // here, and the page ID goes in as a parameter.
                SqlDataAdapter sda = new SqlDataAdapter("SELECT * FROM TB_SYSTEM_PAGES WHERE PAGE_ID=@PAGE_ID", sqlConn);
                sda.SelectCommand.Parameters.AddWithValue("@PAGE_ID", strPageID);
                // The page settings are added into the caller's DataSet as table "Page", and
                // previewReport receives that same DataSet. True is returned only when the page ID
                // exists and previewReport returns "0".
                sda.Fill(datasetCode, "Page");
                // With no page row, no preview is attempted and false is returned.
                if (datasetCode.Tables["Page"].Rows.Count > 0)
                {
                    // Values are trimmed because they are read as text from the page row.
                    string strPageSize = datasetCode.Tables["Page"].Rows[0]["PAGE_SIZE"].ToString().Trim();
                    string strPageWidth = datasetCode.Tables["Page"].Rows[0]["PAGE_WIDTH"].ToString().Trim();
                    string strPageHeight = datasetCode.Tables["Page"].Rows[0]["PAGE_HEIGHT"].ToString().Trim();
                    string strPageOrientation = datasetCode.Tables["Page"].Rows[0]["PAGE_ORIENTATION"].ToString().Trim();
                    // Unlike PrintSumReport, the height and width are passed here, in the order
                    // height then width.
                    ret = prt.previewReport(strReportSource, datasetCode, strprinterName, strPageSize, strPageHeight, strPageWidth, strPageOrientation, ShowEnable) == "0";
                }
                sda?.Dispose();
                prt?.Dispose();
            }
            else
                ret = false;
            // The caller's DataSet is disposed before returning on every path, so the caller must
            // not use it afterwards.
            datasetCode?.Dispose();
            return ret;
        }

        /// <summary>
        /// 打印确认列表
        /// </summary>
        public string PrintVerify_ValidateList(string StartDate, string EndDate, string SampleCode, string StartSampleID, string EndSampleID, string strType, string TestGroup, int inShowEnable)
        {
            // "0" is kept only when previewReport itself returns "0".
            string ret = "0";
            try
            {
                DataSet dtSet = new DataSet();
                dtSet = FillData_ValidateList(StartDate, EndDate, SampleCode, StartSampleID, EndSampleID, strType, TestGroup);
                if (dtSet != null)
                {
                    // "-15" serves only as the group key for GetPrinterAndReport, which then
                    // overwrites the page ID and report source through its out arguments.
                    string strPageID = "-15";
                    string strReportSource = "ValidateListReport.rpt";
                    string strprinterName = "";
                    // The default report name set just above is replaced by whatever this lookup
                    // returns.
                    GetPrinterAndReport(Convert.ToInt32(strPageID), out strprinterName, out strReportSource, out strPageID);
                    strReportSource = ReportPath + strReportSource;
                    // Checking for the file yields code "82001" instead of letting previewReport
                    // fail on a missing file.
                    if (System.IO.File.Exists(strReportSource))
                    {
                        string strPageSize = "";
                        string strPageWidth = "";
                        string strPageHeight = "";
                        string strPageOrientation = "";
                        // Page settings come from the page ID returned by the lookup, not from
                        // "-15".
                        GetPageInfo(strPageID, out strPageSize, out strPageWidth, out strPageHeight, out strPageOrientation);
                        Report prt = new Report();
                        ret = prt.previewReport(strReportSource, dtSet, strprinterName, strPageSize, strPageHeight, strPageWidth, strPageOrientation, inShowEnable);
                        prt.Dispose();
                    }
                    else
                        ret = "82001";//报表文件不存在
                }
                else
                    ret = "82002";
                dtSet?.Dispose();
                return ret;
            }
            catch (Exception err)
            {
                // On exception the message text is returned in place of a numeric code.
                return err.Message;
            }

        }

        /// <summary>
        /// 准备打印确认列表的数据
        /// </summary>
        /// <param name="StartDate">开始日期</param>
        /// <param name="EndDate">结束日期</param>
        /// <param name="SampleCode">样本类型</param>
        /// <param name="StartSampleID">开始样本编号</param>
        /// <param name="EndSampleID">结束样本编号</param>
        /// <param name="strType">失败原因</param>
        /// <param name="TestGroup">检验小组</param>
        private DataSet FillData_ValidateList(string StartDate, string EndDate,
            string SampleCode, string StartSampleID, string EndSampleID, string strType, string TestGroup)
        {
            // Holds the HospitalInfo header table, then VIEW_SAMPLE_AFTER_PREVALIDATE, then
            // TB_SAMPLE_VAL_RULE_INFO.
            DataSet data = new DataSet();

            // The header row leaves HOSPITAL_NAME blank and carries the date range plus a readable
            // summary of the other filters.
            DataTable dtSchema = new DataTable("HospitalInfo");
            dtSchema.Columns.Add("HOSPITAL_NAME");
            dtSchema.Columns.Add("START_DATE");
            dtSchema.Columns.Add("END_DATE");
            dtSchema.Columns.Add("CONDITION");

            // 连接条件，样本类型、未通过原因和样本号先组织到一起
            string conditions = "";
            // The range text appears if either end is given, so a missing end shows as an empty
            // side of "～".
            if ((!"".Equals(StartSampleID)) || (!"".Equals(EndSampleID)))
            {
                conditions += "样本编号范围：" + StartSampleID + "～" + EndSampleID + "  ";
            }

            if (!"".Equals(SampleCode))
            {
                conditions += "样本号：" + SampleCode + "  ";
            }

            // "-1" is treated like empty for the failure type, both here and in the query filter
            // below.
            if ((!"".Equals(strType)) && (!"-1".Equals(strType)))
            {
                conditions += "分类：" + strType + "  ";
            }

            if (!"".Equals(TestGroup))
            {
                conditions += "检验小组：" + TestGroup + "  ";
            }

            DataRow row = dtSchema.NewRow();
            row["HOSPITAL_NAME"] = "";
            row["START_DATE"] = StartDate;
            row["END_DATE"] = EndDate;
            row["CONDITION"] = conditions;
            dtSchema.Rows.Add(row);
            data.Tables.Add(dtSchema);

            // 查询两个视图
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT * ");
            strSql.Append(" FROM ");
            strSql.Append(" VIEW_SAMPLE_AFTER_PREVALIDATE ");
            strSql.Append(" WHERE ");
            // An empty SampleCode matches every code, as the header above reads it; every other
            // filter is skipped when it is empty.
            strSql.Append(" (SAMPLE_CODE=@SampleCode OR @SampleCode='')");
            // Each optional filter is appended only when its value is non-empty, so empty inputs
            // leave that column unrestricted.
            if (!"".Equals(StartDate))
            {
                strSql.Append(" AND TEST_DATE>=@StartDate");
            }
            if (!"".Equals(EndDate))
            {
                strSql.Append(" AND TEST_DATE<=@EndDate");
            }
            if ((!"".Equals(strType)) && (!("-1".Equals(strType))))
            {
                strSql.Append(" AND FAILURE_TYPE=@FailureType");
            }
            if (!"".Equals(StartSampleID))
            {
                strSql.Append(" AND SAMPLE_ID>=@StartSampleID");
            }
            if (!"".Equals(EndSampleID))
            {
                strSql.Append(" AND SAMPLE_ID<=@EndSampleID");
            }
            if (!"".Equals(TestGroup))
            {
                strSql.Append(" AND TEST_GROUP=@TestGroup");
            }
            strSql.Append(" ORDER BY TEST_GROUP ASC");

            // The values go in as parameters, which the second query below uses too.
            sda.SelectCommand.Parameters.Clear();
            // All seven parameters are added whatever filters apply; the text refers only to those
            // appended above, and both queries share this set.
            sda.SelectCommand.Parameters.Add(MakeParameter("@SampleCode", SampleCode));
            sda.SelectCommand.Parameters.Add(MakeParameter("@StartDate", StartDate));
            sda.SelectCommand.Parameters.Add(MakeParameter("@EndDate", EndDate));
            sda.SelectCommand.Parameters.Add(MakeParameter("@FailureType", strType));
            sda.SelectCommand.Parameters.Add(MakeParameter("@StartSampleID", StartSampleID));
            sda.SelectCommand.Parameters.Add(MakeParameter("@EndSampleID", EndSampleID));
            sda.SelectCommand.Parameters.Add(MakeParameter("@TestGroup", TestGroup));
            sda.SelectCommand.CommandText = strSql.ToString();
            sda.Fill(data, "VIEW_SAMPLE_AFTER_PREVALIDATE");

            // The builder is emptied so the second query is built from scratch on the same
            // parameters.
            strSql.Remove(0, strSql.Length);

            // This query has the same filters as the first except the failure type, so
            // @FailureType goes unused here.
            strSql.Append(" SELECT * ");
            strSql.Append(" FROM ");
            strSql.Append(" TB_SAMPLE_VAL_RULE_INFO ");
            strSql.Append(" WHERE ");
            strSql.Append(" (SAMPLE_CODE=@SampleCode OR @SampleCode='')");
            if (!"".Equals(StartDate))
            {
                strSql.Append(" AND TEST_DATE>=@StartDate");
            }
            if (!"".Equals(EndDate))
            {
                strSql.Append(" AND TEST_DATE<=@EndDate");
            }
            if (!"".Equals(StartSampleID))
            {
                strSql.Append(" AND SAMPLE_ID>=@StartSampleID");
            }
            if (!"".Equals(EndSampleID))
            {
                strSql.Append(" AND SAMPLE_ID<=@EndSampleID");
            }
            if (!"".Equals(TestGroup))
            {
                strSql.Append(" AND TEST_GROUP=@TestGroup");
            }
            strSql.Append(" ORDER BY TEST_GROUP ASC");

            sda.SelectCommand.CommandText = strSql.ToString();
            // Parameters stay on the shared command after this fill returns, so a later use of
            // sda.SelectCommand sees them until something clears them.
            sda.Fill(data, "TB_SAMPLE_VAL_RULE_INFO");

            // This method never returns null; an empty result still comes back with the header
            // table and two empty query tables.
            return data;
        }

        #endregion

        #region 批量打印

        /// <summary>
        /// 批量打印打印/预览（待打印样本）
        /// </summary>
        /// <param name="strPrintCons">SAMPLE_CODE , START_ID , STRAT_TEST_DATE ,END_ID , END_TEST_DATE , START_NO , END_NO</param>
        /// <param name="S_No">单数</param>
        /// <param name="T_No">偶数</param>
        /// <param name="Null_No">其它</param>
        /// <param name="intShow">是否预览</param>
        /// <returns>打印机服务器返回的信息</returns>
        public string str_PrintBatchReport(string[] strPrintCons, ref System.Collections.ArrayList S_No, ref System.Collections.ArrayList T_No, ref System.Collections.ArrayList Null_No, int intShow)
        {
            //创建临时DataSet
            DataSet dsResult = new DataSet();
            // Overwritten by each preview in the loop below, so the result of the last layout
            // previewed is what returns.
            string strResult = "0";
            // A null here means no pending samples or no item results; "82004" is returned before
            // anything is printed or flagged.
            dsResult = data_GetBatchPrintData(strPrintCons);
            if (dsResult == null)
                return "82004";

            // strPrintCons[2] and [6] are passed to bool_Check_Print along with the three lists.
            // Those lists are ref parameters and may be filled for the caller.
            bool_Check_Print(ref dsResult, strPrintCons[2], strPrintCons[6], ref S_No, ref T_No, ref Null_No);

            //通过检验小组名称、报表文件存放根目录和检验小组与报表的设定规则，确定打印机名称和报表文件名
            //保证预览模式只显示相同的样式（报表文件名）的表格
            DataRow[] Row_Array = dsResult.Tables["TB_TEST_INFO"].Select();
            // These three arrays are parallel: index i holds the page path, page ID and printer
            // for sample row i.
            string[] strPagePath_Array = new string[Row_Array.Length];
            string[] strPageID_Array = new string[Row_Array.Length];
            string[] strPrinter_Array = new string[Row_Array.Length];
            for (int i = 0; i < Row_Array.Length; i++)
            {
                string strInstrument;
                string strPrinter;
                // The page ID comes back as a byte and is turned into a string below, so it can
                // serve as the de-duplication key.
                byte bPageID;
                string strPagePath;
                int flgType;
                // GetInstrument identifies the sample by ID, code, date and group and sets
                // flgType.
                strInstrument = GetInstrument(Row_Array[i]["SAMPLE_ID"].ToString(), Row_Array[i]["SAMPLE_CODE"].ToString(), Row_Array[i]["TEST_DATE"].ToString(), Row_Array[i]["TEST_GROUP"].ToString(), out flgType);
                // With no instrument found, flgType is forced to 2 before choosing the printer and
                // report.
                if (strInstrument == null || strInstrument.Equals(""))
                    flgType = 2;
                // This overload selects by test group and instrument, unlike the numeric-key calls
                // elsewhere.
                GetPrinterAndReport(Row_Array[i]["TEST_GROUP"].ToString(), strInstrument, out strPrinter, out strPagePath, out bPageID, flgType);
                strPagePath_Array[i] = strPagePath;
                strPageID_Array[i] = bPageID.ToString();
                strPrinter_Array[i] = strPrinter;
                // Each sample gets its print flag set to '1' inside this loop, before any preview
                // runs, so a later preview failure leaves the flags set.
                string strSql = "";
                strSql += "osp_Sample_Set_PrintFlg ";
                strSql += " '" + EscapeSqlString(Row_Array[i]["SAMPLE_CODE"].ToString()) + "'";
                strSql += ",'" + EscapeSqlString(Row_Array[i]["SAMPLE_ID"].ToString()) + "'";
                strSql += ",'" + EscapeSqlString(Row_Array[i]["TEST_DATE"].ToString()) + "'";
                strSql += ",'" + EscapeSqlString(Row_Array[i]["TEST_GROUP"].ToString()) + "'";
                strSql += ",'1'";
                Fboo_SQLExecute(strSql);
            }
            //将相同的报表文件区分出来......
            System.Collections.ArrayList Page_Array = new System.Collections.ArrayList();//样式名(仅名称)
            // Page_Array, Printer_Array and Page_Path stay parallel because all three are appended
            // together.
            System.Collections.ArrayList Printer_Array = new System.Collections.ArrayList();//打印机名称
            System.Collections.ArrayList Page_Path = new System.Collections.ArrayList();//样式名(附路径信息)
            //过滤相同的报表文件并保存......
            for (int i = 0; i < strPageID_Array.Length; i++)
            {
                // Entries are de-duplicated by page ID, keeping the first sample's page path and
                // printer for each. Each distinct layout is then previewed once, over the full
                // dataset.
                if (Page_Array.Contains(strPageID_Array[i]))
                { }
                else
                {
                    // Trace page IDs [3, 5, 3]: Page_Array becomes [3, 5], and the path and
                    // printer come from samples 0 and 1; sample 2 adds nothing.
                    Page_Array.Add(strPageID_Array[i]);
                    Page_Path.Add(strPagePath_Array[i]);
                    Printer_Array.Add(strPrinter_Array[i]);
                }
            }

            //循环所有相同的报表文件
            for (int i = 0; i < Page_Array.Count; i++)
            {
                //设置打印机名称和报表文件名
                Report prt = new Report();
                // The stored path is relative, so ReportPath is prefixed just as in the other
                // print methods.
                string strSource = Convert.ToString(Page_Path[i]);
                strSource = ReportPath + strSource;
                string strPageSize = "";
                string strPageWidth = "";
                string strPageHeight = "";
                string strPageOrientation = "";
                GetPageInfo(Convert.ToString(Page_Array[i]), out strPageSize, out strPageWidth, out strPageHeight, out strPageOrientation);
                // The full dataset is sent for every layout, not only the rows that chose it.
                strResult = prt.previewReport(strSource, dsResult, Convert.ToString(Printer_Array[i]), strPageSize, strPageHeight, strPageWidth, strPageOrientation, intShow);
            }

            return strResult;
        }

        /// <summary>
        /// 准备批量打印的信息
        /// </summary>
        /// <param name="strPrintCons">SAMPLE_CODE , START_ID , STRAT_TEST_DATE ,END_ID , END_TEST_DATE , START_NO , END_NO</param>
        /// <returns>样本基本信息表|样本检查结果表</returns>
        private DataSet data_GetBatchPrintData(string[] strPrintCons)
        {
            //创建临时DataSet
            DataSet dsResult = new DataSet();

            //SQL语句
            string strs = "";

            //数据适配器
            System.Data.SqlClient.SqlDataAdapter sda = new SqlDataAdapter();
            // A local adapter on sqlConn is used, so the field sda's command text and parameters
            // are untouched.
            sda.SelectCommand = new System.Data.SqlClient.SqlCommand();
            sda.SelectCommand.Connection = sqlConn;

            //获取待打印样本信息
            strs = "osp_GetPrintSampleList";
            // This call uses indexes 0 to 9, so strPrintCons needs at least ten entries; the later
            // procedures use only 0 to 8.
            strs = strs + " '" + EscapeSqlString(strPrintCons[0]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[1]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[2]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[3]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[4]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[5]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[6]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[7]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[8]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[9]) + "'";

            sda.SelectCommand.CommandText = strs;
            // A 300-second timeout is set on each call because these procedures may scan large
            // ranges.
            sda.SelectCommand.CommandTimeout = 300;
            // Loaded first, because the check below and the hospital-info loop depend on it.
            sda.Fill(dsResult, "TB_TEST_INFO");
            //数据样本数检验
            if (dsResult.Tables["TB_TEST_INFO"].Rows.Count == 0)
                return null;
            //转换年龄
            foreach (System.Data.DataRow dr in dsResult.Tables["TB_TEST_INFO"].Rows)
                dr["REC_AGE"] = RealAge(dr["REC_AGE"].ToString());

            //获取检查项目结果
            strs = "osp_GetPrintItemResult";
            strs = strs + " '" + EscapeSqlString(strPrintCons[0]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[1]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[2]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[3]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[4]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[5]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[6]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[7]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[8]) + "'";

            sda.SelectCommand.CommandText = strs;
            sda.SelectCommand.CommandTimeout = 300;
            // Samples without item results also end with null, which the caller reports as
            // "82004".
            sda.Fill(dsResult, "TB_UF_ITEM_RESULT");
            //数据样本数检验
            if (dsResult.Tables["TB_UF_ITEM_RESULT"].Rows.Count == 0)
                return null;

            //获取附加说明信息
            strs = "osp_GetPrintSampleAddtResult";
            strs = strs + " '" + EscapeSqlString(strPrintCons[0]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[1]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[2]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[3]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[4]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[5]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[6]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[7]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[8]) + "'";

            sda.SelectCommand.CommandText = strs;
            sda.SelectCommand.CommandTimeout = 300;
            // No row-count check is made for additional results or status, so these tables may be
            // empty.
            sda.Fill(dsResult, "TB_TODAY_SAMPLE_ADDT_RESULT");

            //获取样本检验状态
            strs = "osp_GetPrintSampleStatus";
            strs = strs + " '" + EscapeSqlString(strPrintCons[0]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[1]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[2]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[3]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[4]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[5]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[6]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[7]) + "'";
            strs = strs + ",'" + EscapeSqlString(strPrintCons[8]) + "'";

            sda.SelectCommand.CommandText = strs;
            sda.SelectCommand.CommandTimeout = 300;
            sda.Fill(dsResult, "TB_TODAY_TEST_STATUS");

            //添加报告页需要的医院信息列
            System.Data.DataTable tbHospital;
            // One hospital-info table is built per sample, keyed by its ID, code, formatted date
            // and group.
            foreach (System.Data.DataRow dr in dsResult.Tables["TB_TEST_INFO"].Rows)
            {
                string id = dr["SAMPLE_ID"].ToString();
                string sampleCode = dr["SAMPLE_CODE"].ToString();
                // The date is parsed from its text and rewritten as "yyyy-MM-dd HH:mm:ss", so
                // every sample passes the same format to MakeHospitalInfoTable.
                string testDate = Convert.ToDateTime(dr["TEST_DATE"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                string testGroup = dr["TEST_GROUP"].ToString();

                tbHospital = MakeHospitalInfoTable(id, sampleCode, testDate, testGroup);

                // Merge adds the table's rows into the DataSet, joining any existing table of the
                // same name.
                dsResult.Merge(tbHospital);
            }
            return dsResult;
        }
        #endregion
    }
}
