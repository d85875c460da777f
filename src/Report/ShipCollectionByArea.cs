/*
 * Builds a monthly per-area ship summary on a spreadsheet control and stores it in
 * tbl_rp_shipcollectionbyarea. The constructor hooks four handlers onto FrmReport events: one
 * draws the title and header rows, Query fills data rows from row 5, the footer handler writes
 * signature cells under the last data row, and Save writes those rows back to the database.
 * RowCount, ContentRowCount, ReportDate and Calculate carry state between the handlers. Query sets
 * them and the footer and Save read them, so both depend on Query having run first. Query shows
 * the rows saved for the unit and month if any exist, and otherwise computes them from tbl_ship.
 */
using System;
using System.Data.OleDb;
using System.Globalization;
using AxMicrosoft.Office.Interop.Owc11;
using Microsoft.Office.Interop.Owc11;
using P_DataAccess;
using System.Windows.Forms;

namespace Report
{
    public class ShipCollectionByArea: FrmReport
    {
        /// <summary>
        /// Only subscribes the handlers; when each event fires is decided by FrmReport.
        /// </summary>
        public ShipCollectionByArea()
        {
            DefineReport += new OnDefineReportEventHandler(ShipCollectionByArea_DefineReport);
            DefineReportFooter += new OnDefineReportFooterEventHandler(ShipCollectionByArea_DefineReportFooter);
            Query += new OnQueryEventHandler(ShipCollectionByArea_Query);
            Save += new OnSaveEventHandler(ShipCollectionByArea_Save);
        }

        /// <summary>
        /// Lays out rows 1 to 4: a merged title, a month line and a unit line that Query
        /// overwrites, and six bordered header cells, one for each column the queries return.
        /// Setting RowCount to 4 marks the header as the last used row, so data starts at row 5.
        /// </summary>
        private void ShipCollectionByArea_DefineReport(AxSpreadsheet sheet)
        {
            ((Range)sheet.Rows["1:1", Type.Missing]).RowHeight = 30;
            ((Range)sheet.Rows["4:4", Type.Missing]).RowHeight = 30;

            sheet.get_Range("A1", "F1").MergeCells = true;
            sheet.get_Range("A1", "F1").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("A1", "F1").VerticalAlignment = XlVAlign.xlVAlignCenter;
            sheet.get_Range("A1", "F1").Font.Size = 12;
            sheet.get_Range("A1", "F1").Font.Bold = true;
            sheet.get_Range("A1", "F1").Value2 = "管辖地区分类汇总表";

            sheet.get_Range("A2", "F2").MergeCells = true;
            sheet.get_Range("A2", "F2").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("A2", "F2").Font.Size = 10;
            // Placeholder text; Query replaces A2 with the current year and month.
            sheet.get_Range("A2", "F2").Value2 = "2008  年  12  月";

            sheet.get_Range("A3", "F3").MergeCells = true;
            sheet.get_Range("A3", "F3").HorizontalAlignment = XlHAlign.xlHAlignLeft;
            sheet.get_Range("A3", "F3").Font.Size = 10;
            // Query replaces this with the label followed by the enterprise unit name.
            sheet.get_Range("A3", "F3").Value2 = "填报单位:";

           

            sheet.get_Range("A4", "A4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("A4", "A4").Font.Size = 10;
            sheet.get_Range("A4", "A4").Font.Bold = true;
            // A column width set through one cell applies to the whole column, so each of the six
            // columns ends up 15 wide.
            sheet.get_Range("A4", "A4").ColumnWidth = 15;
            sheet.get_Range("A4", "A4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("A4", "A4").VerticalAlignment = XlVAlign.xlVAlignCenter;
            sheet.get_Range("A4", "A4").Value2 = "管辖地区";
            sheet.get_Range("A4", "A4").Borders.LineStyle = XlLineStyle.xlContinuous;

            sheet.get_Range("B4", "B4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("B4", "B4").Font.Size = 10;
            sheet.get_Range("B4", "B4").Font.Bold = true;
            sheet.get_Range("B4", "B4").ColumnWidth = 15;
            sheet.get_Range("B4", "B4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("B4", "B4").VerticalAlignment = XlVAlign.xlVAlignCenter;
            sheet.get_Range("B4", "B4").Value2 = "艘数(艘)";
            sheet.get_Range("B4", "B4").Borders.LineStyle = XlLineStyle.xlContinuous;

            sheet.get_Range("C4", "C4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("C4", "C4").Font.Size = 10;
            sheet.get_Range("C4", "C4").Font.Bold = true;
            sheet.get_Range("C4", "C4").ColumnWidth = 15;
            sheet.get_Range("C4", "C4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("C4", "C4").VerticalAlignment = XlVAlign.xlVAlignCenter;
            sheet.get_Range("C4", "C4").Value2 = "净载重量(吨位)";
            sheet.get_Range("C4", "C4").Borders.LineStyle = XlLineStyle.xlContinuous;

            sheet.get_Range("D4", "D4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("D4", "D4").Font.Size = 10;
            sheet.get_Range("D4", "D4").Font.Bold = true;
            sheet.get_Range("D4", "D4").ColumnWidth = 15;
            sheet.get_Range("D4", "D4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("D4", "D4").VerticalAlignment = XlVAlign.xlVAlignCenter;
            sheet.get_Range("D4", "D4").Value2 = "载客量(客位)";
            sheet.get_Range("D4", "D4").Borders.LineStyle = XlLineStyle.xlContinuous;

            sheet.get_Range("E4", "E4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("E4", "E4").Font.Size = 10 ;
            sheet.get_Range("E4", "E4").Font.Bold = true;
            sheet.get_Range("E4", "E4").ColumnWidth = 15;
            sheet.get_Range("E4", "E4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("E4", "E4").VerticalAlignment = XlVAlign.xlVAlignCenter;
            sheet.get_Range("E4", "E4").Value2 = "标准箱位(TEU)";
            sheet.get_Range("E4", "E4").Borders.LineStyle = XlLineStyle.xlContinuous;

            sheet.get_Range("F4", "F4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("F4", "F4").Font.Size = 10;
            sheet.get_Range("F4", "F4").Font.Bold = true;
            sheet.get_Range("F4", "F4").ColumnWidth = 15;
            sheet.get_Range("F4", "F4").Value2 = "功率(千瓦)";
            sheet.get_Range("F4", "F4").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            sheet.get_Range("F4", "F4").VerticalAlignment = XlVAlign.xlVAlignCenter;
            sheet.get_Range("F4", "F4").Borders.LineStyle = XlLineStyle.xlContinuous;

            this.RowCount = 4;
            skProgressBar.Value = 50;
        }

        /// <summary>
        /// Writes the signature line on the row after RowCount, so it sits just below the data only
        /// if Query has already advanced RowCount. With three data rows, RowCount is 7 and the
        /// footer goes on row 8.
        /// </summary>
        private void ShipCollectionByArea_DefineReportFooter(AxSpreadsheet sheet)
        {
            sheet.get_Range("A" + Convert.ToString(RowCount + 1), "A" + Convert.ToString(RowCount + 1)).HorizontalAlignment = XlHAlign.xlHAlignRight;
            sheet.get_Range("A" + Convert.ToString(RowCount + 1), "A" + Convert.ToString(RowCount + 1)).Font.Size = 10;
            sheet.get_Range("A" + Convert.ToString(RowCount + 1), "A" + Convert.ToString(RowCount + 1)).Value2 = "单位负责人：";


            sheet.get_Range("C" + Convert.ToString(RowCount + 1), "C" + Convert.ToString(RowCount + 1)).HorizontalAlignment = XlHAlign.xlHAlignRight;
            sheet.get_Range("C" + Convert.ToString(RowCount + 1), "C" + Convert.ToString(RowCount + 1)).Font.Size = 10;
            sheet.get_Range("C" + Convert.ToString(RowCount + 1), "C" + Convert.ToString(RowCount + 1)).Value2 = "填报人：";
                        
            // E and F are merged to give the long date text room; ReportDate is the day Query ran.
            sheet.get_Range("E" + Convert.ToString(RowCount + 1), "F" + Convert.ToString(RowCount + 1)).MergeCells = true;
            sheet.get_Range("E" + Convert.ToString(RowCount + 1), "F" + Convert.ToString(RowCount + 1)).HorizontalAlignment = XlHAlign.xlHAlignLeft;
            sheet.get_Range("E" + Convert.ToString(RowCount + 1), "F" + Convert.ToString(RowCount + 1)).Font.Size = 10;
            sheet.get_Range("E" + Convert.ToString(RowCount + 1), "F" + Convert.ToString(RowCount + 1)).Value2 = "填报日期：" + this.ReportDate.ToLongDateString();

            skProgressBar.Value = 100;
        }

        private void ShipCollectionByArea_Query(AxSpreadsheet sheet)
        {
            // Both counters are reset on each run so rows are written starting again at row 5.
            this.RowCount = 4;
            this.ContentRowCount = 0;
            // The report month is therefore the month in which Query runs.
            this.ReportDate = DateTime.Now.Date;
            sheet.get_Range("A2", "F2").Value2 = this.ReportDate.Year.ToString() + "年" + this.ReportDate.Month.ToString() + "月";
            sheet.get_Range("A3", "F3").Value2 = "填报单位：" + P_Common.GM_P_Configuration.gclsEnterprise.Unit;

            DA_P_DataAccess dal = new DA_P_DataAccess();
            dal.Connection_DB = dal.GetConnection(P_Common.GM_P_Configuration.gstrConnectionString);
            // The return value is ignored. The call sets Calculate, which GetDataReaderSql reads
            // two lines later, so it must come first. It is given the connection string, not dal's
            // connection, and runs before that connection is opened.
            ExsitsReport(dal, P_Common.GM_P_Configuration.gclsEnterprise.Code, this.ReportDate.Year, this.ReportDate.Month);
            dal.Connection_DB.Open();
            System.Data.IDataReader dr = dal.ExecuteReader(GetDataReaderSql());
            skProgressBar.Value = 50;

            Range range = null;
            while (dr.Read())
            {
                // Each reader row becomes one sheet row, and both counters advance together.
                // ContentRowCount therefore stays RowCount minus 4, which Save uses to find the
                // rows from 5 onward.
                RowCount++;
                ContentRowCount++;
                for (int i = 1; i <= 6; i++)
                {
                    range = sheet.Cells[RowCount, i] as Range;
                    // Columns are read by position, so both queries must return their six columns
                    // in header order. A NULL value, such as a sum with no values, becomes an
                    // empty cell because DBNull converts to an empty string.
                    range.Value2 = dr.GetValue(i - 1).ToString();
                    range.Borders.LineStyle = XlLineStyle.xlContinuous;
                    range.Font.Size = 9;
                }
            }
            // The reader is closed before its connection.
            dr.Close();
            dal.Connection_DB.Close();
            dal.Dispose();
            skProgressBar.Value = 80;
        }

        /// <summary>
        /// Sets Calculate to true when no rows are saved for this unit, year and month, meaning the
        /// report must be computed from ship records. It is false when a saved snapshot exists. For
        /// example, after a December Save the count is nonzero, so Calculate is false and Query
        /// shows the saved rows.
        /// </summary>
        private bool ExsitsReport(DA_P_DataAccess da, string code, int year, int month)
        {
            string sql = "select count(*) from tbl_rp_shipcollectionbyarea where scode='" + SqlText(code) + "' and nyear=" + year.ToString() + " and nmonth=" + month.ToString();
            this.Calculate = da.ExecuteScalarQuery(P_Common.GM_P_Configuration.gstrConnectionString, sql) == "0";
            return this.Calculate;
        }

        private string GetDataReaderSql()
        {
            string sql  = "";

            if (this.Calculate)
            {
                // Counts and totals ships per area for the current unit. Areas come from
                // dbo.func_AreaCodeList, and ships must have nmanagelevel equal to the enterprise
                // ID and nshipstate 3. The date filter adds one day to the date from
                // GetMonthLastDay, so records saved at any time on that date are included. The
                // area name comes from the left-joined tbl_enterprise row that matches nlevel.
                sql = "select e.sname,count(s.nid) as shipcount,sum(s.nparameter11) as weight,sum(s.nparameter12) as mancount,sum(s.nparameter14) as teu,sum(s.nparameter15) as power from tbl_ship s left join tbl_enterprise e on s.nlevel=e.nid "
                    + "where s.scode in (select * from dbo.func_AreaCodeList(" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ",'" + SqlText(P_Common.GM_P_Configuration.gclsEnterprise.Code) + "')) and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.nshipstate=3 and s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(this.ReportDate) + "') group by e.sname,s.scode order by s.scode";
            }
            else
            {
                // Reads back the rows Save stored, already in the six-column order.
                sql = "select sarea,nshipcount,nweight,nmancount,nteu,npower from tbl_rp_shipcollectionbyarea where scode='" + SqlText(P_Common.GM_P_Configuration.gclsEnterprise.Code) + "' and nyear=" + ReportDate.Year.ToString() + " and nmonth=" + ReportDate.Month.ToString();
            }

            return sql;
        }

        /// <summary>
        /// Takes the values from the sheet cells rather than re-running the query, so what is
        /// stored is what the sheet shows.
        /// </summary>
        private void ShipCollectionByArea_Save(AxSpreadsheet sheet)
        {
            DA_P_DataAccess da = new DA_P_DataAccess();
            // Deletes this unit's rows for the month first, so saving again replaces them rather
            // than adding duplicates. The delete and the inserts run in one transaction, which
            // Dispose rolls back unless all of them are done.
            try
            {
                da.BeginTransaction(P_Common.GM_P_Configuration.gstrConnectionString);
                da.ExecuteCommand(P_Common.GM_P_Configuration.gstrConnectionString, "delete tbl_rp_shipcollectionbyarea where scode='" + SqlText(P_Common.GM_P_Configuration.gclsEnterprise.Code) + "' and nyear=" + this.ReportDate.Year.ToString() + " and nmonth=" + this.ReportDate.Month.ToString());

                // Common prefix holding the unit code, year and month; each row appends its own
                // six values.
                string Sql = "insert into tbl_rp_shipcollectionbyarea (scode,nyear,nmonth,sarea,nshipcount,nweight,nmancount,nteu,npower) values ('" + SqlText(P_Common.GM_P_Configuration.gclsEnterprise.Code) + "',"
                    + this.ReportDate.Year.ToString() + "," + this.ReportDate.Month.ToString() + ",";
                string strSql = "";
                // Rows 5 through ContentRowCount+4 are the ones Query filled. With ContentRowCount
                // 0 the loop is skipped and the commit leaves the month with no stored rows, so
                // the next Query computes it again.
                for (int i = 5; i < this.ContentRowCount + 5; i++)
                {
                    // The area name is always quoted as text. The five figures go through
                    // SqlNumber, which leaves parsable numbers bare.
                    strSql = Sql
                        + "'" + SqlText(Convert.ToString(sheet.Cells[i, 1].Value2)) + "',"
                        + SqlNumber(Convert.ToString(sheet.Cells[i, 2].Value2)) + ","
                        + SqlNumber(Convert.ToString(sheet.Cells[i, 3].Value2)) + ","
                        + SqlNumber(Convert.ToString(sheet.Cells[i, 4].Value2)) + ","
                        + SqlNumber(Convert.ToString(sheet.Cells[i, 5].Value2)) + ","
                        + SqlNumber(Convert.ToString(sheet.Cells[i, 6].Value2)) + ")";
                    // Stops at the first insert that fails, with the rows inserted before it rolled
                    // back, and no success message is shown.
                    if (!da.ExecuteCommand(P_Common.GM_P_Configuration.gstrConnectionString, strSql))
                    {
                        MessageBox.Show("保存数据失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                da.Commit();
            }
            finally
            {
                da.Dispose();
            }

            MessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside one quoted SQL literal: a'b becomes
        /// a''b. Null stays null, and concatenating it adds nothing.
        /// </summary>
        private static string SqlText(string text)
        {
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>
        /// Returns the text unquoted only when it parses as a number under the invariant culture;
        /// anything else is quoted as text. For example, 12.5 is returned as 12.5. 1,200 fails
        /// because NumberStyles.Float does not allow thousands separators, so it becomes '1,200'.
        /// An empty or null cell becomes ''.
        /// </summary>
        private static string SqlNumber(string text)
        {
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return text;
            }
            return "'" + SqlText(text) + "'";
        }
    }
}
