/*
 * Builds a monthly list, in an OWC11 spreadsheet, of water-transport operators' newly added
 * licences and operating certificates, and saves it back to the database. The header handler lays
 * out rows 1 to 4 across columns A to K. Query asks for a month and checks tbl_rp_newlicence for
 * rows already saved for this unit and month, storing the answer in the inherited Calculate flag.
 * That flag picks the data source: a fresh query on tbl_ship, or a reload of the saved rows. The
 * rows are written from sheet row 5 down, and RowCount is advanced past them. The footer and Save
 * both rely on the RowCount and month that Query leaves behind, so Save stores whatever the last
 * query put on the sheet.
 */
using System;
using System.Globalization;
using System.Data.OleDb;
using Microsoft.Office.Interop.Owc11;
using System.Windows.Forms;
using P_DataAccess;
using P_Common;

namespace Report
{
    /// <summary>
    /// 水运经营者《许可证》《营运证》新增清单
    /// </summary>
    public class NewLicence : FrmReport
    {
        /// <summary>
        /// One selector is kept for the form's lifetime, so the year and month picked in Query are
        /// the same ones GetDataReaderSql filters on and Save uses as the delete and insert keys.
        /// </summary>
        private MonthSelector monthSelector = new MonthSelector();

        public NewLicence()
        {
            // The four events are inherited from FrmReport, so when each handler runs is decided
            // there; this constructor only subscribes each handler once.
            DefineReport += new OnDefineReportEventHandler(NewLicence_DefineReport);
            DefineReportFooter += new OnDefineReportFooterEventHandler(NewLicence_DefineReportFooter);
            Query += new OnQueryEventHandler(NewLicence_Query);
            Save += new OnSaveEventHandler(NewLicence_Save);
        }

        /// <summary>
        /// 定义报表头
        /// </summary>
        /// <param name="sheet">工作表对象</param>
        private void NewLicence_DefineReport(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            // r is reused for every range; each block reassigns it before setting any property.
            Microsoft.Office.Interop.Owc11.Range r = null;
            //报表表头文本
            r = sheet.get_Range("A1", "K1");
            // The title is merged over A:K, the eleven columns a data row fills (serial number
            // plus ten data columns).
            r.MergeCells = true;
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.Font.Size = 22;
            r.Font.Bold = true;
            r.Value2 = "水运经营者《许可证》《营运证》新增清单";
            //报表表头2文本
            r = sheet.get_Range("A2", "K2");
            r.MergeCells = true;
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.Font.Size = 11;
            // Query overwrites this row with the chosen year and month.
            r.Value2 = "20   年01月份";
            //报表表头3文本
            r = sheet.get_Range("A3", "K3");
            r.MergeCells = true;
            r.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            r.Font.Size = 11;
            r.Value2 = "填报单位";
            (sheet.Rows["3:3", System.Type.Missing] as Microsoft.Office.Interop.Owc11.Range).RowHeight = 20;
            (sheet.Rows["4:4", System.Type.Missing] as Microsoft.Office.Interop.Owc11.Range).RowHeight = 20;
            //报表表列文本
        r = sheet.get_Range("A4", "A4");
            // Each header cell gets the same format; only the width and the text differ. Column
            // order B to K must match the ten columns of both SELECTs and the insert list in Save,
            // because Query copies reader field j-2 into sheet column j.
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.Font.Size = 10;
            r.Font.Bold = true;
            r.ColumnWidth = 5;
            r.Value2 = "序号";
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            //报表表列文本
            r = sheet.get_Range("B4", "B4");
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.Font.Size = 10;
            r.Font.Bold = true;
            r.ColumnWidth = 15;
            r.Value2 = "许可证号码";
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            //报表表列文本
            r = sheet.get_Range("C4", "C4");
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.Font.Size = 10;
            r.Font.Bold = true;
            r.ColumnWidth = 15;
            r.Value2 = "船舶所有人地址";
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            //报表表列文本
            r = sheet.get_Range("D4", "D4");
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.Font.Size = 10;
            r.Font.Bold = true;
            r.ColumnWidth = 15;
            r.Value2 = "营运证号码";
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            //报表表列文本
            r = sheet.get_Range("E4", "E4");
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.Font.Size = 10;
            r.Font.Bold = true;
            r.ColumnWidth = 15;
            r.Value2 = "船 名";
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            //报表表列文本
            r = sheet.get_Range("F4", "F4");
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.Font.Size = 10;
            r.Font.Bold = true;
            r.Value2 = "船舶所有人";
            r.ColumnWidth = 15;
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            //报表表列文本
            r = sheet.get_Range("G4", "G4");
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.Font.Size = 10;
            r.Font.Bold = true;
            r.ColumnWidth = 15;
            r.Value2 = "船舶经营人";
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            //报表表列文本
            r = sheet.get_Range("H4", "H4");
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.Font.Size = 10;
            r.Font.Bold = true;
            r.ColumnWidth = 5;
            r.Value2 = "类型";
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            //报表表列文本
            r = sheet.get_Range("I4", "I4");
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.Font.Size = 10;
            r.Font.Bold = true;
            r.ColumnWidth = 8;
            r.Value2 = "载重吨";
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            //报表表列文本
            r = sheet.get_Range("J4", "J4");
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.Font.Size = 10;
            r.Font.Bold = true;
            r.ColumnWidth = 8;
            r.Value2 = "功率";
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            //报表表列文本
            r = sheet.get_Range("K4", "K4");
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.Font.Size = 10;
            r.ColumnWidth = 15;
            r.Font.Bold = true;
            r.Value2 = "原船舶所有人";
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            //确定报表数据开始行号
            RowCount = 4;
            //进度条
            skProgressBar.Value = 30;
        }

        /// <summary>
        /// Writes the sign-off line one row below the data: after a query that returned 3 rows,
        /// RowCount is 8, the last data row is 7, and the footer goes on row 9, leaving row 8
        /// blank.
        /// </summary>
        private void NewLicence_DefineReportFooter(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            Microsoft.Office.Interop.Owc11.Range r = null;
            //报表表尾文本
            r = sheet.get_Range("B" + Convert.ToString(RowCount + 1), "B" + Convert.ToString(RowCount + 1));
            r.HorizontalAlignment = XlHAlign.xlHAlignRight;
            r.Font.Size = 10;
            r.Value2 = "部门负责人：";
            r = sheet.get_Range("E" + Convert.ToString(RowCount + 1), "E" + Convert.ToString(RowCount + 1));
            r.HorizontalAlignment = XlHAlign.xlHAlignRight;
            r.Font.Size = 10;
            r.Value2 = "填表人：";
            // The report date is merged across I:K; ReportDate is set to today's date in Query,
            // and ToLongDateString formats it with the current culture.
            r = sheet.get_Range("I" + Convert.ToString(RowCount + 1), "K" + Convert.ToString(RowCount + 1));
            r.MergeCells = true;
            r.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            r.Font.Size = 10;
            r.Value2 = "填报日期：" + ReportDate.ToLongDateString();
            //进度条
            skProgressBar.Value = 100;
        }

        /// <summary>
        /// 查询报表数据
        /// </summary>
        /// <param name="sheet">工作表对象</param>
        private void NewLicence_Query(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            //添加报表更新日期
            ReportDate = DateTime.Now.Date;
            // ShowDialog is modal, so Year, Month and the start and end dates are read only after
            // the selector closes; its dialog result is not checked.
            monthSelector.StartPosition = FormStartPosition.CenterParent;
            monthSelector.ShowDialog();
            //报表头
            (sheet.get_Range("A2", "K2")).Value2 = monthSelector.Year.ToString() + "年" + monthSelector.Month.ToString() + "月";
            (sheet.get_Range("A3", "K3")).Value2 = "填报单位：" + GM_P_Configuration.gclsEnterprise.Unit;

            // Each query builds its own data access object from the global connection string and
            // disposes it at the end.
            DA_P_DataAccess da = new DA_P_DataAccess();
            da.Connection_DB = da.GetConnection(GM_P_Configuration.gstrConnectionString);
            //判断本月统计报表是否已经存在
            ExsitsReport(da, GM_P_Configuration.gclsEnterprise.Code, monthSelector.Year, monthSelector.Month);
            //取报表数据
            string sSql = GetDataReaderSql();

            // The connection is opened here for the reader; ExsitsReport above passes the
            // connection string to its own call instead.
            da.Connection_DB.Open();
            System.Data.IDataReader dr = da.ExecuteReader(sSql);
            //进度条
            skProgressBar.Value = 50;
          
            // RowCount restarts at 5 here; the 4 set while defining the header is replaced. The rows
            // of an earlier query (5 to RowCount - 1) are cleared first.
            Microsoft.Office.Interop.Owc11.Range r = null;
            (sheet.get_Range("A5", "K" + Math.Max(RowCount - 1, 5).ToString())).Value2 = "";
            //报表数据头开始行号
            this.RowCount = 5;

            // Each reader row becomes one sheet row, starting at row 5.
            while (dr.Read())
            {
                r = sheet.Cells[RowCount, 1] as Microsoft.Office.Interop.Owc11.Range;
                // The serial number is RowCount - 4, so row 5 gets 1, row 6 gets 2, and so on.
                r.Value2 = RowCount - 4;
                r.Borders.LineStyle = XlLineStyle.xlContinuous;
                r.Font.Size = 9;
                // Columns 2 to 11 take reader fields 0 to 9 in SELECT order, always as text. A
                // database null becomes an empty cell, which SqlNumber later turns into null when
                // saving.
                for (int j = 2; j <= 11; j++)
                {
                    r = sheet.Cells[RowCount, j] as Microsoft.Office.Interop.Owc11.Range;
                    r.Value2 = dr.GetValue(j - 2).ToString();
                    r.Borders.LineStyle = XlLineStyle.xlContinuous;
                    r.Font.Size = 9;
                }
                // After the loop, RowCount is one past the last data row; the footer and Save use
                // it as that bound.
                RowCount = RowCount + 1;
            }
            // The reader is closed before its connection, and the data access object is disposed
            // last.
            dr.Close();
            da.Connection_DB.Close();
            da.Dispose();
            //进度条
            skProgressBar.Value = 80;
        }

        /// <summary>
        /// 判断报表是否已经存在
        /// </summary>
        /// <param name="da"></param>
        /// <param name="code"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        private bool ExsitsReport(DA_P_DataAccess da, string code, int year, int month)
        {

            // Counts the rows already saved for this unit code, year and month.
            string sSql = "select count(*) from tbl_rp_newlicence where scode='" + code + "' and nyear=" + year.ToString() + " and nmonth=" + month.ToString();
            // Calculate becomes true only when the count comes back as the string "0", meaning
            // nothing is saved yet and the data is computed fresh. Any saved row makes it false,
            // so the saved rows are reloaded instead.
            Calculate = da.ExecuteScalarQuery(GM_P_Configuration.gstrConnectionString, sSql) == "0";
            return Calculate;
        }

        /// <summary>
        /// 报表数据SQL语句
        /// </summary>
        /// <returns></returns>
        private string GetDataReaderSql()
        {
            // The SQL stays empty only if neither branch runs, which cannot happen because the
            // flag is either true or false.
            string sSql = "";
            if (Calculate)
            {
                // Fresh data: ships with state 3 saved within the chosen month (up to the end of its
                // last day, as the save date holds a time of day), for the current
                // unit's manage level. soldowner is an empty placeholder so both queries return
                // the same ten columns. Ordering by save date makes the serial numbers follow save
                // order.
                sSql = "select t.slicence as sentlicence,t.saddress,s.slicence as sshiplicence,s.sshipname,s.sshipowner,(select top 1 senterprisename from tbl_transenterprise where nid=s.nOperatorNo) as soperator," +
                       "dbo.func_GetBasicInfo(52,s.nshipclass) as sshipclass,s.nparameter11,s.nparameter15,'' as soldowner from tbl_ship s left join tbl_transenterprise t on s.nownerno=t.nid  where s.nmanageLevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + " and t.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.nshipstate=3 and s.dsavedate>='" + monthSelector.StartDate.ToShortDateString() + "' and s.dsavedate<dateadd(day,1,'" + monthSelector.EndDate.ToShortDateString() + "') order by s.dsavedate";
            }
            else
            {
                // Reloads the saved rows with the same ten columns in the same order as the fresh
                // query. There is no ORDER BY here, so the serial numbers follow whatever order
                // the database returns.
                sSql = "select sentlicence,saddress,sshiplicence,sshipname,sshipowner,soperator,sshipclass,nparameter11,nparameter15,soldowner from tbl_rp_NewLicence where sCode='" + GM_P_Configuration.gclsEnterprise.Code + "' and nYear=" + monthSelector.Year.ToString() + " and nMonth=" + monthSelector.Month.ToString();
            }
            return sSql;
        }

        /// <summary>
        /// 转换为SQL字符串常量
        /// </summary>
        private static string SqlString(object value)
        {
            // Wraps the value in single quotes and doubles any quote inside it, so a'b becomes
            // 'a''b'. A null value converts to an empty string and gives ''.
            return "'" + Convert.ToString(value).Replace("'", "''") + "'";
        }

        /// <summary>
        /// 转换为SQL数值常量
        /// </summary>
        private static string SqlNumber(object value)
        {
            double number;
            // Parses with the invariant culture, so "1250.5" gives 1250.5. An empty cell, text
            // such as "abc", or "1,250" (thousands separators are not allowed by
            // NumberStyles.Float) fails to parse.
            if (double.TryParse(Convert.ToString(value), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                // Formatting with the invariant culture keeps a dot as the decimal separator in
                // the SQL, whatever the machine's culture.
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // Unparseable input is stored as SQL null rather than failing the insert.
            return "null";
        }

        /// <summary>
        /// 保存报表数据
        /// </summary>
        /// <param name="sheet">工作表</param>
        private void NewLicence_Save(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            // Saving replaces this unit's rows for the month: the delete runs first, then one
            // insert per sheet row, all in one transaction. If an insert fails, the method stops
            // there and Dispose rolls the delete back, so the month keeps its saved rows.
            DA_P_DataAccess da = new DA_P_DataAccess();
            // The finally block disposes the data access object whether the method returns early,
            // throws, or commits.
            try
            {
                // The transaction is opened from the connection string, and each later
                // ExecuteCommand call passes the same string.
                da.BeginTransaction(GM_P_Configuration.gstrConnectionString);
                //清除数据
                da.ExecuteCommand(GM_P_Configuration.gstrConnectionString, "delete tbl_rp_newlicence where scode='" + GM_P_Configuration.gclsEnterprise.Code + "' and nyear=" + monthSelector.Year.ToString() + " and nmonth=" + monthSelector.Month.ToString());
                //写入数据
                string sSql = "insert into tbl_rp_newlicence (scode,nyear,nmonth,sEntLicence,sAddress,sShipLicence,sShipName,sShipOwner,sOperator,sShipClass,nParameter11,nParameter15,sOldowner) values ('" + GM_P_Configuration.gclsEnterprise.Code + "'," +
                        monthSelector.Year.ToString() + "," + monthSelector.Month.ToString() + ",";
                // strTemp is rebuilt from the fixed prefix for every row, so values never carry
                // over from one row to the next.
                string strTemp = "";
                // Only rows 5 to RowCount - 1 are saved, so edits to those cells are stored but
                // rows typed below them are not. If RowCount is 5 or less, no insert runs and the
                // save only clears the month.
                for (int i = 5; i < RowCount; i++)
                {
                    // Column 1, the serial number, is not stored. Columns 2 to 8 and 11 are saved
                    // as strings, and columns 9 and 10 (tonnage and power) are saved as numbers.
                    strTemp = sSql +
                        SqlString((sheet.Cells[i, 2] as Microsoft.Office.Interop.Owc11.Range).Value2) + "," +
                        SqlString((sheet.Cells[i, 3] as Microsoft.Office.Interop.Owc11.Range).Value2) + "," +
                        SqlString((sheet.Cells[i, 4] as Microsoft.Office.Interop.Owc11.Range).Value2) + "," +
                        SqlString((sheet.Cells[i, 5] as Microsoft.Office.Interop.Owc11.Range).Value2) + "," +
                        SqlString((sheet.Cells[i, 6] as Microsoft.Office.Interop.Owc11.Range).Value2) + "," +
                        SqlString((sheet.Cells[i, 7] as Microsoft.Office.Interop.Owc11.Range).Value2) + "," +
                        SqlString((sheet.Cells[i, 8] as Microsoft.Office.Interop.Owc11.Range).Value2) + "," +
                        SqlNumber((sheet.Cells[i, 9] as Microsoft.Office.Interop.Owc11.Range).Value2) + "," +
                        SqlNumber((sheet.Cells[i, 10] as Microsoft.Office.Interop.Owc11.Range).Value2) + "," +
                        SqlString((sheet.Cells[i, 11] as Microsoft.Office.Interop.Owc11.Range).Value2) + ")";
                    // ExecuteCommand reports failure through its return value. Returning here
                    // shows the error and skips Commit, so the success message is never shown.
                    if (!da.ExecuteCommand(GM_P_Configuration.gstrConnectionString, strTemp))
                    {
                        MessageBox.Show("保存数据失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                // Commit runs only after the delete and every insert have succeeded.
                da.Commit();
            }
            finally
            {
                da.Dispose();
            }
            // This line is reached only when the loop finished and Commit ran without an
            // exception.
            MessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
