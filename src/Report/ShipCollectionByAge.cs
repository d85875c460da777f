/*
 * Builds a monthly ship-age summary in an Office spreadsheet control. The layout handler draws a
 * title, a header row and three 7-row blocks (grand total, inland, coastal), each with six age
 * bands and a subtotal row, and the footer handler writes signature labels below row 25. The query
 * handler first sets the Calculate field according to whether this unit's month is already saved.
 * It then fills the inland and coastal band rows either from a live grouping of the ship table or
 * from the saved rows, and adds up subtotals and grand totals in the sheet cells. The save handler
 * replaces the month's saved rows with the twelve band rows of both areas inside one transaction.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AxMicrosoft.Office.Interop.Owc11 ;

namespace Report
{
    /// <summary>
    /// The three blocks share one band order in rows 5–11, 12–18 and 19–25, so inland row r matches
    /// grand-total row r - 7 and coastal row r + 7; Query and Save both depend on these fixed row
    /// numbers.
    /// </summary>
    public class ShipCollectionByAge : FrmReport
    {
        #region 报表定义
        public ShipCollectionByAge()
        {
            // All behaviour here is reached only through these four subscriptions to the base
            // form's events; the handlers themselves are private.
            this.DefineReport += new FrmReport.OnDefineReportEventHandler(ShipCollectionByAge_DefineReport);
            this.DefineReportFooter += new OnDefineReportFooterEventHandler(ShipCollectionByAge_DefineReportFooter);
            this.Query += new OnQueryEventHandler(ShipCollectionByAge_Query);
            this.Save += new OnSaveEventHandler(ShipCollectionByAge_Save);
        }

        /// <summary>
        /// 报表定义
        /// </summary>
        private void ShipCollectionByAge_DefineReport(AxSpreadsheet sheet)
        {
            Microsoft.Office.Interop.Owc11.Range r;

            #region 初始化分析表

            sheet.Rows["1:1", System.Type.Missing].RowHeight = 50;

            r = sheet.get_Range("A1", "H1");
            r.MergeCells = true;
            r.Font.Size = 12;
            r.Font.Bold = true;
            r.VerticalAlignment = Microsoft.Office.Interop.Owc11.XlVAlign.xlVAlignCenter;
            r.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;
            r.Value2 = "船龄分类汇总表";

            r = sheet.get_Range("A2", "H2");
            r.MergeCells = true;
            r.Font.Size = 10;
            r.VerticalAlignment = Microsoft.Office.Interop.Owc11.XlVAlign.xlVAlignCenter;
            r.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;
            // Placeholder text only; Query overwrites A2 with the current year and month.
            r.Value2 = "2008   年   12   月";

            r = sheet.get_Range("A3", "H3");
            r.MergeCells = true;
            r.Font.Size = 10;
            r.VerticalAlignment = Microsoft.Office.Interop.Owc11.XlVAlign.xlVAlignCenter;
            r.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignLeft;
            // Query overwrites A3 with this label followed by the enterprise unit name.
            r.Value2 = "填报单位:";

            r = sheet.get_Range("A3", "H3");
            r.MergeCells = true;
            r.Font.Size = 10;
            r.VerticalAlignment = Microsoft.Office.Interop.Owc11.XlVAlign.xlVAlignCenter;
            r.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignLeft;
            r.Value2 = "填报单位:";

            // Borders and the 10-point font cover the whole table, from header row 4 through the
            // last coastal row 25, eight columns wide.
            r = sheet.get_Range("A4", "H25");
            r.Font.Size = 10;
            r.VerticalAlignment = Microsoft.Office.Interop.Owc11.XlVAlign.xlVAlignCenter;
            r.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignLeft;
            r.Borders.LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlContinuous;
            sheet.Rows["4:4", System.Type.Missing].RowHeight = 30;

            // Columns C to H follow the result order of both queries after area and type: average
            // age, ship count, deadweight, passenger places, TEU and power.
            r = sheet.get_Range("A4", "A4");
            r.Value2 = "航行区域";
            r.ColumnWidth = 15;

            r = sheet.get_Range("B4", "B4");
            r.Value2 = "船龄";
            r.ColumnWidth = 15;

            r = sheet.get_Range("C4", "C4");
            r.Value2 = "平均船龄(年)";
            r.ColumnWidth = 15;

            r = sheet.get_Range("D4", "D4");
            r.Value2 = "艘数(艘)";
            r.ColumnWidth = 15;

            r = sheet.get_Range("E4", "E4");
            r.Value2 = "净载重量(吨位)";
            r.ColumnWidth = 15;

            r = sheet.get_Range("F4", "F4");
            r.Value2 = "载客量(客位)";
            r.ColumnWidth = 15;

            r = sheet.get_Range("G4", "G4");
            r.Value2 = "标准箱位(TEU)";
            r.ColumnWidth = 15;

            r = sheet.get_Range("H4", "H4");
            r.Value2 = "功率(千瓦)";
            r.ColumnWidth = 15;

            // Rows 5–11 are the grand-total block; Query fills them by adding both area blocks,
            // and Save never stores them.
            r = sheet.get_Range("A5", "A11");
            r.MergeCells = true;
            r.Value2 = "总计";
            r.VerticalAlignment = Microsoft.Office.Interop.Owc11.XlVAlign.xlVAlignTop;
            r.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

            // These six band labels must equal the stype strings produced by the SQL case
            // expression, because Query finds each band's result row by comparing the column B
            // text with stype; changing a label here means changing the SQL too.
            r = sheet.get_Range("B5", "B5");
            r.Value2 = "5年以下";

            r = sheet.get_Range("B6", "B6");
            r.Value2 = "5年-10年";

            r = sheet.get_Range("B7", "B7");
            r.Value2 = "10-15年";

            r = sheet.get_Range("B8", "B8");
            r.Value2 = "15-20年";

            r = sheet.get_Range("B9", "B9");
            r.Value2 = "20-25年";

            r = sheet.get_Range("B10", "B10");
            r.Value2 = "25年以上";

            // Each block ends with this subtotal label; Save skips the inland one at row 18, and
            // its loop stops before the coastal one at row 25.
            r = sheet.get_Range("B11", "B11");
            r.Value2 = "合计";

            r = sheet.get_Range("A12", "A18");
            r.MergeCells = true;
            r.Value2 = "内河";
            r.VerticalAlignment = Microsoft.Office.Interop.Owc11.XlVAlign.xlVAlignTop;
            r.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

            // Copies B5:B11 into B12:B18 with offset 7, e.g. the label of row 5 lands in B12, so
            // the grand-total labels must be written before this loop.
            for (int row = 5; row <= 11; row++)
            {
                r = sheet.get_Range("B" + Convert.ToString(row + 7), "B" + Convert.ToString(row + 7));
                r.Value2 = sheet.get_Range("B" + row.ToString(), "B" + row.ToString()).Value2;
            }

            r = sheet.get_Range("A19", "A25");
            r.MergeCells = true;
            r.Value2 = "沿海";
            r.VerticalAlignment = Microsoft.Office.Interop.Owc11.XlVAlign.xlVAlignTop;
            r.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

            for (int row = 5; row <= 11; row++)
            {
                // Offset 14 fills B19:B25 from the same seven labels.
                r = sheet.get_Range("B" + Convert.ToString(row + 14), "B" + Convert.ToString(row + 14));
                r.Value2 = sheet.get_Range("B" + row.ToString(), "B" + row.ToString()).Value2;
            }

            // The footer handler sets the same value itself before writing at row 26.
            RowCount = 25;
            #endregion          
        }
        #endregion

        #region 报表脚注

        private void ShipCollectionByAge_DefineReportFooter(AxSpreadsheet sheet)
        {
            // Set again here because Query changes RowCount, so the footer always lands on row 26
            // whatever ran before.
            RowCount = 25;

            Microsoft.Office.Interop.Owc11.Range r = null;

            r = sheet.get_Range("A" + Convert.ToString(RowCount + 1), "A" + Convert.ToString(RowCount + 1));
            r.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignRight;
            r.Font.Size = 10;
            r.Value2 = "单位负责人：";

            r = sheet.get_Range("C" + Convert.ToString(RowCount + 1), "C" + Convert.ToString(RowCount + 1));
            r.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignRight;
            r.Font.Size = 10;
            r.Value2 = "填报人：";

            r = sheet.get_Range("F" + Convert.ToString(RowCount + 1), "F" + Convert.ToString(RowCount + 1));
            r.MergeCells = true;
            r.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignRight;
            r.Font.Size = 10;
            // The date is taken when the footer is drawn, in the current culture's long date
            // format, not from ReportDate.
            r.Value2 = "填报日期：" + System.DateTime.Now.ToLongDateString();
        }

        #endregion

        #region 查询报表

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void ShipCollectionByAge_Query(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            // RowCount starts at header row 4 and is raised once before the inland block and once
            // per band row below, ending at 17; ContentRowCount 21 is the count of rows 5 to 25.
            RowCount = 4;
            ContentRowCount = 21;
            // Today's date without time; its year and month select saved rows here and key the
            // rows written by Save.
            ReportDate = System.DateTime.Now.Date;
            sheet.get_Range("A2", "H2").Value2 = ReportDate.Year.ToString() + "年" + ReportDate.Month.ToString() + "月";
            sheet.get_Range("A3", "H3").Value2 = "填报单位：" + P_Common.GM_P_Configuration.gclsEnterprise.Unit;

            P_DataAccess.DA_P_DataAccess da = new P_DataAccess.DA_P_DataAccess();
            da.Connection_DB = da.GetConnection(P_Common.GM_P_Configuration.gstrConnectionString);

            // Must run before GetDataReaderSql, since it sets Calculate, which decides whether the
            // figures are computed from the ship table or read from saved rows; its return value
            // is not used here.
            ExsitsReport(da, P_Common.GM_P_Configuration.gclsEnterprise.Code, ReportDate.Year, ReportDate.Month);

            // Both queries are built under the same Calculate value, so the two areas always come
            // from the same source.
            DataSet inlandData = da.ExecuteQuery(P_Common.GM_P_Configuration.gstrConnectionString, GetDataReaderSql("内河"));
            DataSet coastalData = da.ExecuteQuery(P_Common.GM_P_Configuration.gstrConnectionString, GetDataReaderSql("沿海"));
            skProgressBar.Value = 50;

            #region 设定内河

            RowCount += 1;
            DataRow[] dRow = null;

            //先设置总计为零
            for (int col = 3; col <= 8; col++)
            {
                // Needed because the loops below read each total cell and add to it, so values
                // left by an earlier query on the same sheet would otherwise be counted again.
                for (int row = 5; row <= 10; row++)
                    sheet.Cells[row, col].Value2 = 0;
                sheet.Cells[11, col].Value2 = 0;
                sheet.Cells[18, col].Value2 = 0;
                sheet.Cells[25, col].Value2 = 0;
            }

            for (int row = 12; row <= 17; row++)
            {
                RowCount += 1;
                // Picks this band's result by area and by the band text in column B; only the
                // first match is read, and an empty match takes the zero branch.
                dRow = inlandData.Tables[0].Select("sarea='内河' and stype='" + sheet.Cells[row, 2].Value2.ToString() + "'");
                //有数据
                if (dRow.Length > 0)
                {
                    // Sheet column col reads result column col - 1, because both queries put area
                    // and type before the six figures. C (3) takes index 2, the average age, and H
                    // (8) takes index 7, the power; a null sum shows 0, which Save can store. Each
                    // value is also added (see Weighted) to the inland subtotal row 18, to the
                    // grand-total band row (row - 7, so 12 maps to 5) and to the overall total row
                    // 11.
                    for (int col = 3; col <= 8; col++)
                    {
                        sheet.Cells[row, col].Value2 = dRow[0].IsNull(col - 1) ? 0 : dRow[0][col - 1];
                        sheet.Cells[18, col].Value2 = Convert.ToDouble(sheet.Cells[18, col].Value2) + Weighted(dRow[0], col - 1);
                        sheet.Cells[row - 7, col].Value2 = Convert.ToDouble(sheet.Cells[row - 7, col].Value2) + Weighted(dRow[0], col - 1);
                        sheet.Cells[11, col].Value2 = Convert.ToDouble(sheet.Cells[11, col].Value2) + Weighted(dRow[0], col - 1);
                    }
                }
                else
                {
                    for (int col = 3; col <= 8; col++)
                    {
                        // A band with no result shows zeros; the + 0 lines leave each total
                        // unchanged but rewrite it as a double.
                        sheet.Cells[row, col].Value2 = 0;
                        sheet.Cells[18, col].Value2 = Convert.ToDouble(sheet.Cells[18, col].Value2) + 0;
                        sheet.Cells[row - 7, col].Value2 = Convert.ToDouble(sheet.Cells[row - 7, col].Value2) + 0;
                        sheet.Cells[11, col].Value2 = Convert.ToDouble(sheet.Cells[11, col].Value2) + 0;
                    }
                }

            }
            #endregion

            skProgressBar.Value = 65;

            #region 设定沿海

            // Mirrors the inland block with subtotal row 25 and offset 14, so rows 19 to 24 add
            // into grand-total rows 5 to 10, while row 11 keeps adding both areas.
            for (int row = 19; row <= 24; row++)
            {
                RowCount += 1;
                dRow = coastalData.Tables[0].Select("sarea='沿海' and stype='" + sheet.Cells[row, 2].Value2.ToString() + "'");
                //有数据
                if (dRow.Length > 0)
                {
                    for (int col = 3; col <= 8; col++)
                    {
                        sheet.Cells[row, col].Value2 = dRow[0].IsNull(col - 1) ? 0 : dRow[0][col - 1];
                        sheet.Cells[25, col].Value2 = Convert.ToDouble(sheet.Cells[25, col].Value2) + Weighted(dRow[0], col - 1);
                        sheet.Cells[row - 14, col].Value2 = Convert.ToDouble(sheet.Cells[row - 14, col].Value2) + Weighted(dRow[0], col - 1);
                        sheet.Cells[11, col].Value2 = Convert.ToDouble(sheet.Cells[11, col].Value2) + Weighted(dRow[0], col - 1);
                    }
                }
                else
                {
                    for (int col = 3; col <= 8; col++)
                    {
                        sheet.Cells[row, col].Value2 = 0;
                        sheet.Cells[25, col].Value2 = Convert.ToDouble(sheet.Cells[25, col].Value2) + 0;
                        sheet.Cells[row - 14, col].Value2 = Convert.ToDouble(sheet.Cells[row - 14, col].Value2) + 0;
                        sheet.Cells[11, col].Value2 = Convert.ToDouble(sheet.Cells[11, col].Value2) + 0;
                    }
                }
            }

            #endregion

            // Column C of the total rows now holds age times ship count; divided by their ship
            // count (column D) it is the average age of their ships.
            foreach (int row in new int[] { 5, 6, 7, 8, 9, 10, 11, 18, 25 })
                if (Convert.ToDouble(sheet.Cells[row, 4].Value2) != 0)
                    sheet.Cells[row, 3].Value2 = Convert.ToDouble(sheet.Cells[row, 3].Value2) / Convert.ToDouble(sheet.Cells[row, 4].Value2);

            da.Dispose();

            skProgressBar.Value = 80;
        }

        /// <summary>
        /// What a band's figure at index adds to the total rows: nothing for a null sum, and for
        /// the average age (index 2) the age times the ship count (index 3), so that the totals
        /// can be averaged by ship count.
        /// </summary>
        private static double Weighted(DataRow band, int index)
        {
            if (band.IsNull(index))
                return 0;
            // Example: bands with average age 3 over 4 ships and 7 over 2 ships add 12 and 14 to
            // column C and 6 to column D, so after Query divides, the total row shows 26 / 6 ≈
            // 4.33.
            return index == 2 ? Convert.ToDouble(band[2]) * Convert.ToDouble(band[3]) : Convert.ToDouble(band[index]);
        }

        /// <summary>
        /// 判断是否存在当月船舶数据
        /// </summary>
        private bool ExsitsReport(P_DataAccess.DA_P_DataAccess da, string code, int year, int month)
        {
            // The unit code has its single quotes doubled before it goes into the literal; year
            // and month are integers.
            string strSql = "select count(*) from tbl_rp_shipcollectionbyage where scode='" + (code ?? "").Replace("'", "''") + "' and nyear=" + year.ToString() + " and nmonth=" + month.ToString() + "";
            // Calculate is true only when the returned text is exactly "0", i.e. nothing is saved
            // for this unit and month, and GetDataReaderSql then computes live figures instead of
            // reading saved ones.
            Calculate = (da.ExecuteScalarQuery(P_Common.GM_P_Configuration.gstrConnectionString, strSql) == "0");
            return Calculate;
        }

        /// <summary>
        /// 取得查询数据的sql语句
        /// </summary>
        private string GetDataReaderSql(string type)
        {
            // An area name other than the two handled below yields an empty string.
            string strSql = "";
            string code = (P_Common.GM_P_Configuration.gclsEnterprise.Code ?? "").Replace("'", "''");
            // Branches on Calculate as last set by ExsitsReport.
            if (Calculate)
            {
                if (type == "内河")
                {
                    // Live figures cover ships with nshipstate 3 that were saved no later than
                    // now, whose operating area ends with the area name, whose code is in the list
                    // from func_AreaCodeList for this enterprise, and whose management level
                    // equals its ID. datediff(year, ...) counts calendar-year boundaries, so a
                    // ship built in December is 1 in January, and avg over these integer ages is a
                    // whole number. Ships without a build date fall into 无 and are dropped by the
                    // having clause.
                    strSql = "select '内河' as sArea,t.stype,avg(t.age) as avgage,count(t.nid) as shipcount,sum(t.nparameter11) as weight,sum(t.nparameter12) as mancount, "
                    + "sum(t.nparameter14) as teu,sum(t.nparameter15) as power from (select s.nid,datediff(year,s.dbuilddate,getdate()) as age,s.nparameter11,s.nparameter12,s.nparameter14,s.nparameter15, "
                    + "case when datediff(year,s.dbuilddate,getdate())<5 then '5年以下' when datediff(year,s.dbuilddate,getdate())>=5 and datediff(year,s.dbuilddate,getdate())<10 then '5年-10年' "
                    + "when datediff(year,s.dbuilddate,getdate())>=10 and datediff(year,s.dbuilddate,getdate())<15 then '10-15年' when datediff(year,s.dbuilddate,getdate())>=15 and datediff(year,s.dbuilddate,getdate())<20 then '15-20年' "
                    + "when datediff(year,s.dbuilddate,getdate())>=20 and datediff(year,s.dbuilddate,getdate())<25 then '20-25年' when datediff(year,s.dbuilddate,getdate())>=25 then '25年以上' else '无' end as stype "
                    + "from tbl_ship s  where s.nshipstate=3 and s.dsavedate<=getdate() and s.soperatearea like '%内河' and s.scode in (select * from dbo.func_AreaCodeList(" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ",'" + code + "')) and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ") t "
                    + "group by t.stype having t.stype<>'无'  order by t.stype";
                }
                else if (type == "沿海")
                {
                    // Same query for coastal ships, differing only in the area literal and the
                    // like pattern.
                    strSql = "select '沿海' as sArea,t.stype,avg(t.age) as avgage,count(t.nid) as shipcount,sum(t.nparameter11) as weight,sum(t.nparameter12) as mancount, "
                    + "sum(t.nparameter14) as teu,sum(t.nparameter15) as power from (select s.nid,datediff(year,s.dbuilddate,getdate()) as age,s.nparameter11,s.nparameter12,s.nparameter14,s.nparameter15, "
                    + "case when datediff(year,s.dbuilddate,getdate())<5 then '5年以下' when datediff(year,s.dbuilddate,getdate())>=5 and datediff(year,s.dbuilddate,getdate())<10 then '5年-10年' "
                    + "when datediff(year,s.dbuilddate,getdate())>=10 and datediff(year,s.dbuilddate,getdate())<15 then '10-15年' when datediff(year,s.dbuilddate,getdate())>=15 and datediff(year,s.dbuilddate,getdate())<20 then '15-20年' "
                    + "when datediff(year,s.dbuilddate,getdate())>=20 and datediff(year,s.dbuilddate,getdate())<25 then '20-25年' when datediff(year,s.dbuilddate,getdate())>=25 then '25年以上' else '无' end as stype "
                    + "from tbl_ship s where s.nshipstate=3 and s.dsavedate<=getdate() and s.soperatearea like '%沿海' and s.scode in (select * from dbo.func_AreaCodeList(" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ",'" + code + "')) and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + ") t "
                    + "group by t.stype having t.stype<>'无'  order by t.stype";
                }
            }
            else
            {
                if (type == "内河")
                {
                    // Saved figures come in the same column order as the live query (area, type,
                    // then the six figures), so Query reads both results by position.
                    strSql = "select sarea,stype,navgage,nshipcount,nweight,nmancount,nteu,npower from tbl_rp_shipcollectionbyage where scode='" + code + "' and nyear=" + ReportDate.Year.ToString() + " and nmonth=" + ReportDate.Month.ToString() + " and sarea='内河'";
                }
                else if (type == "沿海")
                {
                    strSql = "select sarea,stype,navgage,nshipcount,nweight,nmancount,nteu,npower from tbl_rp_shipcollectionbyage where scode='" + code + "' and nyear=" + ReportDate.Year.ToString() + " and nmonth=" + ReportDate.Month.ToString() + " and sarea='沿海'";
                }
            }
            return strSql;
        }

        #endregion

        #region 保存报表数据

        /// <summary>
        /// Stores the month given by the ReportDate that Query set, so the rows are saved under the
        /// month the sheet was filled for.
        /// </summary>
        private void ShipCollectionByAge_Save(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
        {
            P_DataAccess.DA_P_DataAccess da = new P_DataAccess.DA_P_DataAccess();
            string code = (P_Common.GM_P_Configuration.gclsEnterprise.Code ?? "").Replace("'", "''");
            // Existing rows for this unit and month are deleted before the inserts, in one
            // transaction with them. If a value or an insert fails below, the method returns and
            // Dispose rolls the delete back, so the month keeps its saved rows.
            try
            {
                da.BeginTransaction(P_Common.GM_P_Configuration.gstrConnectionString);
                da.ExecuteCommand(P_Common.GM_P_Configuration.gstrConnectionString, "delete tbl_rp_shipcollectionbyage where scode='" + code + "' and nyear=" + ReportDate.Year.ToString() + " and nmonth=" + ReportDate.Month.ToString() + "");

                // The placeholders run from parameter1 to parameter8 and none has two digits, so
                // replacing the text parameter1 never alters another placeholder.
                string sql = "insert into tbl_rp_shipcollectionbyage (scode,nyear,nmonth,sarea,stype,navgage,nshipcount,nweight,nmancount,nteu,npower) values ('" + code + "'," + ReportDate.Year.ToString() + "," + ReportDate.Month.ToString() + ",parameter1,parameter2,parameter3,parameter4,parameter5,parameter6,parameter7,parameter8)";
                string tempsql = "";
                // Visits rows 12 to 24 except 18, i.e. the six inland and six coastal band rows;
                // subtotals and grand totals are recomputed by Query rather than stored.
                for (int row = 12; row < 25; row++)
                {
                    if (row != 18)
                    {
                        if (row >= 12 && row <= 17)
                            tempsql = sql.Replace("parameter1", "'内河'");
                        else
                            tempsql = sql.Replace("parameter1", "'沿海'");

                        // The band text becomes stype, which Query later matches against column B
                        // when reading the saved rows back.
                        tempsql = tempsql.Replace("parameter2", "'" + sheet.Cells[row, 2].Value2.ToString().Replace("'", "''") + "'");
                        for (int col = 3; col <= 8; col++)
                        {
                            string number;
                            // An empty, non-numeric, NaN or infinite cell stops the save before
                            // this row's insert.
                            if (!TryFormatNumber(sheet.Cells[row, col].Value2, out number))
                            {
                                MessageBox.Show("保存数据失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            // Sheet columns 3 to 8 fill parameter3 to parameter8, in the same
                            // order as navgage through npower.
                            tempsql = tempsql.Replace("parameter" + col.ToString(), number);
                        }

                        if (!da.ExecuteCommand(P_Common.GM_P_Configuration.gstrConnectionString, tempsql))
                        {
                            MessageBox.Show("保存数据失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                    }
                }
                // Reached only after all twelve inserts have succeeded.
                da.Commit();
            }
            finally
            {
                da.Dispose();
            }

            // Shown only when the loop finished without returning; an exception from the data
            // access propagates after Dispose instead.
            MessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Turns a cell value into numeric SQL text. The value is read as a string in the current
        /// culture and parsed with exponents and thousands separators allowed. A null value becomes
        /// an empty string and fails the parse. Output uses round-trip format in the invariant
        /// culture, so a value shown as 2,5 under a comma-decimal culture becomes 2.5 in the
        /// statement.
        /// </summary>
        private static bool TryFormatNumber(object value, out string text)
        {
            double number;
            text = null;
            if (!double.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out number)
                || double.IsNaN(number) || double.IsInfinity(number))
                return false;
            text = number.ToString("R", CultureInfo.InvariantCulture);
            return true;
        }

        #endregion
    }
}
