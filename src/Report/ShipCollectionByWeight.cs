/*
 * Builds and fills a monthly spreadsheet report that counts ships and sums four capacity values
 * per tonnage band, split into an inland block and a coastal block. The constructor attaches four
 * handlers to events of the FrmReport base. DefineReport draws the fixed grid, Query fills it for
 * the current month, and Save writes it back to tbl_rp_shipcollectionbyweight. Query first counts
 * the saved rows for the enterprise and month and stores the result in Calculate. GetDataReaderSql
 * then builds the query from that flag: it computes live figures from tbl_ship, or reads back the
 * rows saved earlier.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using P_BusinessFacade;
using P_Common;
using P_DataAccess;
using T_BusinessFacade;
using T_Common;
using AxMicrosoft.Office.Interop.Owc11;
using Microsoft.Office.Interop.Owc11;

namespace Report
{
    /// <summary>
    /// 船舶吨级分类统计表
    /// </summary>
    public class ShipCollectionByWeight : FrmReport
    {
        public ShipCollectionByWeight()
        {
            // The handlers share RowCount, ReportDate and Calculate through the base class, so
            // Save relies on Query having set ReportDate for the same session.
            DefineReport += new OnDefineReportEventHandler(ShipCollectionByWeight_DefineReport);
            DefineReportFooter += new OnDefineReportFooterEventHandler(ShipCollectionByWeight_DefineReportFooter);
            Query += new OnQueryEventHandler(ShipCollectionByWeight_Query);
            Save += new OnSaveEventHandler(ShipCollectionByWeight_Save);
        }

        #region 报表定义

        /// <summary>
        /// Cell positions set here are fixed addresses for every other handler. Rows 5–8 are inland
        /// bands with their subtotal in row 9, and rows 10–21 are coastal bands with their subtotal
        /// in row 22.
        /// </summary>
        private void ShipCollectionByWeight_DefineReport(AxSpreadsheet sheet)
        {
            sheet.Rows["1:1", System.Type.Missing].RowHeight = 50;

            Range r = null;
            r = sheet.get_Range("A1", "G1");
            r.MergeCells = true;
            r.Font.Size = 12;
            r.Font.Bold = true;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            r.Value2 = "船舶吨级分类汇总表";

            r = sheet.get_Range("A2", "G2");
            r.MergeCells = true;
            r.Font.Size = 10;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            // Query overwrites this row with the current year and month, and row 3 with the
            // enterprise unit.
            r.Value2 = "2008   年   12   月";

            r = sheet.get_Range("A3", "G3");
            r.MergeCells = true;
            r.Font.Size =10;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;          
            r.HorizontalAlignment = XlHAlign.xlHAlignLeft;          
            r.Value2 = "填报单位:";

            // Borders cover the header row plus the 18 data rows, A4 to G22.
            r=sheet.get_Range("A4","G22");
            r.Font.Size = 10;
            r.VerticalAlignment = XlVAlign.xlVAlignCenter;
            r.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            r.Borders.LineStyle = XlLineStyle.xlContinuous;

            ((Range)((Range)sheet.Rows)["4:4", System.Type.Missing]).RowHeight = 30;
            r = sheet.get_Range("A4", "A4");
            r.Value2 = "航行区域";
            r.ColumnWidth = 15;
            r = sheet.get_Range("B4", "B4");
            r.Value2 = "吨级";
            r.ColumnWidth = 15;
            r = sheet.get_Range("C4", "C4");
            r.Value2 = "艘数(艘)";
            r.ColumnWidth = 15;
            r = sheet.get_Range("D4", "D4");
            r.Value2 = "净载重量(吨位)";
            r.ColumnWidth = 15;
            r = sheet.get_Range("E4", "E4");
            r.Value2 = "载客量(客位)";
            r.ColumnWidth = 15;
            r = sheet.get_Range("F4", "F4");
            r.Value2 = "标准箱位(TEU)";
            r.ColumnWidth = 15;
            r = sheet.get_Range("G4", "G4");
            r.Value2 = "功率(千瓦)";
            r.ColumnWidth = 15;

            //内河
            r = sheet.get_Range("A5", "A9");
            // Column A merges each area label down its block, so only column B tells the bands
            // apart.
            r.MergeCells = true;
            r.Value2 = "内河";           
            // Each band label in column B must match, character for character, the stype text
            // produced by the CASE expressions in GetDataReaderSql. Query finds the data row by
            // this cell text, and Save stores it as stype.
            r = sheet.get_Range("B5", "B5");
            r.Value2 = "100吨以下";
            r = sheet.get_Range("B6", "B6");
            r.Value2 = "100吨-200吨";
            r = sheet.get_Range("B7", "B7");
            r.Value2 = "200吨-300吨";
            r = sheet.get_Range("B8", "B8");
            r.Value2 = "300吨以上";
            r = sheet.get_Range("B9", "B9");
            r.Value2 = "合计";
            //沿海
            r = sheet.get_Range("A10", "A22");
            r.MergeCells = true;
            r.Value2 = "沿海";
            r = sheet.get_Range("B10", "B10");
            r.Value2 = "100吨以下";
            r = sheet.get_Range("B11", "B11");
            r.Value2 = "100吨-500吨";
            r = sheet.get_Range("B12", "B12");
            r.Value2 = "500吨-1000吨";
            r = sheet.get_Range("B13", "B13");
            r.Value2 = "1000吨-2000吨";
            r = sheet.get_Range("B14", "B14");
            r.Value2 = "2000吨-3000吨";
            r = sheet.get_Range("B15", "B15");
            r.Value2 = "3000吨-5000吨";
            r = sheet.get_Range("B16", "B16");
            r.Value2 = "5000吨-6000吨";
            r = sheet.get_Range("B17", "B17");
            r.Value2 = "6000吨-10000吨";
            r = sheet.get_Range("B18", "B18");
            r.Value2 = "10000吨-20000吨";
            r = sheet.get_Range("B19", "B19");
            r.Value2 = "20000吨-50000吨";
            r = sheet.get_Range("B20", "B20");
            r.Value2 = "50000吨-80000吨";
            r = sheet.get_Range("B21", "B21");
            r.Value2 = "80000吨以上";
            r = sheet.get_Range("B22", "B22");
            r.Value2 = "合计";

            // Marks row 22, the last template row, as the end of the report body.
            this.RowCount = 22;
        }

        #endregion

        #region 报表结尾

        private void ShipCollectionByWeight_DefineReportFooter(AxSpreadsheet sheet)
        {
            //重新设置报表起始行号
            this.RowCount = 22;

            Microsoft.Office.Interop.Owc11.Range r = null;
            // The signature line goes in row RowCount + 1, which is row 23, right under the
            // coastal subtotal.
            r = sheet.get_Range("A" + Convert.ToString(this.RowCount + 1), "A" + Convert.ToString(this.RowCount + 1));
            r.HorizontalAlignment = XlHAlign.xlHAlignRight;
            r.Font.Size = 10;
            r.Value2 = "单位负责人：";

            r = sheet.get_Range("C" + Convert.ToString(this.RowCount + 1), "C" + Convert.ToString(this.RowCount + 1));
            r.HorizontalAlignment = XlHAlign.xlHAlignRight;
            r.Font.Size = 10;
            r.Value2 = "填报人：";

            r = sheet.get_Range("F" + Convert.ToString(this.RowCount + 1), "F" + Convert.ToString(this.RowCount + 1));
            r.MergeCells = true;
            r.HorizontalAlignment = XlHAlign.xlHAlignRight;
            r.Font.Size = 10;
            // ReportDate is today's date as set by Query, printed in the long date format of the
            // current culture.
            r.Value2 = string.Concat("填报日期：", this.ReportDate.ToLongDateString());
        }

        #endregion

        #region 数据查询

        private void ShipCollectionByWeight_Query(AxSpreadsheet sheet)
        {           
            // Row 4 is the header, and ContentRowCount 18 covers rows 5 through 22.
            this.RowCount = 4;
            this.ContentRowCount = 18;
            
            this.ReportDate = DateTime.Now.Date;

            // The month written here is the one that both the existence check and both area
            // queries use.
            sheet.get_Range("A2", "G2").Value2 = string.Concat(this.ReportDate.Year.ToString(), "年", this.ReportDate.Month.ToString(), "月");
            sheet.get_Range("A3", "G3").Value2 = "填报单位：" + GM_P_Configuration.gclsEnterprise.Unit;

            DA_P_DataAccess da = new DA_P_DataAccess();
            // ExsitsReport must run before the two ExecuteQuery calls, because GetDataReaderSql
            // reads the Calculate flag it sets.
            da.Connection_DB = da.GetConnection(GM_P_Configuration.gstrConnectionString);
            //检查本月数据是否存在
            this.ExsitsReport(da, GM_P_Configuration.gclsEnterprise.Code, this.ReportDate.Year, this.ReportDate.Month);

            //按区域分组查询指定月份的船舶记录
            DataSet dsN = da.ExecuteQuery(GM_P_Configuration.gstrConnectionString, this.GetDataReaderSql("内河"));
            // Both result sets have the same column order: area, band, then five numeric columns.
            // The fill loops therefore work the same on live data and on saved data.
            DataSet dsY = da.ExecuteQuery(GM_P_Configuration.gstrConnectionString, this.GetDataReaderSql("沿海"));

            //'设置进度条
            skProgressBar.Value = 50;
            
            //按区域分组汇总处理
            this.RowCount = this.RowCount + 1;
            // The subtotal cells in rows 9 and 22 start at zero, and each band row is then added
            // to them. Without this, a second Query on the same sheet would add onto the earlier
            // totals.
            DataRow[] drs = null;
            ((Range)sheet.Cells[9, 3]).Value2 = 0;
            ((Range)sheet.Cells[9, 4]).Value2 = 0;
            ((Range)sheet.Cells[9, 5]).Value2 = 0;
            ((Range)sheet.Cells[9, 6]).Value2 = 0;
            ((Range)sheet.Cells[9, 7]).Value2 = 0;

            ((Range)sheet.Cells[22, 3]).Value2 = 0;
            ((Range)sheet.Cells[22, 4]).Value2 = 0;
            ((Range)sheet.Cells[22, 5]).Value2 = 0;
            ((Range)sheet.Cells[22, 6]).Value2 = 0;
            ((Range)sheet.Cells[22, 7]).Value2 = 0;

            // Rows 5–8 are the four inland bands. The stype read from each row's column B picks
            // the matching grouped row, if one exists.
            for (int i = 5; i <= 8; i++)
            {
                this.RowCount = this.RowCount + 1;
                // At most one row should match, since the live query groups by stype and the saved
                // table holds one row per band. Only drs[0] is used.
                drs = dsN.Tables[0].Select("sarea='内河' and stype='" + ((Range)sheet.Cells[i, 2]).Value2.ToString() + "'");                
                if (drs.Length > 0)
                {
                    // Sheet columns 3 to 7 map to result columns 2 to 6, skipping area and band. A
                    // null sum leaves its cell empty and adds nothing to the subtotal.
                    for (int j = 3; j <= 7; j++)
                    {
                        ((Range)sheet.Cells[i, j]).Value2 = drs[0][j - 1];
                        ((Range)sheet.Cells[9, j]).Value2 = Convert.ToDouble(((Range)sheet.Cells[9, j]).Value2) + (drs[0].IsNull(j - 1) ? 0 : Convert.ToDouble(drs[0][j - 1]));
                    }
                }
                else
                {                    
                    // A band with no ships shows zeros in all five columns, so it is not left
                    // blank.
                    for (int j = 3; j <= 7; j++)
                    {
                        ((Range)sheet.Cells[i, j]).Value2 = 0;
                        ((Range)sheet.Cells[9, j]).Value2 = Convert.ToDouble(((Range)sheet.Cells[9, j]).Value2) + 0;
                    }
                }
            }
            skProgressBar.Value = 65;

            // Rows 10–21 are the twelve coastal bands, totalled into row 22 the same way. For
            // example, 3 ships in the first band and 2 in the second give 5 in C22.
            for (int i = 10; i <= 21; i++)
            {
                this.RowCount = this.RowCount + 1;
                drs = dsY.Tables[0].Select("sarea='沿海' and stype='" + ((Range)sheet.Cells[i, 2]).Value2.ToString() + "'");                
                if (drs.Length > 0)
                {
                    for (int j = 3; j <= 7; j++)
                    {
                        ((Range)sheet.Cells[i, j]).Value2 = drs[0][j - 1];
                        ((Range)sheet.Cells[22, j]).Value2 = Convert.ToDouble(((Range)sheet.Cells[22, j]).Value2) + (drs[0].IsNull(j - 1) ? 0 : Convert.ToDouble(drs[0][j - 1]));
                    }
                }
                else
                {                    
                    for (int j = 3; j <= 7; j++)
                    {
                        ((Range)sheet.Cells[i, j]).Value2 = 0;
                        ((Range)sheet.Cells[22, j]).Value2 = Convert.ToDouble(((Range)sheet.Cells[22, j]).Value2) + 0;
                    }
                }
            }

            da.Dispose();
            skProgressBar.Value = 80;
        }

        /// <summary>
        /// 检查本月本港本表是否已经存在数据
        /// </summary>
        /// <param name="da">数据访问对象</param>
        /// <param name="code">港口代码</param>
        /// <param name="year">年度</param>
        /// <param name="month">月份</param>
        private bool ExsitsReport(DA_P_DataAccess da, string code, int year, int month)
        {
            // SqlText doubles any single quote in the code, and the year and month are integers,
            // so the statement needs no parameters.
            string strSql = "select count(*) from tbl_rp_shipcollectionbyweight where scode='" + SqlText(code) + "' and nyear=" + year + " and nmonth=" + month;
            // ExecuteScalarQuery's result is compared as text. Calculate becomes true only when
            // the count is exactly "0", which means nothing has been saved yet for this enterprise
            // and month, so figures must be computed from tbl_ship.
            this.Calculate = da.ExecuteScalarQuery(GM_P_Configuration.gstrConnectionString, strSql) == "0";
            return this.Calculate;            
        }

        /// <summary>
        /// A type other than the two area names returns an empty string.
        /// </summary>
        private string GetDataReaderSql(string type)
        {
            string strSql = "";
            // In live mode, each ship row is first labelled with a band by nparameter9 in the
            // derived table t. Then the query counts nid and sums nparameter11, 12, 14 and 15 per
            // band.
            if (this.Calculate)
            {
                if (type == "内河")
                {
                    // Bands are half-open: nparameter9 = 200 falls in '200吨-300吨', not
                    // '100吨-200吨'. A NULL nparameter9 matches no WHEN, becomes '无', and is dropped
                    // by the HAVING clause. The filters keep ships with nshipstate 3 whose
                    // dsavedate falls before the day after the month's last day, so the whole last
                    // day counts. They also require an operate area ending in the area name and an
                    // scode from func_AreaCodeList, and limit nmanagelevel to the enterprise ID.
                    strSql = "select '内河' as sArea,t.stype,count(t.nid) as shipcount,sum(t.nparameter11) as weight,sum(t.nparameter12) as mancount,sum(t.nparameter14) as teu,sum(t.nparameter15) as power from (select s.nid,s.nparameter11,s.nparameter12,s.nparameter14,s.nparameter15,case when s.nparameter9<100 then '100吨以下' when s.nparameter9>=100 and s.nparameter9<200 then '100吨-200吨' when s.nparameter9>=200 and s.nparameter9<300 then '200吨-300吨' when s.nparameter9>=300 then '300吨以上' else '无' end as stype from tbl_ship s where s.nshipstate=3 and s.dsavedate<dateadd(day,1,'"
                            + DateHelper.GetMonthLastDay(this.ReportDate)
                            + "') and s.soperatearea like '%内河' and s.scode in (select * from dbo.func_AreaCodeList(" + GM_P_Configuration.gclsEnterprise.ID + ",'" + SqlText(GM_P_Configuration.gclsEnterprise.Code) + "')) and s.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID + ") t group by t.stype having t.stype<>'无'  order by t.stype";
                }
                else if (type == "沿海")
                {
                    // The coastal query uses the same structure with twelve bands. For example,
                    // nparameter9 = 1000 gives '1000吨-2000吨' and 80000 gives '80000吨以上'.
                    strSql = "select '沿海' as sarea,t.stype,count(t.nid) as shipcount,sum(t.nparameter11) as weight,sum(t.nparameter12) as mancount,sum(t.nparameter14) as teu,sum(t.nparameter15) as power from (select s.nid,s.nparameter11,s.nparameter12,s.nparameter14,s.nparameter15,case when s.nparameter9<100 then '100吨以下' when s.nparameter9>=100 and s.nparameter9<500 then '100吨-500吨' when s.nparameter9>=500 and s.nparameter9<1000 then '500吨-1000吨' when s.nparameter9>=1000 and s.nparameter9<2000 then '1000吨-2000吨' when s.nparameter9>=2000 and s.nparameter9<3000 then '2000吨-3000吨' when s.nparameter9>=3000 and s.nparameter9<5000 then '3000吨-5000吨' when s.nparameter9>=5000 and s.nparameter9<6000 then '5000吨-6000吨' when s.nparameter9>=6000 and s.nparameter9<10000 then '6000吨-10000吨' when s.nparameter9>=10000 and s.nparameter9<20000 then '10000吨-20000吨' when s.nparameter9>=20000 and s.nparameter9<50000 then '20000吨-50000吨' when s.nparameter9>=50000 and s.nparameter9<80000 then '50000吨-80000吨' when s.nparameter9>=80000 then '80000吨以上' else '无' end as stype from tbl_ship s where s.nshipstate=3 and s.dsavedate<dateadd(day,1,'"
                            + DateHelper.GetMonthLastDay(this.ReportDate)
                            + "') and s.soperatearea like '%沿海' and s.scode in (select * from dbo.func_AreaCodeList(" + GM_P_Configuration.gclsEnterprise.ID + ",'" + SqlText(GM_P_Configuration.gclsEnterprise.Code) + "')) and s.nmanagelevel=" + GM_P_Configuration.gclsEnterprise.ID + ") t group by t.stype having t.stype<>'无'  order by t.stype";
                }
            }
            else
            {
                if (type == "内河")
                {
                    // In saved mode, the stored rows for this enterprise, year, month and area are
                    // read back. Their columns are in the same order as the live query's aliases.
                    strSql = "select sarea,stype,nshipcount,nweight,nmancount,nteu,npower from tbl_rp_shipcollectionbyweight where scode='" + SqlText(GM_P_Configuration.gclsEnterprise.Code) + "' and nyear=" + this.ReportDate.Year + " and nmonth=" + this.ReportDate.Month + " and sarea='内河'";
                }
                else if (type == "沿海")
                {
                    strSql = "select sarea,stype,nshipcount,nweight,nmancount,nteu,npower from tbl_rp_shipcollectionbyweight where scode='" + SqlText(GM_P_Configuration.gclsEnterprise.Code) + "' and nyear=" + this.ReportDate.Year + " and nmonth=" + this.ReportDate.Month + " and sarea='沿海'";
                }
            }
            return strSql;
        }

        #endregion

        #region 数据保存

        /// <summary>
        /// The subtotal rows are not stored. Query rebuilds rows 9 and 22 by adding the band rows
        /// it reads back.
        /// </summary>
        private void ShipCollectionByWeight_Save(AxSpreadsheet sheet)
        {
            DA_P_DataAccess da = new DA_P_DataAccess();
            // Deleting the month's rows first makes a repeated save replace the copy rather than
            // add to it. The year and month come from ReportDate, which Query sets. The delete and
            // the inserts run in one transaction, which Dispose rolls back unless all are done.
            try
            {
                da.BeginTransaction(GM_P_Configuration.gstrConnectionString);
                da.ExecuteCommand(GM_P_Configuration.gstrConnectionString, "delete tbl_rp_shipcollectionbyweight where scode='" + SqlText(GM_P_Configuration.gclsEnterprise.Code) + "' and nyear=" + this.ReportDate.Year + " and nmonth=" + this.ReportDate.Month);

                // The template holds fixed values for code, year and month. The placeholders
                // parameter1 to parameter7 are replaced for each row with area, band and the five
                // numbers.
                string sql = "insert into tbl_rp_shipcollectionbyweight (scode,nyear,nmonth,sarea,stype,nshipcount,nweight,nmancount,nteu,npower) values ('"
                             + SqlText(GM_P_Configuration.gclsEnterprise.Code) + "'," + this.ReportDate.Year + "," + this.ReportDate.Month + ",parameter1,parameter2,parameter3,parameter4,parameter5,parameter6,parameter7)";
                string strSql = "";

                // The loop stops before 22, so it saves rows 5–21 and skips row 9. That makes 16
                // inserts: 4 inland and 12 coastal.
                for (int i = 5; i < 22; i++)
                {
                    // The area comes from the row range, not from column A, because the merged
                    // label cell only holds a value in its first row.
                    if (i != 9)
                    {
                        if (i >= 5 && i <= 8)
                            strSql = sql.Replace("parameter1", "'内河'");
                        else
                            strSql = sql.Replace("parameter1", "'沿海'");
                        strSql = strSql.Replace("parameter2", "'" + SqlText(((Range)sheet.Cells[i, 2]).Value2.ToString()) + "'");
                        // Cells that are empty or not numeric become SQL NULL.
                        strSql = strSql.Replace("parameter3", SqlNumber(((Range)sheet.Cells[i, 3]).Value2));
                        strSql = strSql.Replace("parameter4", SqlNumber(((Range)sheet.Cells[i, 4]).Value2));
                        strSql = strSql.Replace("parameter5", SqlNumber(((Range)sheet.Cells[i, 5]).Value2));
                        strSql = strSql.Replace("parameter6", SqlNumber(((Range)sheet.Cells[i, 6]).Value2));
                        strSql = strSql.Replace("parameter7", SqlNumber(((Range)sheet.Cells[i, 7]).Value2));

                        if (!da.ExecuteCommand(GM_P_Configuration.gstrConnectionString, strSql))
                        {
                            // The method returns without Commit, so the finally block disposes the
                            // open transaction and the success message is not shown.
                            MessageBox.Show("保存数据失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }
                da.Commit();
            }
            finally
            {
                da.Dispose();
            }
            // This is shown only after Commit, when every insert has succeeded.
            MessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);        
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubling quotes keeps a value inside its SQL string literal: a'b becomes a''b. A
            // null value stays null, and concatenation then adds nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将单元格的值转换为SQL数值文本
        /// </summary>
        private static string SqlNumber(object value)
        {
            double number;
            // Formatting and parsing both use the invariant culture, so a cell holding 12.5
            // becomes "12.5" even under a locale that uses a decimal comma. A null value, or text
            // that does not parse as a number, yields the literal NULL.
            if (value != null && double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number.ToString(CultureInfo.InvariantCulture);
            return "NULL";
        }
        #endregion
    }
}
