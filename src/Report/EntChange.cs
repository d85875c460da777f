/*
 * Builds a monthly report of each transport enterprise's ship counts and tonnage totals on a
 * spreadsheet control, and stores it in tbl_rp_EntShipChange. The constructor attaches handlers to
 * FrmReport events. One handler loads the sheet layout from an XML template, one asks for a month
 * and fills rows from a SQL query, and one writes those rows back in a transaction; the footer
 * handler does nothing. Query and Save share ReportDate and RowCount: Query leaves RowCount one
 * past the last filled sheet row, and Save reads rows 5 up to it, so Save depends on an earlier
 * Query for the same month.
 */
using System;
using System.Data;
using System.Windows.Forms;
using P_Common;

namespace Report
{
    public class EntChange : FrmReport
    {
        public EntChange()
        {
            // The handlers are only attached here; FrmReport decides when each event is raised.
            this.DefineReport += new FrmReport.OnDefineReportEventHandler(this.EntChange_DefineReport);
            this.DefineReportFooter += new FrmReport.OnDefineReportFooterEventHandler(this.EntChange_DefineReportFooter);
            this.Query += new FrmReport.OnQueryEventHandler(this.EntChange_Query);
            this.Save += new FrmReport.OnSaveEventHandler(this.EntChange_Save);
        }
        private void EntChange_DefineReport(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            // FillGridFromFile returns false and leaves the sheet untouched when the template file
            // is missing, and that result is not checked here.
            ExcelHelper.FillGridFromFile(sheet, Application.StartupPath + "\\企业运力动态表.xml");
            sheet.DisplayGridlines = false;
            sheet.DisplayOfficeLogo = false;
            sheet.DisplayToolbar = false;
            sheet.DisplayColumnHeadings = true;
            sheet.DisplayRowHeadings = true;
            // A1:J1 holds the title that Query writes, centred across the ten columns that each
            // data row fills.
            sheet.get_Range("A1", "J1").HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;
            this.RowCount = 4;
        }
        private void EntChange_DefineReportFooter(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
        }
        private void EntChange_Query(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            // ShowDialog blocks until the selector closes, and Year and Month are read afterwards
            // however it was closed.
            Form frm = new MonthSelector();
            frm.StartPosition = FormStartPosition.CenterScreen;
            frm.ShowDialog();
            // ReportDate is always the first day of the chosen month; Save uses its Year and Month
            // as the key of the stored rows.
            this.ReportDate = new DateTime(((MonthSelector)frm).Year,((MonthSelector)frm).Month,1);
            sheet.get_Range("A1", "J1").Value2 = "水运企业货运运力动态表 (  " + this.ReportDate.Month.ToString() + "  月份)";

            // Returns one row per enterprise with a non-blank name at the current management
            // level, ordered by name. Each of the eight subqueries gives a ship count and a sum of
            // nParameter11. Begin: state-3 ships saved through the day GetLastYearLastDay returns.
            // This: the same through the month's last day. Reduce: state-4 ships with a logoff
            // application dated inside the month. Increase: state-3 ships saved within the month.
            // The test dsavedate<dateadd(day,1,d) includes all of day d even when dsavedate
            // carries a time.
            string strSql = "select e.sEnterpriseName,(select count(s.nid) as shipcount from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate<dateadd(day,1,'" + DateHelper.GetLastYearLastDay(this.ReportDate) + "') and s.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nbegincount,"
                + "(select sum(s.nParameter11) as shipweight from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate<dateadd(day,1,'" + DateHelper.GetLastYearLastDay(this.ReportDate) + "') and s.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nbeginweight,"
                + "(select count(s.nid) as shipcount from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(this.ReportDate) + "') and s.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nthiscount,"
                + "(select sum(s.nParameter11) as shipweight from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(this.ReportDate) + "') and s.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nthisweight,"
                + "(select count(s.nid) as shipcount from tbl_ship s left join tbl_shiplogoffapply l on s.nid=l.nshipid where s.noperatorno=e.nid and s.nshipstate=4 and l.ddate>='" + DateHelper.GetMonthFirstDay(this.ReportDate) + "' and l.ddate<='" + DateHelper.GetMonthLastDay(this.ReportDate) + "' and s.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + " and l.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nreducecount,"
                + "(select sum(s.nParameter11) as shipweight from tbl_ship s left join tbl_shiplogoffapply l on s.nid=l.nshipid where s.noperatorno=e.nid and s.nshipstate=4 and l.ddate>='" + DateHelper.GetMonthFirstDay(this.ReportDate) + "' and l.ddate<='" + DateHelper.GetMonthLastDay(this.ReportDate) + "' and s.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + " and l.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nreduceweight,"
                + "(select count(s.nid) as shipcount from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate>='" + DateHelper.GetMonthFirstDay(this.ReportDate) + "' and s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(this.ReportDate) + "') and s.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nincreasecount,"
                + "(select sum(s.nParameter11) as shipweight from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate>='" + DateHelper.GetMonthFirstDay(this.ReportDate) + "' and s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(this.ReportDate) + "') and s.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nincreaseweight "
                + "from tbl_transenterprise e where rtrim(e.senterprisename)<>'' and e.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + " group by e.sEnterpriseName,e.nid order by e.senterprisename";

            P_DataAccess.DA_P_DataAccess da = new P_DataAccess.DA_P_DataAccess();
            da.Connection_DB = da.GetConnection(P_Common.GM_P_Configuration.gstrConnectionString);

            // The return value is ignored here; the call sets Calculate to true only when no rows
            // are stored yet for this enterprise code, year and month.
            this.ExsitsReport(da, P_Common.GM_P_Configuration.gclsEnterprise.Code, this.ReportDate.Year, this.ReportDate.Month);
            DataSet ds = da.ExecuteQuery(P_Common.GM_P_Configuration.gstrConnectionString, strSql);

            this.skProgressBar.Value = 50;
            // Data starts on sheet row 5, below the template's header rows. RowCount grows by one
            // per filled row, so it ends at 5 plus the row count, for example 12 after seven
            // enterprises, which is the exclusive bound Save loops to.
            this.RowCount = 5;
            for (int loop = 0; loop < ds.Tables[0].Rows.Count; loop++)
            {
                this.RowCount += 1;
                sheet.get_Range("A" + Convert.ToString(loop + 5), "J" + Convert.ToString(loop + 5)).Borders.LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlContinuous;
                // Column A gets a running number starting at 1, and column B gets the enterprise
                // name.
                sheet.Cells[loop + 5, 1].Value2 = Convert.ToString(loop + 1);
                sheet.Cells[loop + 5, 2].Value2 = ds.Tables[0].Rows[loop][0].ToString();
                // A null count or sum reads as DBNull, whose ToString is empty, so it is shown as
                // 0; SUM gives null when an enterprise has no matching ships.
                sheet.Cells[loop + 5, 3].Value2 = (ds.Tables[0].Rows[loop][1].ToString() == "" ? "0" : ds.Tables[0].Rows[loop][1].ToString());
                sheet.Cells[loop + 5, 4].Value2 = (ds.Tables[0].Rows[loop][2].ToString() == "" ? "0" : ds.Tables[0].Rows[loop][2].ToString());
                sheet.Cells[loop + 5, 5].Value2 = (ds.Tables[0].Rows[loop][3].ToString() == "" ? "0" : ds.Tables[0].Rows[loop][3].ToString());
                sheet.Cells[loop + 5, 6].Value2 = (ds.Tables[0].Rows[loop][4].ToString() == "" ? "0" : ds.Tables[0].Rows[loop][4].ToString());
                sheet.Cells[loop + 5, 7].Value2 = (ds.Tables[0].Rows[loop][5].ToString() == "" ? "0" : ds.Tables[0].Rows[loop][5].ToString());
                sheet.Cells[loop + 5, 8].Value2 = (ds.Tables[0].Rows[loop][6].ToString() == "" ? "0" : ds.Tables[0].Rows[loop][6].ToString());
                sheet.Cells[loop + 5, 9].Value2 = (ds.Tables[0].Rows[loop][7].ToString() == "" ? "0" : ds.Tables[0].Rows[loop][7].ToString());
                sheet.Cells[loop + 5, 10].Value2 = (ds.Tables[0].Rows[loop][8].ToString() == "" ? "0" : ds.Tables[0].Rows[loop][8].ToString());
                this.skProgressBar.Caption = "正在载入数据...请稍候 " + Convert.ToString(loop + 1) + " / " + ds.Tables[0].Rows.Count.ToString();
                // Moves the bar from 50 toward 80 using integer division: with 10 rows the last
                // pass gives 50 + 30*9/10 = 77, and the bar is set to 80 after the loop. With no
                // rows the body never runs, so the division is never reached.
                this.skProgressBar.Value = 50 + Convert.ToInt32(30 * loop / ds.Tables[0].Rows.Count);
            }
            da.Dispose();
            this.skProgressBar.Value = 80;
        }
        private bool ExsitsReport(P_DataAccess.DA_P_DataAccess da, string code, int year, int month)
        {
            // The code goes through SqlQuote; year and month are integers, so they are written
            // without quotes.
            string strSql="select count(*) from tbl_rp_EntShipChange where scode='" + SqlQuote(code) + "' and nyear=" + year.ToString() + " and nmonth=" + month.ToString();
            // The scalar result is compared as text with "0", so Calculate is true only when the
            // count comes back as exactly that string.
            this.Calculate = (da.ExecuteScalarQuery(GM_P_Configuration.gstrConnectionString, strSql) == "0");
            return this.Calculate;
        }
        private static string SqlQuote(string value)
        {
            // Doubles every single quote so the value stays inside a SQL string literal, for
            // example O'Neil becomes O''Neil; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
        private void EntChange_Save(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            P_DataAccess.DA_P_DataAccess da = new P_DataAccess.DA_P_DataAccess();
            try
            {
                // The delete and the inserts run in one transaction: a save that fails on the way
                // is rolled back when da is disposed, and the month's earlier rows stay.
                da.BeginTransaction(P_Common.GM_P_Configuration.gstrConnectionString);
                // Deletes the month's earlier rows for this enterprise code first, so saving the
                // same month twice replaces its rows instead of adding a second set.
                da.ExecuteCommand(P_Common.GM_P_Configuration.gstrConnectionString, "delete tbl_rp_EntShipChange where scode='" + SqlQuote(P_Common.GM_P_Configuration.gclsEnterprise.Code) + "' and nyear=" + this.ReportDate.Year.ToString() + " and nmonth=" + this.ReportDate.Month.ToString());
                // Template for one insert. Code, year and month stay fixed for the whole save,
                // while the tokens parameter1 to parameter9 are replaced per row with sheet
                // columns B to J. There is no parameter10, so replacing parameter1 never touches
                // another token.
                string strSql = "insert into tbl_rp_EntShipChange (scode,nyear,nmonth,sEnterpriseName,nbegincount,nbeginweight,nthiscount,nthisweight,nreducecount,nreduceweight,nincreasecount,nincreaseweight) values ('" + SqlQuote(P_Common.GM_P_Configuration.gclsEnterprise.Code) + "'," + this.ReportDate.Year.ToString() + "," + this.ReportDate.Month.ToString() + ",parameter1,parameter2,parameter3,parameter4,parameter5,parameter6,parameter7,parameter8,parameter9)";
                string strNewSql = "";
                // Rows 5 to RowCount - 1 are the rows the last Query filled.
                for (int loop = 5; loop < this.RowCount; loop++)
                {
                    // Every value, the numeric columns included, is inserted as a quoted string
                    // after passing through SqlQuote.
                    strNewSql = strSql.Replace("parameter1", "'" + SqlQuote(sheet.Cells[loop, 2].Value2.ToString()) + "'");
                    strNewSql = strNewSql.Replace("parameter2", "'" + SqlQuote(sheet.Cells[loop, 3].Value2.ToString()) + "'");
                    strNewSql = strNewSql.Replace("parameter3", "'" + SqlQuote(sheet.Cells[loop, 4].Value2.ToString()) + "'");
                    strNewSql = strNewSql.Replace("parameter4", "'" + SqlQuote(sheet.Cells[loop, 5].Value2.ToString()) + "'");
                    strNewSql = strNewSql.Replace("parameter5", "'" + SqlQuote(sheet.Cells[loop, 6].Value2.ToString()) + "'");
                    strNewSql = strNewSql.Replace("parameter6", "'" + SqlQuote(sheet.Cells[loop, 7].Value2.ToString()) + "'");
                    strNewSql = strNewSql.Replace("parameter7", "'" + SqlQuote(sheet.Cells[loop, 8].Value2.ToString()) + "'");
                    strNewSql = strNewSql.Replace("parameter8", "'" + SqlQuote(sheet.Cells[loop, 9].Value2.ToString()) + "'");
                    strNewSql = strNewSql.Replace("parameter9", "'" + SqlQuote(sheet.Cells[loop, 10].Value2.ToString()) + "'");
                    // Stops at the first failed insert and shows an error; the delete and any earlier
                    // inserts are then rolled back.
                    if (!da.ExecuteCommand(GM_P_Configuration.gstrConnectionString, strNewSql))
                    {
                        MessageBox.Show("保存数据失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                // Reached only after every row has inserted; with no rows, the commit covers only
                // the delete.
                da.Commit();
            }
            finally
            {
                da.Dispose();
            }
            // Runs only after Commit; the early return on a failed insert skips it, although the
            // finally block still disposes da.
            MessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
