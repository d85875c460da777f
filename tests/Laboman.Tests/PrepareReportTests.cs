/*
 * Drives the report jobs of PrepareReport through their modal previews and checks the text each
 * preview shows, the value each job returns and, through reflection, the SQL command the job last
 * built. Every job goes through Preview, whose WinForms timer closes each open form while the job
 * blocks in its dialog, keeping the first control's text of the last Report form it saw. Jobs that
 * need rows get them from a TdsServer whose Answer delegate picks a reply per statement, sometimes
 * by running the statement on an in-memory SQLite copy of the tables through Run. Table and QC
 * build the input tables from comma-separated strings, so every column holds text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Evnerix.Laboman.LabomanDOTNET.Report;
using Mono.Data.Sqlite;
using Report.Tests;
using Xunit;

namespace Laboman.Tests
{
    // The linked TDS listener brings a namespace Report, which would hide the preview form's name.
    using Report = Evnerix.Laboman.LabomanDOTNET.Report.Report;

    /// <summary>
    /// The jobs, run as the example runs them: PrepareReport built without a query (or, for the jobs
    /// that query the database, on a TDS listener that answers them), templates under .\ReportSource\
    /// of the current folder (MONO_IOMAP=all), the modal preview read and closed by a timer. The
    /// print path needs a printer queue.
    /// </summary>
    public class PrepareReportTests
    {
        /// <summary>
        /// Built without a connection; the jobs that need database rows use the instance that the
        /// second Preview builds instead. The second argument reappears as HOSPITAL_NAME in the
        /// STAT_INFO tables that the BioSta tests check.
        /// </summary>
        private readonly PrepareReport prepare = new PrepareReport(null, "示例医院");

        public PrepareReportTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test and makes
            // the relative .\ReportSource\ template paths resolve against the test assembly's
            // folder, wherever the runner started.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// Runs the job and returns what its preview showed ("" when none opened); the message boxes
        /// that a failed query shows are closed too.
        /// </summary>
        private static string Preview(Func<string> job, out string result)
        {
            string shown = "";
            // A WinForms timer raises Tick on this thread only while messages are pumped, which
            // happens inside the modal loop of the job's preview or message box. The ticks
            // therefore close those forms and let job return. shown stays empty unless a Report
            // form was seen.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // OpenForms is copied first because closing a form removes it from that
                    // collection, and removing an item while enumerating the collection would
                    // throw.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        // The text is read before Close. If one job opens several previews, the
                        // last one read is returned.
                        if (form is Report) shown = form.Controls[0].Text;
                        form.Close();
                    }
                };
                timer.Start();
                result = job();
            }
            return shown;
        }

        /// <summary>
        /// As Preview, for a job of a PrepareReport built on a connection to a TDS listener that
        /// answers each statement with the rows of answer (none for null).
        /// </summary>
        private static string Preview(Func<TdsServer.Request, DataTable> answer, Func<PrepareReport, string> job, out string result)
        {
            // Pooling is off, so disposing the connection really closes it, and a later test
            // cannot reuse a pooled session to a listener that has already stopped.
            using (TdsServer database = new TdsServer { Answer = answer })
            using (SqlConnection conn = new SqlConnection("Data Source=localhost," + database.Port + ";Initial Catalog=Laboman;User ID=lab;Password=lab;Connect Timeout=3;Pooling=false"))
            {
                // The connection is opened before PrepareReport is built. A listener that does not
                // complete the login makes Open fail after the 3-second Connect Timeout.
                conn.Open();
                PrepareReport prepare = new PrepareReport(conn);
                return Preview(() => job(prepare), out result);
            }
        }

        /// <summary>Runs a statement with its parameters on a copy of its tables in SQLite.</summary>
        private static DataTable Run(SqliteConnection conn, string sql, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            // Parameters are bound under the names the caller gives, which must match the
            // placeholders in sql. The reader's rows are loaded into a new untyped table.
            SqliteCommand query = new SqliteCommand(sql, conn);
            foreach (KeyValuePair<string, object> p in parameters)
                query.Parameters.AddWithValue(p.Key, p.Value);
            DataTable rows = new DataTable();
            rows.Load(query.ExecuteReader());
            return rows;
        }

        /// <summary>The command of the adapter that the class shares, as the last query left it.</summary>
        private SqlCommand Command()
        {
            // Reads the private field sda by name. If that field is renamed, GetField returns null
            // and this line throws NullReferenceException. The adapter keeps only the most recent
            // query, so tests call this right after the job.
            return ((SqlDataAdapter)typeof(PrepareReport).GetField("sda", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(prepare)).SelectCommand;
        }

        /// <summary>
        /// Each row string is split at commas in column order, so a value cannot contain a comma.
        /// For example, Table("T", "A,B", "1,2") gives one row with A = "1" and B = "2", both
        /// strings.
        /// </summary>
        private static DataTable Table(string name, string columns, params string[] rows)
        {
            DataTable table = new DataTable(name);
            foreach (string column in columns.Split(','))
                table.Columns.Add(column);
            foreach (string row in rows)
                table.Rows.Add(row.Split(','));
            return table;
        }

        /// <summary>
        /// Values in the order of the TodayQCHead columns that the first QC test expects: TestDate,
        /// Instrument, SAMPLE_ID, TEST_TIME, LOT_NO, TEST_TYPE, VALID_FLG.
        /// </summary>
        private static readonly string[] QCHead = { "2024-03-01", "BS-800", "QC01", "09:30", "L2024", "生化", "1" };

        private static DataTable QC(params string[] rows)
        {
            // These are the column names PrepareReport reads. The preview shows several of them
            // under other names (CURRENT_RESULT as Current_Result, ITEM_CODE as Item_Code,
            // LIMIT_FLG as ItemSDFlag).
            return Table("QC", "ItemName,CURRENT_RESULT,ItemTarget,ItemLimit,ItemSD,ItemUnit,ITEM_CODE,ItemRange,LIMIT_FLG", rows);
        }

        /// <summary>
        /// Runs PrintBioSta with one bacteria row and fixed conditions, varying only the fifth. It
        /// reappears as SEARCH_TYPE and chooses REPORT_NAME: "0" gives 细菌结果统计 and "2" gives 阴阳性统计.
        /// </summary>
        private string BioSta(string searchType)
        {
            string result;
            string shown = Preview(() => prepare.PrintBioSta(Table("BIO_STAT", "BACT_NAME,SAMPLE_COUNT", "大肠埃希菌,12"),
                new[] { "2024-01-01", "2024-01-31", "全部", "血液", searchType }, 0), out result);
            Assert.Equal("0", result);
            return shown;
        }

        [Fact]
        public void TodayQC_PreviewsItemsAndHead()
        {
            string result;
            string shown = Preview(() => prepare.PrintTodayQCReport(QC("葡萄糖,5.6,5.5,±2SD,0.2,mmol/L,GLU,5.1-5.9,0"), QCHead), out result);
            Assert.Equal("0", result);
            Assert.StartsWith("Report_TodayQC.rpt", shown);
            // Each preview section is the table name in brackets, then a header of column names
            // joined by " | ", then one line per row, all separated by CRLF.
            Assert.Contains("[TodayQC]\r\nItemName | Current_Result | ItemTarget | ItemLimit | ItemSD | ItemUnit | Item_Code | ItemRange | ItemSDFlag\r\n"
                + "葡萄糖 | 5.6 | 5.5 | ±2SD | 0.2 | mmol/L | GLU | 5.1-5.9 | 0", shown);
            Assert.Contains("[TodayQCHead]\r\nTestDate | Instrument | SAMPLE_ID | TEST_TIME | LOT_NO | TEST_TYPE | VALID_FLG\r\n"
                + "2024-03-01 | BS-800 | QC01 | 09:30 | L2024 | 生化 | 1", shown);
        }

        [Fact]
        public void TodayQC_NonPositiveValuesShowZero_TextResultIsKeptWithLimit()
        {
            string result;
            // 尿素 has a negative result and SD and a zero target, and all three must show as 0. 肌酐
            // has the text result 溶血, which must pass through unchanged alongside its limit ±2SD.
            string shown = Preview(() => prepare.PrintTodayQCReport(QC("尿素,-0.3,0,±2SD,-1,mmol/L,UREA,5.4-6.6,1",
                "肌酐,溶血,80,±2SD,4,umol/L,CREA,72-88,0"), QCHead), out result);
            Assert.Equal("0", result);
            Assert.Contains("尿素 | 0 | 0 | ±2SD | 0 | mmol/L | UREA | 5.4-6.6 | 1", shown);
            Assert.Contains("肌酐 | 溶血 | 80 | ±2SD | 4 | umol/L | CREA | 72-88 | 0", shown);
        }

        [Fact]
        public void BioSta_PreviewsCopyAndStatInfo_BacteriaTitle()
        {
            string shown = BioSta("0");
            Assert.StartsWith("Bio_StatReport1.rpt", shown);
            Assert.Contains("[BIO_STAT]\r\nBACT_NAME | SAMPLE_COUNT\r\n大肠埃希菌 | 12", shown);
            Assert.Contains("[STAT_INFO]\r\nHOSPITAL_NAME | START_DATE | END_DATE | RESULT_TYPE | SAMPLE_TYPE | SEARCH_TYPE | REPORT_NAME\r\n"
                + "示例医院 | 2024-01-01 | 2024-01-31 | 全部 | 血液 | 0 | 细菌结果统计", shown);
        }

        [Fact]
        public void BioSta_SearchTypeTwo_PositiveNegativeTitle()
        {
            Assert.Contains("| 2 | 阴阳性统计", BioSta("2"));
        }

        [Fact]
        public void BioSta2_TitleComesFromSixthCondition()
        {
            string result;
            // Unlike PrintBioSta, the conditions here carry a sixth entry, which must appear
            // unchanged as REPORT_NAME.
            string shown = Preview(() => prepare.PrintBioSta2(Table("ANTI_STAT", "ANTI_NAME,R", "阿莫西林,3"),
                new[] { "2024-01-01", "2024-01-31", "全部", "尿液", "0", "药敏结果统计" }, 0), out result);
            Assert.Equal("0", result);
            Assert.StartsWith("Bio_StatReport2.rpt", shown);
            Assert.Contains("[ANTI_STAT]\r\nANTI_NAME | R\r\n阿莫西林 | 3", shown);
            Assert.Contains("示例医院 | 2024-01-01 | 2024-01-31 | 全部 | 尿液 | 0 | 药敏结果统计", shown);
        }

        [Fact]
        public void HZWorkList_PreviewsGivenDataSet()
        {
            DataSet data = new DataSet();
            data.Tables.Add(Table("TB_SAMPLE_LIST", "SAMPLE_ID,NAME,ITEM_NAME", "1,张三,肝功能"));
            string result;
            string shown = Preview(() => prepare.PrintHZWorkList(data), out result);
            Assert.Equal("0", result);
            Assert.Equal("Report_WorkList_List.rpt\r\n\r\n[TB_SAMPLE_LIST]\r\nSAMPLE_ID | NAME | ITEM_NAME\r\n1 | 张三 | 肝功能", shown);
        }

        [Fact]
        public void HZWorkList_ByOrderIDs_ListsTheGivenOrders()
        {
            // Two orders of group G1 share one test date, and only A2 is passed to the job, so
            // only filtering by order ID can leave 张三 out of the list.
            using (SqliteConnection copy = new SqliteConnection("Data Source=:memory:"))
            {
                copy.Open();
                new SqliteCommand("CREATE TABLE TB_TODAY_TEST_INFO (ORDER_ID, TEST_DATE, NAME, GENDER, SAMPLE_ID, SAMPLE_CODE, ORDER_ITEM, TEST_GROUP, DISTRICT_NO, SAMPLE_TYPE, BED, DEPARTMENT);"
                    + "CREATE TABLE TB_TEST_GROUP (GROUP_ID, NAME); CREATE TABLE TB_ORDER_STORE (ORDER_ID, STORE_NO, STORE_DATE, STORE_SPLACE_1, STORE_SPLACE_2);"
                    + "INSERT INTO TB_TEST_GROUP VALUES ('G1', '生化组');"
                    + "INSERT INTO TB_TODAY_TEST_INFO VALUES ('A1', '2024-03-01', '张三', '男', '1', '0001', '肝功能', 'G1', '', '', '', ''),"
                    + " ('A2', '2024-03-01', '李四', '女', '2', '0001', '血脂', 'G1', '', '', '', '')", copy).ExecuteNonQuery();
                string result;
                // The list's statement runs on the copy (SQLite calls LEN length); its template is the -11 setting's.
                string shown = Preview(request => request.Sql.Contains("FROM TB_TODAY_TEST_INFO")
                        ? Run(copy, request.Sql.Replace("LEN(", "LENGTH("), request.Parameters.ToDictionary(p => p.Key, p => (object)p.Value))
                        : request.Sql.Contains("PRINT_TYPE=-11") ? Table("PAGES", "PAGE_ID,PAGE_PATH", "11,Report_WorkList_List.rpt") : null,
                    prepare => prepare.PrintHZWorkList("", "", "-1", "-1", new[] { "A2" }, "G1", 0), out result);
                Assert.Equal("0", result);
                Assert.Contains("| 李四 |", shown);
                Assert.DoesNotContain("张三", shown);
            }
        }

        [Fact]
        public void Micro_GivenPage_PreviewsThatPagesTemplate()
        {
            string result;
            // The -5 setting points to one template and page 7 to another. The job is given page
            // "7", so a preview starting with Report_TodayQC.rpt shows that the given page's
            // template wins over the setting's. The tb_labbymain reply gives the job one row for
            // M1 and B1.
            string shown = Preview(request => request.Sql.Contains("PRINT_TYPE=-5") ? Table("PAGES", "PAGE_ID,PAGE_PATH", "5,Report_WorkList_List.rpt")
                    : request.Sql.StartsWith("SELECT PAGE_PATH") && request.Parameters["@PageID"] == "7" ? Table("PAGES", "PAGE_PATH", "Report_TodayQC.rpt")
                    : request.Sql.StartsWith("SELECT tb_labbymain.*") ? Table("tb_labbymain", "instrid,testno", "M1,B1") : null,
                prepare => prepare.PrintMicro("M1", "B1", "2024-03-01", "王五", "7", 0, 0), out result);
            Assert.Equal("0", result);
            Assert.StartsWith("Report_TodayQC.rpt", shown);
        }

        [Fact]
        public void Report_PrintsWithoutPreview_MissingTemplateGives81001()
        {
            DataSet data = new DataSet();
            data.Tables.Add(Table("TB_SAMPLE_LIST", "SAMPLE_ID", "1"));
            string result;
            // With last argument 1 no preview form appears, so shown stays empty while the result
            // is still "0". As the class notes, this path needs a printer queue.
            string shown = Preview(() => new Report().previewReport(@".\ReportSource\Report_WorkList_List.rpt", data, "", "A4", "", "", "H", 1), out result);
            Assert.Equal("0", result);
            Assert.Equal("", shown);
            // This call runs outside Preview, so it relies on no modal form opening for a template
            // path that does not exist; it must return the code 81001.
            Assert.Equal("81001", new Report().previewReport(@".\ReportSource\Missing.rpt", data, "", "", "", "", "", 0));
        }

        [Fact]
        public void IsNumeric_AcceptsSignedDecimals_RejectsOtherText()
        {
            // Accepted are an optional leading minus, digits and at most one point. A second
            // point, a minus after the start, exponent notation and the empty string are all
            // rejected.
            Assert.True(PrepareReport.isNumeric("-3.5"));
            Assert.True(PrepareReport.isNumeric("12"));
            Assert.False(PrepareReport.isNumeric("1.2.3"));
            Assert.False(PrepareReport.isNumeric("3-4"));
            Assert.False(PrepareReport.isNumeric("1e5"));
            Assert.False(PrepareReport.isNumeric(""));
        }

        [Fact]
        public void WorkList_BySampleRange_EveryDateParameterConverts()
        {
            string result;
            // prepare has no connection, so no rows are expected; only the parameters of the
            // command the job built are checked.
            Preview(() => prepare.PrintWorkList("", "", "2024-03-01", "1", "9", null, "李四", "G1"), out result);
            // Three DateTime parameters are expected. Any left as DBNull is skipped, and every
            // other value must convert with Convert.ToDateTime, or Assert.All fails with that
            // exception.
            SqlParameter[] dates = Command().Parameters.Cast<SqlParameter>().Where(p => p.SqlDbType == SqlDbType.DateTime).ToArray();
            Assert.Equal(3, dates.Length);
            // As SqlClient converts each value to its parameter's type when the command runs.
            Assert.All(dates.Where(p => p.Value != DBNull.Value), p => Convert.ToDateTime(p.Value));
        }

        [Fact]
        public void ValidateList_EmptySampleType_ListsEveryType()
        {
            // Without a connection the job does not return "0", but the command it built stays on
            // the shared adapter and is replayed below.
            string result = prepare.PrintVerify_ValidateList("2024-03-01", "2024-03-31", "", "", "", "-1", "G1", 0);
            Assert.NotEqual("0", result);
            // The query the list sent, run on a copy of the view in SQLite.
            using (SqliteConnection conn = new SqliteConnection("Data Source=:memory:"))
            {
                conn.Open();
                new SqliteCommand("CREATE TABLE VIEW_SAMPLE_AFTER_PREVALIDATE (SAMPLE_CODE, SAMPLE_ID, TEST_DATE, TEST_GROUP, FAILURE_TYPE);"
                    + "INSERT INTO VIEW_SAMPLE_AFTER_PREVALIDATE VALUES ('0001', '1', '2024-03-05', 'G1', '1'), ('0002', '2', '2024-03-06', 'G1', '2'),"
                    + " ('0001', '3', '2024-04-02', 'G1', '1'), ('0001', '4', '2024-03-07', 'G2', '1')", conn).ExecuteNonQuery();
                // Worked example: the range 2024-03-01 to 2024-03-31 and group G1 drop row 3
                // (April) and row 4 (G2). Rows 1 and 2 differ in SAMPLE_CODE and FAILURE_TYPE, so
                // getting both back shows that the empty sample type did not narrow the list.
                DataTable rows = Run(conn, Command().CommandText, Command().Parameters.Cast<SqlParameter>().ToDictionary(p => p.ParameterName, p => p.Value));
                Assert.Equal(new[] { "1", "2" }, rows.Rows.Cast<DataRow>().Select(r => r["SAMPLE_ID"].ToString()).OrderBy(id => id));
            }
        }

        [Fact]
        public void ExecuteSQL_FillFailureReturnsFalse()
        {
            // The command has no connection, so Fill throws InvalidOperationException; ExecuteSQL
            // must report that as false instead of letting it escape.
            Assert.False(PrepareReport.ExecuteSQL(new SqlDataAdapter(new SqlCommand("SELECT 1")), new DataSet(), "TB_TEST_INFO"));
        }
    }
}
