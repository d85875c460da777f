/*
 * Builds a monthly per-enterprise report of ship counts and summed nParameter11 values in an
 * Office Web Components spreadsheet, and saves it to tbl_rp_EntShipChange. The constructor wires
 * four handlers to FrmReport events. DefineReport loads the sheet layout, Query asks for a month
 * and fills data rows from row 5 down, and Save writes those rows back. Query must run before
 * Save, because Save reads ReportDate and uses RowCount as the exclusive end row. ExsitsReport
 * sets the Calculate flag for the chosen code and month.
 */
namespace Report
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    public class EntShipChange : FrmReport
    {
        public EntShipChange()
        {
            this.DefineReport += new FrmReport.OnDefineReportEventHandler(this.EntShipChange_DefineReport);
            this.DefineReportFooter += new FrmReport.OnDefineReportFooterEventHandler(this.EntShipChange_DefineReportFooter);
            this.Query += new FrmReport.OnQueryEventHandler(this.EntShipChange_Query);
            this.Save += new FrmReport.OnSaveEventHandler(this.EntShipChange_Save);
        }

        private void EntShipChange_DefineReport(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            // The layout comes from an XML file in the application's startup folder, and the title
            // row A1:J1 is centred for the caption Query writes later.
            ExcelHelper.FillGridFromFile(sheet, Application.StartupPath + @"\企业运力动态表.xml");
            sheet.DisplayGridlines = false;
            sheet.DisplayOfficeLogo = false;
            sheet.DisplayToolbar = false;
            sheet.DisplayColumnHeadings = false;
            sheet.DisplayRowHeadings = false;
            sheet.get_Range("A1", "J1").HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;
            this.RowCount = 4;
        }

        private void EntShipChange_DefineReportFooter(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
        }

        private void EntShipChange_Query(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            // The dialog's result is not checked; Year and Month are read from the selector
            // whatever way it closed, and ReportDate is always the first day of that month.
            MonthSelector selector = new MonthSelector {
                StartPosition = FormStartPosition.CenterParent
            };
            selector.ShowDialog();
            this.ReportDate = new DateTime(selector.Year, selector.Month, 1);
            sheet.get_Range("A1", "J1").Value2 = "水运企业货运运力动态表 (  " + this.ReportDate.Month.ToString() + "  月份)";
            // Each column is a correlated subquery on tbl_ship for enterprise e, limited to ships
            // whose nmanagelevel equals the current enterprise ID. The "< dateadd(day,1,D)" bound
            // counts a row saved at any time on day D, because the cut-off is the midnight after
            // D. The begin columns use the date from GetLastYearLastDay.
            string strSql = "select e.sEnterpriseName,(select count(s.nid) as shipcount from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate<dateadd(day,1,'" + DateHelper.GetLastYearLastDay(this.ReportDate) + "') and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nbegincount,(select sum(s.nParameter11) as shipweight from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate<dateadd(day,1,'" + DateHelper.GetLastYearLastDay(this.ReportDate) + "') and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nbeginweight,";
            strSql = strSql + "(select count(s.nid) as shipcount from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(this.ReportDate) + "') and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nthiscount,";
            strSql = strSql + "(select sum(s.nParameter11) as shipweight from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(this.ReportDate) + "') and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nthisweight,";
            // The reduce columns count ships with nshipstate 4 whose log-off application date
            // falls between the month's first and last day, with both tables at the current manage
            // level.
            strSql = strSql + "(select count(s.nid) as shipcount from tbl_ship s left join tbl_shiplogoffapply l on s.nid=l.nshipid where s.noperatorno=e.nid and s.nshipstate=4 and l.ddate>='" + DateHelper.GetMonthFirstDay(this.ReportDate) + "' and l.ddate<='" + DateHelper.GetMonthLastDay(this.ReportDate) + "' and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and l.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nreducecount,";
            strSql = strSql + "(select sum(s.nParameter11) as shipweight from tbl_ship s left join tbl_shiplogoffapply l on s.nid=l.nshipid where s.noperatorno=e.nid and s.nshipstate=4 and l.ddate>='" + DateHelper.GetMonthFirstDay(this.ReportDate) + "' and l.ddate<='" + DateHelper.GetMonthLastDay(this.ReportDate) + "' and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and l.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nreduceweight,";
            // The increase columns count state-3 ships saved within the chosen month, using the
            // same midnight-after bound on the month's last day.
            strSql = strSql + "(select count(s.nid) as shipcount from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate>='" + DateHelper.GetMonthFirstDay(this.ReportDate) + "' and s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(this.ReportDate) + "') and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nincreasecount,";
            strSql = strSql + "(select sum(s.nParameter11) as shipweight from tbl_ship s where s.noperatorno=e.nid and s.nshipstate=3 and s.dsavedate>='" + DateHelper.GetMonthFirstDay(this.ReportDate) + "' and s.dsavedate<dateadd(day,1,'" + DateHelper.GetMonthLastDay(this.ReportDate) + "') and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ") as nincreaseweight from tbl_transenterprise e ";
            // Only enterprises with a non-blank trimmed name, an ntype other than 8 and above -1,
            // and the current manage level are listed. Grouping by name and nid gives one row per
            // enterprise, ordered by name.
            strSql = strSql + "where rtrim(e.senterprisename)<>'' and e.ntype<>8 and ntype>-1 and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " group by e.sEnterpriseName,e.nid order by e.senterprisename";
            P_DataAccess.DA_P_DataAccess access = new P_DataAccess.DA_P_DataAccess();
            access.Connection_DB = access.GetConnection(P_Common.GM_P_Configuration.gstrConnectionString);
            // The boolean result is ignored here; the call runs only to set Calculate before the
            // data query.
            this.ExsitsReport(access, P_Common.GM_P_Configuration.gclsEnterprise.Code, this.ReportDate.Year, this.ReportDate.Month);
            System.Data.DataSet set = access.ExecuteQuery(P_Common.GM_P_Configuration.gstrConnectionString, strSql);
            this.skProgressBar.Value = 50;
            // RowCount ends as 5 plus the number of result rows, one past the last data row, which
            // is the bound Save loops to. With no rows the loop is skipped and RowCount stays 5,
            // so Save writes nothing.
            this.RowCount = 5;
            for (int i = 0; i < set.Tables[0].Rows.Count; i++)
            {
                this.RowCount++;
                // Column A holds a running number starting at 1, column B the enterprise name, and
                // C to J the eight subquery results in select order.
                sheet.Cells[i + 5, 1].Value2 = Convert.ToString(i + 1);
                sheet.Cells[i + 5, 2].Value2 = set.Tables[0].Rows[i][0].ToString();
                // A SUM over no ships yields NULL, which arrives as DBNull with an empty ToString,
                // so it is shown as "0".
                sheet.Cells[i + 5, 3].Value2 = (set.Tables[0].Rows[i][1].ToString() == "") ? "0" : set.Tables[0].Rows[i][1].ToString();
                sheet.Cells[i + 5, 4].Value2 = (set.Tables[0].Rows[i][2].ToString() == "") ? "0" : set.Tables[0].Rows[i][2].ToString();
                sheet.Cells[i + 5, 5].Value2 = (set.Tables[0].Rows[i][3].ToString() == "") ? "0" : set.Tables[0].Rows[i][3].ToString();
                sheet.Cells[i + 5, 6].Value2 = (set.Tables[0].Rows[i][4].ToString() == "") ? "0" : set.Tables[0].Rows[i][4].ToString();
                sheet.Cells[i + 5, 7].Value2 = (set.Tables[0].Rows[i][5].ToString() == "") ? "0" : set.Tables[0].Rows[i][5].ToString();
                sheet.Cells[i + 5, 8].Value2 = (set.Tables[0].Rows[i][6].ToString() == "") ? "0" : set.Tables[0].Rows[i][6].ToString();
                sheet.Cells[i + 5, 9].Value2 = (set.Tables[0].Rows[i][7].ToString() == "") ? "0" : set.Tables[0].Rows[i][7].ToString();
                sheet.Cells[i + 5, 10].Value2 = (set.Tables[0].Rows[i][8].ToString() == "") ? "0" : set.Tables[0].Rows[i][8].ToString();
                sheet.get_Range("A" + Convert.ToString(i + 5), "J" + Convert.ToString(i + 5)).Borders.LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlContinuous;
                this.skProgressBar.Caption = "正在载入数据...请稍候 " + Convert.ToString(i + 1) + " / " + set.Tables[0].Rows.Count.ToString() + "";
                // Progress moves from 50 toward 80 with integer division. For example, with 10
                // rows, i=9 gives 50 + 270/10 = 77, and the final step below sets 80.
                this.skProgressBar.Value = 50 + Convert.ToInt32(30 * i / set.Tables[0].Rows.Count);
            }
            access.Dispose();
            this.skProgressBar.Value = 80;
        }

        private bool ExsitsReport(P_DataAccess.DA_P_DataAccess da, string code, int year, int month)
        {
            // Matching is by enterprise code, year and month, the same key Save deletes by.
            string strSql = "select count(*) from tbl_rp_EntShipChange where scode='" + code + "' and nyear=" + year.ToString() + " and nmonth=" + month.ToString();
            // Calculate becomes true only when the scalar count string is exactly "0", meaning
            // nothing is stored yet for that key.
            this.Calculate = da.ExecuteScalarQuery(P_Common.GM_P_Configuration.gstrConnectionString, strSql) == "0";
            return this.Calculate;
        }

        private void EntShipChange_Save(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            P_DataAccess.DA_P_DataAccess access = new P_DataAccess.DA_P_DataAccess();
            try
            {
                // The delete and the inserts run in one transaction: a save that fails on the way
                // is rolled back when access is disposed, and the month's earlier rows stay.
                access.BeginTransaction(P_Common.GM_P_Configuration.gstrConnectionString);
                // Rows already stored for this code and month are removed first, so a save
                // replaces them instead of adding duplicates.
                access.ExecuteCommand(P_Common.GM_P_Configuration.gstrConnectionString, "delete tbl_rp_EntShipChange where scode='" + P_Common.GM_P_Configuration.gclsEnterprise.Code + "' and nyear=" + this.ReportDate.Year.ToString() + " and nmonth=" + this.ReportDate.Month.ToString());
                // The placeholders parameter1 to parameter9 are swapped out once per row. There is
                // no two-digit placeholder, so replacing "parameter1" cannot hit the start of
                // another placeholder.
                string strSql = "insert into tbl_rp_EntShipChange (scode,nyear,nmonth,sEnterpriseName,nbegincount,nbeginweight,nthiscount,nthisweight,nreducecount,nreduceweight,nincreasecount,nincreaseweight) values ('" + P_Common.GM_P_Configuration.gclsEnterprise.Code + "'," + this.ReportDate.Year.ToString() + "," + this.ReportDate.Month.ToString() + ",parameter1,parameter2,parameter3,parameter4,parameter5,parameter6,parameter7,parameter8,parameter9)";
                for (int i = 5; i < this.RowCount; i++)
                {
                    // The enterprise name goes in as a quoted literal, with single quotes doubled
                    // so a name such as O'Brien stays inside the string.
                    string rowSql = strSql.Replace("parameter1", "'" + sheet.Cells[i, 2].Value2.ToString().Replace("'", "''") + "'");
                    for (int j = 3; j <= 10; j++)
                    {
                        string number = FormatNumber(sheet.Cells[i, j].Value2);
                        if (number == null)
                        {
                            MessageBox.Show("保存数据失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            // Returning here rolls back the delete and any rows already inserted for
                            // this code and month.
                            return;
                        }
                        // Sheet column j fills placeholder j-1: column 3 becomes parameter2
                        // (nbegincount), and column 10 becomes parameter9 (nincreaseweight).
                        rowSql = rowSql.Replace("parameter" + Convert.ToString(j - 1), number);
                    }
                    if (!access.ExecuteCommand(P_Common.GM_P_Configuration.gstrConnectionString, rowSql))
                    {
                        MessageBox.Show("保存数据失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        // This return also leaves without Commit, so the finally block disposes
                        // the access object and the success message is skipped.
                        return;
                    }
                }
                access.Commit();
            }
            finally
            {
                access.Dispose();
            }
            // The success message is reached only after Commit; both early returns leave the
            // method before this line.
            MessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Parses a cell value in the current culture and returns it in invariant form, so the SQL
        /// always uses "." as the decimal point. For example, "1,5" in a comma-decimal culture
        /// becomes "1.5". NumberStyles.Float allows a sign, surrounding spaces and an exponent but
        /// no thousands separators. A null or unparseable value returns null, and Save then shows a
        /// failure message and stops.
        /// </summary>
        private static string FormatNumber(object value)
        {
            decimal number;
            if (value == null || !decimal.TryParse(value.ToString(), NumberStyles.Float, CultureInfo.CurrentCulture, out number))
            {
                return null;
            }
            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
