/*
 * Builds a monthly spreadsheet report of ships whose licences were cancelled, in an Office Web
 * Components sheet, and saves the sheet's rows to tbl_rp_LoginOffShips. The constructor hooks four
 * handlers to FrmReport events: DefineReport loads the layout from an XML file, Query asks for a
 * month and fills rows from row 6 down, DefineReportFooter writes labels below the data, and Save
 * replaces the month's stored rows with the sheet's rows. Query calls ExsitsReport, which sets the
 * shared Calculate flag, and GetDataReaderSql uses that flag to read either live ship data or the
 * saved rows. RowCount, shared with the base form, marks the first row below the data and is read
 * by the footer and by Save.
 */
using System;
using Microsoft.Office.Interop.Owc11;

namespace Report
{
    public class LoginOffShips : FrmReport
    {
        /// <summary>
        /// One selector is kept for the form's whole life, so Save writes under the year and month
        /// chosen in the last Query.
        /// </summary>
        private MonthSelector monthSelector = new MonthSelector();

        public LoginOffShips()
        {

            // These handlers are attached to FrmReport events, so the base form decides when each
            // one runs.
            DefineReport += new OnDefineReportEventHandler(LoginOffShips_DefineReport);
            DefineReportFooter += new OnDefineReportFooterEventHandler(LoginOffShips_DefineReportFooter);
            Query += new OnQueryEventHandler(LoginOffShips_Query);
            Save += new OnSaveEventHandler(LoginOffShips_Save);
        }


        void LoginOffShips_DefineReport(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            // Loads the sheet layout from an XML file in the program's startup folder.
            ExcelHelper.FillGridFromFile(sheet, System.Windows.Forms.Application.StartupPath + "\\水运经营者《许可证》《营运证》注销清单.xml");
            sheet.DisplayGridlines = false;
            sheet.DisplayOfficeLogo = false;
            sheet.DisplayToolbar = false;
            sheet.DisplayColumnHeadings = true;
            sheet.DisplayRowHeadings = true;
            sheet.get_Range("A1", "Q1").HorizontalAlignment = XlHAlign.xlHAlignCenter;
            // Starting at 5 means the first Query has nothing to clear, because it clears old rows
            // only when RowCount is above 6.
            RowCount = 5;
            this.skProgressBar.Value = 30;
        }

        void LoginOffShips_DefineReportFooter(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            Range range = null;
            // The labels go one row below RowCount. After a query that left RowCount at 9, they
            // are written on row 10, so a blank row separates them from the data.
            range = sheet.get_Range("B" + Convert.ToString(this.RowCount + 1), "B" + Convert.ToString(this.RowCount + 1));
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.Font.Size = 10;
            range.Value2 = "审核部门负责人：";

            range = sheet.get_Range("G" + Convert.ToString(this.RowCount + 1), "G" + Convert.ToString(this.RowCount + 1));
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.Font.Size = 10;
            range.Value2 = "审核人：";

            // N to P are merged into one cell so the label and the long date have room.
            range = sheet.get_Range("N" + Convert.ToString(this.RowCount + 1), "P" + Convert.ToString(this.RowCount + 1));
            range.MergeCells = true;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.Font.Size = 10;
            // ReportDate is set to today's date in Query.
            range.Value2 = "填报日期：" + this.ReportDate.ToLongDateString();

            this.skProgressBar.Value = 100;
        }

        void LoginOffShips_Query(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            // Only the date part is kept. The footer prints it as the filling date.
            ReportDate = System.DateTime.Now.Date;
            monthSelector.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            monthSelector.ShowDialog();
            // Writes the chosen year and month into row 2 and the enterprise's unit into row 3.
            // Data is written only from row 6 down.
            sheet.get_Range("A2", "Q2").Value2 = monthSelector.Year.ToString() + "年" + monthSelector.Month.ToString() + "月";
            sheet.get_Range("C3", "Q3").Value2 = P_Common.GM_P_Configuration.gclsEnterprise.Unit;
            P_DataAccess.DA_P_DataAccess da = new P_DataAccess.DA_P_DataAccess();
            da.Connection_DB = da.GetConnection(P_Common.GM_P_Configuration.gstrConnectionString);
            // The returned bool is not used here. The call matters because it sets Calculate
            // before GetDataReaderSql reads it.
            ExsitsReport(da, P_Common.GM_P_Configuration.gclsEnterprise.Code, monthSelector.Year, monthSelector.Month);
            da.Connection_DB.Open();
            string strSql = GetDataReaderSql();
            System.Data.IDataReader reader = da.ExecuteReader(strSql);
            this.skProgressBar.Value = 50;
            Range range = null;
            // Data starts at row 6. After the loop, RowCount is the first row below the data. For
            // example, three records fill rows 6 to 8 and leave RowCount at 9.
            // The rows of an earlier query (row 6 to the row above RowCount, columns A to Q) are
            // cleared first; the header rows above stay.
            if (RowCount > 6)
                sheet.get_Range("A6", "Q" + (RowCount - 1).ToString()).Value2 = "";
            RowCount = 6;
            while (reader.Read())
            {
                range = sheet.Cells[RowCount, 1] as Microsoft.Office.Interop.Owc11.Range;
                // Column A gets a running number. Row 6 becomes 1, row 7 becomes 2.
                range.Value2 = RowCount - 5;
                range.Borders.LineStyle = XlLineStyle.xlDot;
                range.Font.Size = 9;

                // Columns B to Q (2 to 17) take reader fields 0 to 15. Both queries in
                // GetDataReaderSql select exactly 16 columns in the same order for this reason. A
                // DBNull field becomes an empty string.
                for (int i = 2; i <= 17; i++)
                {
                    range = sheet.Cells[RowCount, i] as Microsoft.Office.Interop.Owc11.Range;
                    range.Value2 = reader.GetValue(i - 2).ToString();
                    range.Borders.LineStyle = XlLineStyle.xlDot;
                    range.Font.Size = 9;
                }
                RowCount++;
            }
            reader.Close();
            da.Connection_DB.Close();
            da.Dispose();
            this.skProgressBar.Value = 80;
        }


        private bool ExsitsReport(P_DataAccess.DA_P_DataAccess da, string code, int year, int month)
        {
            // Counts the saved rows for this enterprise code, year and month.
            string strSql = "select count(*) from tbl_rp_LoginOffShips where scode='" + SqlText(code) + "' and nyear=" + year + " and nmonth=" + month;
            // Calculate becomes true only when the count is "0", meaning nothing has been saved
            // yet for that month. It is also returned.
            return Calculate = (da.ExecuteScalarQuery(P_Common.GM_P_Configuration.gstrConnectionString, strSql) == "0");
        }

        private string GetDataReaderSql()
        {
            string strSql = "";
            // With nothing saved, the rows come from the live tables: ships in state 4 whose
            // cancellation application has state 3 and a date inside the selected month. Both the
            // ship and the application must be managed at the enterprise's ID, and rows are sorted
            // by application date. The owner-address column is always an empty string. Otherwise,
            // the rows saved earlier for that month are read back.
            if (Calculate)
            {
                strSql = "select s.sshipname,s.soperatorlicence,'' as sowneraddress,s.slicence as sShipLicence,s.screditno,s.sshipno,s.sshipowner,(select top 1 senterprisename from tbl_transenterprise where nid =s.noperatorno) as soperator,s.dIssuedate,dbo.func_GetBasicInfo(52,s.nshipclass) as shipclass,s.dbuilddate,s.drebuilddate,s.nparameter11,s.nparameter15,s.noperatevoyage,s.smemo from tbl_ship s left join tbl_shiplogoffapply a on s.nid=a.nshipid where s.nmanageLevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID + " and a.nmanageLevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID + " and s.nshipstate=4 and a.nstate=3 and a.ddate>='" + this.monthSelector.StartDate.ToShortDateString() + "' and a.ddate<='" + this.monthSelector.EndDate.ToShortDateString() + "' order by a.ddate";
            }
            else
            {
                strSql = "select sShipName,sOperatorLicence,sOwnerAddress,sShipLicence,sCreditNo,sShipNo,sShipOwner,sOperator,dIssueDate,sShipClass,dBuildDate,dReBuildDate,nParameter11,nParameter15,nOperatorVoyage,sMemo from tbl_rp_LoginOffShips where sCode='" + SqlText(P_Common.GM_P_Configuration.gclsEnterprise.Code) + "' and nYear=" + this.monthSelector.Year.ToString() + " and nMonth=" + this.monthSelector.Month.ToString();
            }
            return strSql;
        }

        void LoginOffShips_Save(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            P_DataAccess.DA_P_DataAccess da = new P_DataAccess.DA_P_DataAccess();
            try
            {
                // The delete and the inserts run in one transaction: a save that fails on the way
                // is rolled back when da is disposed, and the month's earlier rows stay.
                da.BeginTransaction(P_Common.GM_P_Configuration.gstrConnectionString);
                // Removes the month's earlier rows before inserting, so saving twice does not
                // double the rows.
                da.ExecuteCommand(P_Common.GM_P_Configuration.gstrConnectionString, "delete tbl_rp_LoginOffShips where scode='" + SqlText(P_Common.GM_P_Configuration.gclsEnterprise.Code) + "' and nyear=" + this.monthSelector.Year + " and nmonth=" + this.monthSelector.Month);
                // parameter01 to parameter16 are placeholders that each loop pass replaces with
                // the values from sheet columns B to Q. Replace is case-sensitive, so the column
                // names nParameter11 and nParameter15 are not touched.
                string strSql = @"insert into tbl_rp_LoginOffShips (scode,nyear,nmonth,sShipName,sOperatorLicence,sOwnerAddress,sShipLicence,sCreditNo,sShipNo,sShipOwner,sOperator,dIssueDate,sShipClass,dBuildDate,dReBuildDate,nParameter11,nParameter15,nOperatorVoyage,sMemo) values ('" + SqlText(P_Common.GM_P_Configuration.gclsEnterprise.Code) + "'," + this.monthSelector.Year + "," + this.monthSelector.Month + ",parameter01,parameter02,parameter03,parameter04,parameter05,parameter06,parameter07,parameter08,parameter09,parameter10,parameter11,parameter12,parameter13,parameter14,parameter15,parameter16)";
                string strSql2 = "";

                // Covers every data row, from 6 up to the row above RowCount. If RowCount is 6, no
                // rows are inserted, but the delete still runs.
                for (int i = 6; i < RowCount; i++)
                {
                    strSql2 = strSql.Replace("parameter01", "'" + SqlText(Convert.ToString((sheet.Cells[i, 2] as Range).Value2)) + "'");
                    strSql2 = strSql2.Replace("parameter02", "'" + SqlText(Convert.ToString((sheet.Cells[i, 3] as Range).Value2)) + "'");
                    strSql2 = strSql2.Replace("parameter03", "'" + SqlText(Convert.ToString((sheet.Cells[i, 4] as Range).Value2)) + "'");
                    strSql2 = strSql2.Replace("parameter04", "'" + SqlText(Convert.ToString((sheet.Cells[i, 5] as Range).Value2)) + "'");
                    strSql2 = strSql2.Replace("parameter05", "'" + SqlText(Convert.ToString((sheet.Cells[i, 6] as Range).Value2)) + "'");
                    strSql2 = strSql2.Replace("parameter06", "'" + SqlText(Convert.ToString((sheet.Cells[i, 7] as Range).Value2)) + "'");
                    strSql2 = strSql2.Replace("parameter07", "'" + SqlText(Convert.ToString((sheet.Cells[i, 8] as Range).Value2)) + "'");
                    strSql2 = strSql2.Replace("parameter08", "'" + SqlText(Convert.ToString((sheet.Cells[i, 9] as Range).Value2)) + "'");
                    strSql2 = strSql2.Replace("parameter09", "'" + SqlText(Convert.ToString((sheet.Cells[i, 10] as Range).Value2)) + "'");
                    strSql2 = strSql2.Replace("parameter10", "'" + SqlText(Convert.ToString((sheet.Cells[i, 11] as Range).Value2)) + "'");
                    strSql2 = strSql2.Replace("parameter11", "'" + SqlText(Convert.ToString((sheet.Cells[i, 12] as Range).Value2)) + "'");
                    strSql2 = strSql2.Replace("parameter12", "'" + SqlText(Convert.ToString((sheet.Cells[i, 13] as Range).Value2)) + "'");
                    // Columns N to P go into numeric columns. They are written unquoted through
                    // SqlNumber, so a blank or non-numeric cell is stored as NULL.
                    strSql2 = strSql2.Replace("parameter13", SqlNumber(Convert.ToString((sheet.Cells[i, 14] as Range).Value2)));
                    strSql2 = strSql2.Replace("parameter14", SqlNumber(Convert.ToString((sheet.Cells[i, 15] as Range).Value2)));
                    strSql2 = strSql2.Replace("parameter15", SqlNumber(Convert.ToString((sheet.Cells[i, 16] as Range).Value2)));
                    strSql2 = strSql2.Replace("parameter16", "'" + SqlText(Convert.ToString((sheet.Cells[i, 17] as Range).Value2)) + "'");

                    // Stops at the first failed row; the delete and the rows inserted before it are
                    // then rolled back.
                    if (!da.ExecuteCommand(P_Common.GM_P_Configuration.gstrConnectionString, strSql2))
                    {
                        System.Windows.Forms.MessageBox.Show("保存数据失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                        // This return skips Commit and the success message, but the finally block
                        // still disposes da.
                        return;
                    }
                }
                da.Commit();
            }
            finally
            {
                da.Dispose();
            }
            System.Windows.Forms.MessageBox.Show("保存成功！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }

        private static string SqlText(string value)
        {
            // A null value becomes an empty string, and each single quote is doubled so the text
            // stays inside its quotes. For example, a'b becomes a''b.
            return value == null ? "" : value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            decimal number;
            // The value is parsed with the current culture and written with the invariant culture,
            // so the SQL always uses a dot as the decimal separator. For example, "12.5" gives
            // 12.5, while "" or "abc" gives the bare word null.
            if (value != null && decimal.TryParse(value, out number))
            {
                return number.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return "null";
        }

    }
}
