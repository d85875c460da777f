/*
 * Runs the report code from the command line. With "page" it opens the "Laboman" connection from
 * the config file and hands the page id and page type to PrepareReport.PreviewPrintReport. Any
 * other job builds a DataSet holding one sample table. If the second argument is "print", it
 * passes that table's template and data straight to Report.previewReport. Otherwise it calls the
 * PrepareReport method for that job. Every path writes the returned string to the console, and the
 * exit code is 0 only when that string is "0".
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Evnerix.Laboman.LabomanDOTNET.Report;

namespace Evnerix.Laboman.LabomanExample
{
    /// <summary>
    /// LabomanExample [qc|bio|bio2|worklist] [print]: previews (or prints) a report on data made here.
    /// LabomanExample page PAGE_ID PAGE_TYPE: previews a configured page from the lab system's database.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // With no arguments the job is qc.
            string job = args.Length > 0 ? args[0] : "qc";
            string rtn;
            if (job == "page")
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["Laboman"].ConnectionString))
                    {
                        conn.Open();
                        // The connection is already open when PrepareReport gets it, and the using
                        // block closes it after the preview returns.
                        rtn = new PrepareReport(conn).PreviewPrintReport(args[1], args[2]);
                    }
                }
                catch (SqlException ex)
                {
                    Console.WriteLine(ex.Message);
                    return 1;
                }
                Console.WriteLine(rtn);
                // Only the text "0" gives exit code 0; any other returned text gives 1.
                return rtn == "0" ? 0 : 1;
            }

            // The sample jobs pass null where the page job passes its open connection, with a
            // sample hospital name as the second argument.
            PrepareReport prepare = new PrepareReport(null, "示例医院");
            DataSet data = new DataSet();
            string template;
            switch (job)
            {
                case "bio":
                    template = "Bio_StatReport1.rpt";
                    data.Tables.Add(Table("BIO_STAT", "BACT_NAME,SAMPLE_COUNT,RATE", "大肠埃希菌,12,40%", "金黄色葡萄球菌,9,30%", "肺炎克雷伯菌,9,30%"));
                    break;
                case "bio2":
                    template = "Bio_StatReport2.rpt";
                    data.Tables.Add(Table("ANTI_STAT", "ANTI_NAME,S,I,R", "阿莫西林,10,2,3", "头孢曲松,13,1,1", "左氧氟沙星,8,4,3"));
                    break;
                case "worklist":
                    template = "Report_WorkList_List.rpt";
                    data.Tables.Add(Table("TB_SAMPLE_LIST", "ORDER_ID,TEST_DATE,NAME,GENDER,SAMPLE_ID,SAMPLE_CODE,ITEM_NAME,SAMPLE_TYPE,BED,DEPARTMENT",
                        "1001," + DateTime.Today.ToString("yyyy-MM-dd") + ",张三,男,1,0001,肝功能,血清,12,内科",
                        "1002," + DateTime.Today.ToString("yyyy-MM-dd") + ",李四,女,2,0001,肾功能,血清,3,外科"));
                    break;
                default:
                    // Any job other than bio, bio2 or worklist becomes qc here, so the dispatch
                    // below ends in its final else branch.
                    job = "qc";
                    template = "Report_TodayQC.rpt";
                    // The second sample row has a negative result and LIMIT_FLG 1, and the third
                    // has text instead of a number as its result.
                    data.Tables.Add(Table("QC", "ItemName,CURRENT_RESULT,ItemTarget,ItemLimit,ItemSD,ItemUnit,ITEM_CODE,ItemRange,LIMIT_FLG",
                        "葡萄糖,5.6,5.5,±2SD,0.2,mmol/L,GLU,5.1-5.9,0", "尿素,-0.3,6.0,±2SD,0.3,mmol/L,UREA,5.4-6.6,1",
                        "肌酐,溶血,80,±2SD,4,umol/L,CREA,72-88,0"));
                    break;
            }

            // A second argument of "print" skips PrepareReport and sends the template under
            // .\ReportSource, relative to the working directory, together with the raw sample data
            // to Report.previewReport.
            if (args.Length > 1 && args[1] == "print")
                rtn = new Report().previewReport(@".\ReportSource\" + template, data, "", "A4", "", "", "V", 1);
            else if (job == "bio")
                rtn = prepare.PrintBioSta(data.Tables[0], new string[] { "2024-01-01", "2024-01-31", "全部", "血液", "0" }, 0);
            else if (job == "bio2")
                rtn = prepare.PrintBioSta2(data.Tables[0], new string[] { "2024-01-01", "2024-01-31", "全部", "尿液", "0", "药敏结果统计" }, 0);
            else if (job == "worklist")
                rtn = prepare.PrintHZWorkList(data);
            else
                rtn = prepare.PrintTodayQCReport(data.Tables[0], new string[] { DateTime.Today.ToString("yyyy-MM-dd"), "BS-800", "QC01", "09:30", "L2024", "生化", "1" });
            // Only the sample path creates this object, so only this path disposes it, before the
            // result is printed.
            prepare.Dispose();
            Console.WriteLine(rtn);
            return rtn == "0" ? 0 : 1;
        }

        /// <summary>A table named name with the comma-separated columns and rows.</summary>
        private static DataTable Table(string name, string columns, params string[] rows)
        {
            // Columns are added untyped, so every column is a string column. Each row string is
            // split on commas and filled by position, e.g. "大肠埃希菌,12,40%" fills BACT_NAME,
            // SAMPLE_COUNT and RATE, so a cell cannot itself hold a comma.
            DataTable table = new DataTable(name);
            foreach (string column in columns.Split(','))
                table.Columns.Add(column);
            foreach (string row in rows)
                table.Rows.Add(row.Split(','));
            return table;
        }
    }
}
