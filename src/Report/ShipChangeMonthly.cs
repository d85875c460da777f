/*
 * Builds a monthly report of ship stock, additions and removals for the current enterprise, one
 * block of sheet rows per ship class code, each figure split by e.ntype into two owner groups plus
 * their sum. The constructor hooks three handlers to the events of FrmReport. The define handler
 * loads the sheet template and display options. The query handler asks for a month, runs one SQL
 * query per class code, adds up the returned rows and writes them into rows 11 to 28. It then adds
 * every detail row into one of the total rows 7 to 10, chosen by the unit label in column B, so
 * the template has to be loaded first.
 */
using System;
using AxMicrosoft.Office.Interop.Owc11;
using Microsoft.Office.Interop.Owc11;
using System.Windows.Forms;
using System.Data;
using P_DataAccess;

namespace Report
{
    /// <summary>
    /// 27.2.6	水上营采船舶增减月统计报表
    /// </summary>
    public class ShipChangeMonthly : FrmReport
    {
        
        /// <summary>
        /// Nothing is queried or drawn here. Each handler runs only when FrmReport raises the
        /// matching event, and the define and query handlers work on the sheet that event passes
        /// in.
        /// </summary>
        public ShipChangeMonthly()
        {
            this.DefineReport += new OnDefineReportEventHandler(ShipChangeMonthly_DefineReport);
            this.Query += new OnQueryEventHandler(ShipChangeMonthly_Query);
            this.Print += new OnPrintEventHandler(ShipChangeMonthly_Print);
         
        }

       

        /// <summary>
        /// Prepares the sheet before any data goes in. The XML template supplies the whole layout,
        /// including the unit labels in column B that Query later matches as text, and the rest of
        /// this method only changes display options. Every cell address Query uses, rows 1 to 28
        /// and columns A to N, assumes this template's layout.
        /// </summary>
        void ShipChangeMonthly_DefineReport(AxSpreadsheet sheet)
        {
            // StartupPath is the folder of the running executable, so the template file has to sit
            // beside it. The path is joined with a backslash, so it is built for Windows.
            ExcelHelper.FillGridFromFile(sheet, Application.StartupPath + "\\水上营业性运输船舶增减月报表.xml");
            sheet.DisplayGridlines = false;
            sheet.DisplayOfficeLogo = false;
            sheet.DisplayToolbar=false;
            sheet.DisplayColumnHeadings = true;
            sheet.DisplayRowHeadings = true;

            // Alignment is set on each cell of A1:N1, the row where Query writes the title.
            // Columns A to N are the same fourteen columns the detail and total rows fill.
            sheet.get_Range("A1", "N1").HorizontalAlignment = XlHAlign.xlHAlignCenter;

            this.RowCount = 4;
        }

        /// <summary>
        /// Builds the report for the month the user picks. It runs one query per class code in
        /// shipClassCodes and folds each result into Ent, Person and All figures. It writes those
        /// figures into that class's block within rows 11 to 28, then sums the blocks into the
        /// total rows 7 to 10 by unit. Progress moves from 50 to 90 on skProgressBar along the way,
        /// and ReportDate is left set to the first day of the chosen month.
        /// </summary>
        void ShipChangeMonthly_Query(AxSpreadsheet sheet)
        {
            MonthSelector monthSelector = new MonthSelector();
            monthSelector.StartPosition = FormStartPosition.CenterScreen;
            // ShowDialog is modal, so the Year and Month read next are whatever the selector holds
            // once it has closed.
            monthSelector.ShowDialog();

            // new DateTime throws ArgumentOutOfRangeException for a month outside 1 to 12 or a
            // year outside 1 to 9999. Such a value would end the handler before any SQL runs or
            // any cell is written beyond the sheet setup.
            ReportDate = new DateTime(monthSelector.Year, monthSelector.Month, 1);

            sheet.get_Range("A1", "N1").Value2 = "水上营业性运输船舶增减月报表";
            Range range = sheet.get_Range("F3", "J3");
            // Month is appended as an int, so it has no leading zero: for month 3 the label is the
            // four-digit year, then 年, then 3月.
            range.Value2 = ReportDate.Year.ToString() + "年" + ReportDate.Month + "月";


            // lastDayStr is the upper bound for stock carried into the month. firstDayStr and
            // monthLastDayStr bound the selected month for additions and removals, with both
            // ends inclusive: the save date holds a time of day, so its bound is the day after.
            string lastDayStr = DateHelper.GetLastMonthLastDay(ReportDate);
            string firstDayStr = DateHelper.GetMonthFirstDay(ReportDate);
            string monthLastDayStr = DateHelper.GetMonthLastDay(ReportDate);
            // A ship deregistered (state 4) in the month or later was still in service before it,
            // so the stock and the additions count it as the removals do.
            string inService = "(s.nshipstate=3 or s.nshipstate=4 and s.nid in (select g.nshipid from tbl_shiplogoffapply g where g.ddate>='" + firstDayStr + "'))";

            string[] shipClassNames = new string[] { "客船", "拖轮", "货轮", "油船", "散装水泥船", "化学品船" };
            // Each code replaces SHIPCLASSCODE inside "like 'SHIPCLASSCODE%'", so matching is by
            // prefix. For example, "0102" becomes like '0102%', less the codes starting "010204",
            // which index 4 counts on its own (SUBCLASSCODES). The index order fixes the
            // row block each class lands in (see the switch), so reordering this array moves data
            // between template rows.
            string[] shipClassCodes = new string[] { "02", "0401", "0102", "010101", "010204","010103" };
         
            // One data access object serves all six class queries below. It is disposed only after
            // the totals are written.
            P_DataAccess.DA_P_DataAccess da = new DA_P_DataAccess();
            // Connection_DB is set from GetConnection with the configured connection string.
            // ExecuteQuery in the loop is given that same string again.
            da.Connection_DB= da.GetConnection(P_Common.GM_P_Configuration.gstrConnectionString);

           
            ExsitsReport(da, P_Common.GM_P_Configuration.gclsEnterprise.Code, ReportDate.Year, ReportDate.Month);

            // Every column is a correlated subquery on the outer row's sshipclass, built from four
            // measures over three periods and two owner groups. The measures are the ship count,
            // and the sums of nParameter11 (Weight), nParameter12 (Man) and nParameter15 (KW). The
            // periods are stock up to lastDayStr in service then (inService), additions dated from
            // firstDayStr to monthLastDayStr (inService), and removals with nshipstate 4
            // whose tbl_shiplogoffapply ddate falls in that same range. Rows with e.ntype 8 go to
            // the Person columns and all other ntype values go to the Ent columns. Both the ship
            // and its enterprise must carry the current enterprise ID as nmanagelevel.
            string strSql = @"select distinct ts.sshipclass, (select count(s.nid) from tbl_ship s, tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate<dateadd(day,1,'"
                                        + lastDayStr + "') and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as lastEntCount, "
                                        + "(select count(s.nid) from tbl_ship s ,tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate<dateadd(day,1,'"
                                        + lastDayStr + "') and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as lastPersonCount, "
                                        + "(select count(s.nid) from tbl_ship s, tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate>='"
                                        + firstDayStr + "' and s.dsavedate<dateadd(day,1,'" + monthLastDayStr + "') and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as increaseEntCount, "
                                        + "(select count(s.nid) from tbl_ship s ,tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate>='"
                                        + firstDayStr + "' and s.dsavedate<dateadd(day,1,'" + monthLastDayStr +
                                        "') and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as increasePersonCount, "
                                        + "(select count(s.nid) from tbl_ship s, tbl_shiplogoffapply l,tbl_transenterprise e where s.noperatorno=e.nid and s.nid=l.nshipid and s.nshipstate=4 and l.ddate>='"
                                        + firstDayStr + "' and l.ddate<='" + monthLastDayStr + "' and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as reduceEntCount, "
                                        + "(select count(s.nid) from tbl_ship s ,tbl_shiplogoffapply l, tbl_transenterprise e where s.noperatorno=e.nid and s.nid=l.nshipid and s.nshipstate=4 and l.ddate>='"
                                        + firstDayStr + "' and l.ddate<='" + monthLastDayStr + "' and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as reducePersonCount, "
                                        + "(select sum(s.nParameter11) from tbl_ship s, tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate<dateadd(day,1,'"
                                        + lastDayStr + "') and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as lastEntWeight, "
                                        + "(select sum(s.nParameter11) from tbl_ship s ,tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate<dateadd(day,1,'"
                                        + lastDayStr + "') and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as lastPersonWeight, "
                                        + "(select sum(s.nParameter11) from tbl_ship s, tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate>='"
                                        + firstDayStr + "' and s.dsavedate<dateadd(day,1,'" + monthLastDayStr + "') and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as increaseEntWeight, "
                                        + "(select sum(s.nParameter11) from tbl_ship s ,tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate>='"
                                        + firstDayStr + "' and s.dsavedate<dateadd(day,1,'" + monthLastDayStr + "') and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as increasePersonWeight, "
                                        + "(select sum(s.nParameter11) from tbl_ship s, tbl_shiplogoffapply l,tbl_transenterprise e where s.noperatorno=e.nid and s.nid=l.nshipid and s.nshipstate=4 and l.ddate>='"
                                        + firstDayStr + "' and l.ddate<='" + monthLastDayStr + "' and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as reduceEntWeight, "
                                        + "(select sum(s.nParameter11) from tbl_ship s ,tbl_shiplogoffapply l, tbl_transenterprise e where s.noperatorno=e.nid and s.nid=l.nshipid and s.nshipstate=4 and l.ddate>='"
                                        + firstDayStr + "' and l.ddate<='" + monthLastDayStr + "' and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as reducePersonWeight, "
                                        + "(select sum(s.nParameter12) from tbl_ship s, tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate<dateadd(day,1,'"
                                        + lastDayStr + "') and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as lastEntMan, "
                                        + "(select sum(s.nParameter12) from tbl_ship s ,tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate<dateadd(day,1,'"
                                        + lastDayStr + "') and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as lastPersonMan, "
                                        + "(select sum(s.nParameter12) from tbl_ship s, tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate>='"
                                        + firstDayStr + "' and s.dsavedate<dateadd(day,1,'" + monthLastDayStr + "') and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as increaseEntMan, "
                                        + "(select sum(s.nParameter12) from tbl_ship s ,tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate>='"
                                        + firstDayStr + "' and s.dsavedate<dateadd(day,1,'" + monthLastDayStr + "') and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as increasePersonMan, "
                                        + "(select sum(s.nParameter12) from tbl_ship s, tbl_shiplogoffapply l,tbl_transenterprise e where s.noperatorno=e.nid and s.nid=l.nshipid and s.nshipstate=4 and l.ddate>='"
                                        + firstDayStr + "' and l.ddate<='" + monthLastDayStr + "' and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as reduceEntMan, "
                                        + "(select sum(s.nParameter12) from tbl_ship s ,tbl_shiplogoffapply l, tbl_transenterprise e where s.noperatorno=e.nid and s.nid=l.nshipid and s.nshipstate=4 and l.ddate>='"
                                        + firstDayStr + "' and l.ddate<='" + monthLastDayStr + "' and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as reducePersonMan, "
                                        
                                        + "(select sum(s.nParameter15) from tbl_ship s, tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate<dateadd(day,1,'"
                                        + lastDayStr + "') and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as lastEntKW, "
                                        + "(select sum(s.nParameter15) from tbl_ship s ,tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate<dateadd(day,1,'"
                                        + lastDayStr + "') and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as lastPersonKW, "
                                        + "(select sum(s.nParameter15) from tbl_ship s, tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate>='"
                                        + firstDayStr + "' and s.dsavedate<dateadd(day,1,'" + monthLastDayStr + "') and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as increaseEntKW, "
                                        + "(select sum(s.nParameter15) from tbl_ship s ,tbl_transenterprise e where s.noperatorno=e.nid and " + inService + " and s.dsavedate>='"
                                        + firstDayStr + "' and s.dsavedate<dateadd(day,1,'" + monthLastDayStr + "') and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as increasePersonKW, "
                                        + "(select sum(s.nParameter15) from tbl_ship s, tbl_shiplogoffapply l,tbl_transenterprise e where s.noperatorno=e.nid and s.nid=l.nshipid and s.nshipstate=4 and l.ddate>='"
                                        + firstDayStr + "' and l.ddate<='" + monthLastDayStr + "' and e.ntype<>8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as reduceEntKW, "
                                        + "(select sum(s.nParameter15) from tbl_ship s ,tbl_shiplogoffapply l, tbl_transenterprise e where s.noperatorno=e.nid and s.nid=l.nshipid and s.nshipstate=4 and l.ddate>='"
                                        + firstDayStr + "' and l.ddate<='" + monthLastDayStr + "' and e.ntype=8 and s.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and e.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " and s.sshipclass=ts.sshipclass) as reducePersonKW "
                                        + "from  tbl_ship ts left join tbl_basicinfo b on ts.nshipclass=b.nselectindex where b.ntype=52 and b.scode like 'SHIPCLASSCODE%'SUBCLASSCODES and ts.nmanagelevel=" + P_Common.GM_P_Configuration.gclsEnterprise.ID.ToString() + " group by ts.sshipclass,b.scode";

            // In the final from clause of strSql, the where test on b.ntype and b.scode drops
            // every ts row with no matching tbl_basicinfo row, so only ships whose nshipclass maps
            // to a code under the current prefix produce output. Grouping by ts.sshipclass and
            // b.scode, then select distinct, leaves one row per sshipclass text, because every
            // selected subquery depends on sshipclass alone. A class name linked to two matching
            // codes is therefore still summed once. The subqueries match ships by that sshipclass
            // text, not by nshipclass.
            int lastCountAll;
            // Plain names such as lastCount or increaseWeight take the Ent columns, where e.ntype
            // is not 8. Person names take the ntype 8 columns, and All names hold the two added
            // together.
            int lastCount;
            int lastPersonCount;

            // Additions are ships whose dsavedate falls in the chosen month. A ship saved and
            // deregistered in the same month therefore appears in both the additions and the
            // removals columns, and the two cancel in the end-of-month figure.
            int increaseCountAll;
            int increaseCount;
            int increasePersonCount;

            // Removals need nshipstate 4 and a deregistration date in the month, with no bound on
            // the save date. A ship saved in an earlier month and deregistered now is counted in
            // the stock carried in and again here, so its end-of-month contribution is 1 + 0 - 1 =
            // 0.
            int reduceCountAll;
            int reduceCount;
            int reducePersonCount;

            // Weight and KW are double because their columns are read by unboxing to double.
            // Counts and Man are int.
            double lastWeight;
            double lastPersonWeight;
            double lastWeightAll;
            double increaseWeight;
            double increasePersonWeight;
            double increaseWeightAll;
            double reduceWeight;
            double reducePersonWeight;
            double reduceWeightAll;

            // Man figures are int sums of nParameter12, converted with Convert.ToInt32 when read.
            int lastMan;
            int lastPersonMan;
            int lastManAll;
            int increaseMan;
            int increasePersonMan;
            int increaseManAll;
            int reduceMan;
            int reducePersonMan;
            int reduceManAll;

            double lastKW;
            double lastPersonKW;
            double lastKWAll;
            double increaseKW;
            double increasePersonKW;
            double increaseKWAll;
            double reduceKW;
            double reducePersonKW;
            double reduceKWAll;
            // One pass per class code, with i as its index. Each pass builds the exclusion list,
            // runs the query with both tokens replaced, adds up the result rows, and writes the
            // block that the switch assigns to i. Passes are independent, so their order only
            // affects the progress values.
            for (int i = 0; i < shipClassCodes.Length; i++)
            {
                // Every accumulator is reset at the top of each pass. Without this, the sums of
                // one class would carry into the rows of the next class.
                lastCountAll = 0;
                lastCount = 0; lastPersonCount = 0;
              

                increaseCountAll = 0;
                increaseCount = 0; increasePersonCount = 0;

                reduceCountAll = 0;
                reduceCount = 0; reducePersonCount = 0;

          
                lastWeight = 0; lastPersonWeight = 0; lastWeightAll = 0;
                increaseWeight = 0; increasePersonWeight = 0; increaseWeightAll = 0;
                reduceWeight = 0; reducePersonWeight = 0; reduceWeightAll = 0;

                lastMan = 0; lastPersonMan = 0; lastManAll = 0;
                increaseMan = 0; increasePersonMan = 0; increaseManAll = 0;
                reduceMan = 0; reducePersonMan = 0; reduceManAll = 0;
                lastKW = 0; lastPersonKW = 0; lastKWAll = 0;
                increaseKW = 0; increasePersonKW = 0; increaseKWAll = 0;
                reduceKW = 0; reducePersonKW = 0; reduceKWAll = 0;

                // A longer code of the list under this prefix has its own row, so it is left out.
                string subClassCodes = "";
                // For i = 2 ("0102"), the only longer code sharing its prefix is "010204", so
                // subClassCodes becomes " and b.scode not like '010204%'". For every other index
                // in the current array no code matches, the string stays empty, and the where
                // clause is unchanged. The leading " and" is needed because SUBCLASSCODES sits
                // right after the closing quote of the like pattern.
                foreach (string code in shipClassCodes)
                    if (code.Length > shipClassCodes[i].Length && code.StartsWith(shipClassCodes[i]))
                        subClassCodes += " and b.scode not like '" + code + "%'";
                // Replace returns a new string and leaves strSql untouched, so every pass starts
                // again from the SHIPCLASSCODE and SUBCLASSCODES tokens. They therefore have to
                // stay unique in the SQL text, because Replace substitutes every occurrence.
                DataSet ds = da.ExecuteQuery(P_Common.GM_P_Configuration.gstrConnectionString, strSql.Replace("SHIPCLASSCODE", shipClassCodes[i]).Replace("SUBCLASSCODES", subClassCodes));
                // Set after each class query returns: 50, 57, 64, 71, 78 and 85 for i = 0 to 5,
                // before the final 90.
                skProgressBar.Value=50 + i * 7;
                // Only the first table of the DataSet is read. Each row is one sshipclass under
                // the current code, and its twenty-four columns (four measures, three periods, two
                // groups) are added into the per-class totals. The block therefore shows the sum
                // over every class name that matches the code.
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // A SQL count returns 0 when nothing matches, but a sum over no rows returns
                    // NULL. NULL arrives as DBNull, is skipped here, and so counts as zero.
                    if (row["lastEntCount"] != DBNull.Value)
                        lastCount += Convert.ToInt32(row["lastEntCount"]);

                    if (row["lastPersonCount"] != DBNull.Value)
                        lastPersonCount += Convert.ToInt32(row["lastPersonCount"]);



                    // (int) here unboxes, so it succeeds only when the provider delivers the value
                    // as Int32, as a SQL Server count is. Convert.ToInt32 above accepts any
                    // numeric type.
                    if (row["increaseEntCount"] != DBNull.Value)
                        increaseCount += (int)row["increaseEntCount"];

                    if (row["increasePersonCount"] != DBNull.Value)
                        increasePersonCount += (int)row["increasePersonCount"];


                    // Removal subqueries join tbl_shiplogoffapply. A ship with two deregistration
                    // rows dated in the month is therefore counted, and its parameters summed,
                    // once per row.
                    if (row["reduceEntCount"] != DBNull.Value)
                        reduceCount += (int)row["reduceEntCount"];

                    if (row["reducePersonCount"] != DBNull.Value)
                        reducePersonCount += (int)row["reducePersonCount"];



                    // (double) unboxes as well, so these sums must reach the DataTable as Double.
                    // That holds when nParameter11 and nParameter15 are float columns; any other
                    // numeric type would throw InvalidCastException here.
                    if (row["lastEntWeight"] != DBNull.Value)
                        lastWeight += (double)row["lastEntWeight"];

                    if (row["lastPersonWeight"] != DBNull.Value)
                        lastPersonWeight += (double)row["lastPersonWeight"];


                    // Addition and removal sums follow the same DBNull rule. A class with no
                    // additions in the month shows 0 in those columns, not a blank.
                    if (row["increaseEntWeight"] != DBNull.Value)
                        increaseWeight += (double)row["increaseEntWeight"];

                    if (row["increasePersonWeight"] != DBNull.Value)
                        increasePersonWeight += (double)row["increasePersonWeight"];

                    if (row["reduceEntWeight"] != DBNull.Value)
                        reduceWeight += (double)row["reduceEntWeight"];

                    if (row["reducePersonWeight"] != DBNull.Value)
                        reducePersonWeight += (double)row["reducePersonWeight"];

                   


                    // Man sums go through Convert.ToInt32, which converts any numeric type and
                    // rounds a fractional value to the nearest integer, halves to even. For
                    // example, 12.5 becomes 12 and 13.5 becomes 14.
                    if (row["lastEntMan"] != DBNull.Value)
                        lastMan += Convert.ToInt32(row["lastEntMan"]);

                    if (row["lastPersonMan"] != DBNull.Value)
                        lastPersonMan += Convert.ToInt32(row["lastPersonMan"]);


                    if (row["increaseEntMan"] != DBNull.Value)
                        increaseMan += Convert.ToInt32(row["increaseEntMan"]);

                    if (row["increasePersonMan"] != DBNull.Value)
                        increasePersonMan += Convert.ToInt32(row["increasePersonMan"]);

                    if (row["reduceEntMan"] != DBNull.Value)
                        reduceMan += Convert.ToInt32(row["reduceEntMan"]);

                    if (row["reducePersonMan"] != DBNull.Value)
                        reducePersonMan += Convert.ToInt32(row["reducePersonMan"]);



                    if (row["lastEntKW"] != DBNull.Value)
                        lastKW += (double)row["lastEntKW"];


                    if (row["lastPersonKW"] != DBNull.Value)
                        lastPersonKW += (double)row["lastPersonKW"];

                    if (row["increaseEntKW"] != DBNull.Value)
                        increaseKW += (double)row["increaseEntKW"];

                    if (row["increasePersonKW"] != DBNull.Value)
                        increasePersonKW += (double)row["increasePersonKW"];

                    if (row["reduceEntKW"] != DBNull.Value)
                        reduceKW += (double)row["reduceEntKW"];

                    if (row["reducePersonKW"] != DBNull.Value)
                        reducePersonKW += (double)row["reducePersonKW"];

                }
                // Each All figure is the Ent part plus the Person part, computed once the row loop
                // ends. For example, 12 enterprise ships and 5 personal ships give lastCountAll
                // 17.
                lastCountAll = lastCount + lastPersonCount;
                increaseCountAll = increaseCount + increasePersonCount;
                reduceCountAll = reduceCount + reducePersonCount;

              
                // Weight and KW totals are double additions, so the text written for them can
                // carry a fractional part. For example, 120.5 plus 30.25 is written as 150.75.
                lastWeightAll = lastWeight + lastPersonWeight;
                increaseWeightAll = increaseWeight + increasePersonWeight;
                reduceWeightAll = reduceWeight + reducePersonWeight;

                lastManAll = lastMan + lastPersonMan;
                increaseManAll = increaseMan + increasePersonMan;
                reduceManAll = reduceMan + reducePersonMan;

                lastKWAll = lastKW + lastPersonKW;
                increaseKWAll = increaseKW + increasePersonKW;
                reduceKWAll = reduceKW + reducePersonKW;

                // i fixes the block of sheet rows. Case 0 writes rows 11 to 14, case 1 rows 15 and
                // 16, case 2 rows 17 to 19, case 3 rows 20 to 22, case 4 rows 23 to 25 and case 5
                // rows 26 to 28. Only case 0 has a Man row and case 1 has no weight row, which
                // makes 18 detail rows in all.
                switch (i)
                {
                    // Columns 3 to 14 (C to N) hold, in threes of total, Ent and Person: stock
                    // carried in, additions, removals, then the end-of-month figure as stock plus
                    // additions minus removals. For example, stock 10, additions 3 and removals 2
                    // give 11 in column 12.
                    case 0:
                        ((_Range)sheet.Cells[11, 3])	.Value2 = lastCountAll.ToString();
                        ((_Range)sheet.Cells[11, 4]).Value2 = lastCount.ToString();
                        ((_Range)sheet.Cells[11, 5]).Value2 = lastPersonCount.ToString();
                        ((_Range)sheet.Cells[11, 6]).Value2  = increaseCountAll.ToString();
                        ((_Range)sheet.Cells[11, 7]).Value2  = increaseCount.ToString();
                        ((_Range)sheet.Cells[11, 8]).Value2  = increasePersonCount.ToString();
                        ((_Range)sheet.Cells[11, 9]).Value2  = reduceCountAll.ToString();
                        ((_Range)sheet.Cells[11, 10]).Value2  = reduceCount.ToString();
                        ((_Range)sheet.Cells[11, 11]).Value2  = reducePersonCount.ToString();
                        ((_Range)sheet.Cells[11, 12]).Value2 = Convert.ToString(lastCountAll + increaseCountAll - reduceCountAll);
                        ((_Range)sheet.Cells[11, 13]).Value2  = Convert.ToString(lastCount + increaseCount - reduceCount);
                        ((_Range)sheet.Cells[11, 14]).Value2 = Convert.ToString(lastPersonCount + increasePersonCount - reducePersonCount);

                        ((_Range)sheet.Cells[12, 3]).Value2 = lastWeightAll.ToString();
                        ((_Range)sheet.Cells[12, 4]).Value2 = lastWeight.ToString();
                        ((_Range)sheet.Cells[12, 5]).Value2 = lastPersonWeight.ToString();
                        ((_Range)sheet.Cells[12, 6]).Value2 = increaseWeightAll.ToString();
                        ((_Range)sheet.Cells[12, 7]).Value2 = increaseWeight.ToString();
                        ((_Range)sheet.Cells[12, 8]).Value2 = increasePersonWeight.ToString();
                        ((_Range)sheet.Cells[12, 9]).Value2 = reduceWeightAll.ToString();
                        ((_Range)sheet.Cells[12, 10]).Value2 = reduceWeight.ToString();
                        ((_Range)sheet.Cells[12, 11]).Value2 = reducePersonWeight.ToString();
                        ((_Range)sheet.Cells[12, 12]).Value2 = Convert.ToString(lastWeightAll + increaseWeightAll - reduceWeightAll);
                        ((_Range)sheet.Cells[12, 13]).Value2 = Convert.ToString(lastWeight + increaseWeight - reduceWeight);
                        ((_Range)sheet.Cells[12, 14]).Value2= Convert.ToString(lastPersonWeight + increasePersonWeight - reducePersonWeight);

                        ((_Range)sheet.Cells[13, 3]).Value2  = lastManAll.ToString();
                        ((_Range)sheet.Cells[13, 4]).Value2  = lastMan.ToString();
                        ((_Range)sheet.Cells[13, 5]).Value2  = lastPersonMan.ToString();
                        ((_Range)sheet.Cells[13, 6]).Value2  = increaseManAll.ToString();
                        ((_Range)sheet.Cells[13, 7]).Value2  = increaseMan.ToString();
                        ((_Range)sheet.Cells[13, 8]).Value2 = increasePersonMan.ToString();
                        ((_Range)sheet.Cells[13, 9]).Value2  = reduceManAll.ToString();
                        ((_Range)sheet.Cells[13, 10]).Value2 = reduceMan.ToString();
                        ((_Range)sheet.Cells[13, 11]).Value2 = reducePersonMan.ToString();
                        ((_Range)sheet.Cells[13, 12]).Value2  = Convert.ToString(lastManAll + increaseManAll - reduceManAll);
                        ((_Range)sheet.Cells[13, 13]).Value2  = Convert.ToString(lastMan + increaseMan - reduceMan);
                        ((_Range)sheet.Cells[13, 14]).Value2  = Convert.ToString(lastPersonMan + increasePersonMan - reducePersonMan);

                        ((_Range)sheet.Cells[14, 3]).Value2  = lastKWAll.ToString();
                        ((_Range)sheet.Cells[14, 4]).Value2  = lastKW.ToString();
                        ((_Range)sheet.Cells[14, 5]).Value2  = lastPersonKW.ToString();
                        ((_Range)sheet.Cells[14, 6]).Value2  = increaseKWAll.ToString();
                        ((_Range)sheet.Cells[14, 7]).Value2  = increaseKW.ToString();
                        ((_Range)sheet.Cells[14, 8]).Value2  = increasePersonKW.ToString();
                        ((_Range)sheet.Cells[14, 9]).Value2  = reduceKWAll.ToString();
                        ((_Range)sheet.Cells[14, 10]).Value2  = reduceKW.ToString();
                        ((_Range)sheet.Cells[14, 11]).Value2  = reducePersonKW.ToString();
                        ((_Range)sheet.Cells[14, 12]).Value2  = Convert.ToString(lastKWAll + increaseKWAll - reduceKWAll);
                        ((_Range)sheet.Cells[14, 13]).Value2  = Convert.ToString(lastKW + increaseKW - reduceKW);
                        ((_Range)sheet.Cells[14, 14]).Value2 = Convert.ToString(lastPersonKW + increasePersonKW - reducePersonKW);
                 
                        break;
                    // Class index 1 ("0401") fills only a count row (15) and a KW row (16).
                    case 1:

                        ((_Range)sheet.Cells[15, 3]).Value2  = lastCountAll.ToString();
                        ((_Range)sheet.Cells[15, 4]).Value2  = lastCount.ToString();
                        ((_Range)sheet.Cells[15, 5]).Value2  = lastPersonCount.ToString();
                        ((_Range)sheet.Cells[15, 6]).Value2  = increaseCountAll.ToString();
                        ((_Range)sheet.Cells[15, 7]).Value2  = increaseCount.ToString();
                        ((_Range)sheet.Cells[15, 8]).Value2  = increasePersonCount.ToString();
                        ((_Range)sheet.Cells[15, 9]).Value2  = reduceCountAll.ToString();
                        ((_Range)sheet.Cells[15, 10]).Value2 = reduceCount.ToString();
                        ((_Range)sheet.Cells[15, 11]).Value2 = reducePersonCount.ToString();
                        ((_Range)sheet.Cells[15, 12]).Value2 = Convert.ToString(lastCountAll + increaseCountAll - reduceCountAll);
                        ((_Range)sheet.Cells[15, 13]).Value2 = Convert.ToString(lastCount + increaseCount - reduceCount);
                        ((_Range)sheet.Cells[15, 14]).Value2 = Convert.ToString(lastPersonCount + increasePersonCount - reducePersonCount);

                        ((_Range)sheet.Cells[16, 3]).Value2  = lastKWAll.ToString();
                        ((_Range)sheet.Cells[16, 4]).Value2  = lastKW.ToString();
                        ((_Range)sheet.Cells[16, 5]).Value2  = lastPersonKW.ToString();
                        ((_Range)sheet.Cells[16, 6]).Value2  = increaseKWAll.ToString();
                        ((_Range)sheet.Cells[16, 7]).Value2  = increaseKW.ToString();
                        ((_Range)sheet.Cells[16, 8]).Value2  = increasePersonKW.ToString();
                        ((_Range)sheet.Cells[16, 9]).Value2  = reduceKWAll.ToString();
                        ((_Range)sheet.Cells[16, 10]).Value2 = reduceKW.ToString();
                        ((_Range)sheet.Cells[16, 11]).Value2 = reducePersonKW.ToString();
                        ((_Range)sheet.Cells[16, 12]).Value2 = Convert.ToString(lastKWAll + increaseKWAll - reduceKWAll);
                        ((_Range)sheet.Cells[16, 13]).Value2 = Convert.ToString(lastKW + increaseKW - reduceKW);
                        ((_Range)sheet.Cells[16, 14]).Value2= Convert.ToString(lastPersonKW + increasePersonKW - reducePersonKW);
                       

                        break;
                    // Index 2 ("0102", less the codes under "010204") fills count, weight and KW
                    // in rows 17 to 19. Values are written as text from ToString, and
                    // double.ToString follows the current culture, so the decimal separator
                    // depends on the machine settings.
                    case 2:

                        ((_Range)sheet.Cells[17, 3]).Value2 = lastCountAll.ToString();
                        ((_Range)sheet.Cells[17, 4]).Value2 = lastCount.ToString();
                        ((_Range)sheet.Cells[17, 5]).Value2  = lastPersonCount.ToString();
                        ((_Range)sheet.Cells[17, 6]).Value2  = increaseCountAll.ToString();
                        ((_Range)sheet.Cells[17, 7]).Value2  = increaseCount.ToString();
                        ((_Range)sheet.Cells[17, 8]).Value2  = increasePersonCount.ToString();
                        ((_Range)sheet.Cells[17, 9]).Value2  = reduceCountAll.ToString();
                        ((_Range)sheet.Cells[17, 10]).Value2  = reduceCount.ToString();
                        ((_Range)sheet.Cells[17, 11]).Value2  = reducePersonCount.ToString();
                        ((_Range)sheet.Cells[17, 12]).Value2  = Convert.ToString(lastCountAll + increaseCountAll - reduceCountAll);
                        ((_Range)sheet.Cells[17, 13]).Value2  = Convert.ToString(lastCount + increaseCount - reduceCount);
                        ((_Range)sheet.Cells[17, 14]).Value2 = Convert.ToString(lastPersonCount + increasePersonCount - reducePersonCount);

                        ((_Range)sheet.Cells[18, 3]).Value2  = lastWeightAll.ToString();
                        ((_Range)sheet.Cells[18, 4]).Value2  = lastWeight.ToString();
                        ((_Range)sheet.Cells[18, 5]).Value2  = lastPersonWeight.ToString();
                        ((_Range)sheet.Cells[18, 6]).Value2  = increaseWeightAll.ToString();
                        ((_Range)sheet.Cells[18, 7]).Value2  = increaseWeight.ToString();
                        ((_Range)sheet.Cells[18, 8]).Value2  = increasePersonWeight.ToString();
                        ((_Range)sheet.Cells[18, 9]).Value2  = reduceWeightAll.ToString();
                        ((_Range)sheet.Cells[18, 10]).Value2  = reduceWeight.ToString();
                        ((_Range)sheet.Cells[18, 11]).Value2  = reducePersonWeight.ToString();
                        ((_Range)sheet.Cells[18, 12]).Value2  = Convert.ToString(lastWeightAll + increaseWeightAll - reduceWeightAll);
                        ((_Range)sheet.Cells[18, 13]).Value2  = Convert.ToString(lastWeight + increaseWeight - reduceWeight);
                        ((_Range)sheet.Cells[18, 14]).Value2 = Convert.ToString(lastPersonWeight + increasePersonWeight - reducePersonWeight);

                        ((_Range)sheet.Cells[19, 3]).Value2  = lastKWAll.ToString();
                        ((_Range)sheet.Cells[19, 4]).Value2  = lastKW.ToString();
                        ((_Range)sheet.Cells[19, 5]).Value2  = lastPersonKW.ToString();
                        ((_Range)sheet.Cells[19, 6]).Value2  = increaseKWAll.ToString();
                        ((_Range)sheet.Cells[19, 7]).Value2  = increaseKW.ToString();
                        ((_Range)sheet.Cells[19, 8]).Value2  = increasePersonKW.ToString();
                        ((_Range)sheet.Cells[19, 9]).Value2  = reduceKWAll.ToString();
                        ((_Range)sheet.Cells[19, 10]).Value2  = reduceKW.ToString();
                        ((_Range)sheet.Cells[19, 11]).Value2  = reducePersonKW.ToString();
                        ((_Range)sheet.Cells[19, 12]).Value2  = Convert.ToString(lastKWAll + increaseKWAll - reduceKWAll);
                        ((_Range)sheet.Cells[19, 13]).Value2  = Convert.ToString(lastKW + increaseKW - reduceKW);
                        ((_Range)sheet.Cells[19, 14]).Value2 = Convert.ToString(lastPersonKW + increasePersonKW - reducePersonKW);
                      
                        break;
                    // Index 3 ("010101") fills count, weight and KW in rows 20 to 22.
                    case 3:

                        ((_Range)sheet.Cells[20, 3]).Value2  = lastCountAll.ToString();
                        ((_Range)sheet.Cells[20, 4]).Value2  = lastCount.ToString();
                        ((_Range)sheet.Cells[20, 5]).Value2  = lastPersonCount.ToString();
                        ((_Range)sheet.Cells[20, 6]).Value2  = increaseCountAll.ToString();
                        ((_Range)sheet.Cells[20, 7]).Value2  = increaseCount.ToString();
                        ((_Range)sheet.Cells[20, 8]).Value2  = increasePersonCount.ToString();
                        ((_Range)sheet.Cells[20, 9]).Value2  = reduceCountAll.ToString();
                        ((_Range)sheet.Cells[20, 10]).Value2  = reduceCount.ToString();
                        ((_Range)sheet.Cells[20, 11]).Value2  = reducePersonCount.ToString();
                        ((_Range)sheet.Cells[20, 12]).Value2  = Convert.ToString(lastCountAll + increaseCountAll - reduceCountAll);
                        ((_Range)sheet.Cells[20, 13]).Value2  = Convert.ToString(lastCount + increaseCount - reduceCount);
                        ((_Range)sheet.Cells[20, 14]).Value2 = Convert.ToString(lastPersonCount + increasePersonCount - reducePersonCount);

                        ((_Range)sheet.Cells[21, 3]).Value2  = lastWeightAll.ToString();
                        ((_Range)sheet.Cells[21, 4]).Value2  = lastWeight.ToString();
                        ((_Range)sheet.Cells[21, 5]).Value2  = lastPersonWeight.ToString();
                        ((_Range)sheet.Cells[21, 6]).Value2  = increaseWeightAll.ToString();
                        ((_Range)sheet.Cells[21, 7]).Value2  = increaseWeight.ToString();
                        ((_Range)sheet.Cells[21, 8]).Value2  = increasePersonWeight.ToString();
                        ((_Range)sheet.Cells[21, 9]).Value2  = reduceWeightAll.ToString();
                        ((_Range)sheet.Cells[21, 10]).Value2  = reduceWeight.ToString();
                        ((_Range)sheet.Cells[21, 11]).Value2  = reducePersonWeight.ToString();
                        ((_Range)sheet.Cells[21, 12]).Value2  = Convert.ToString(lastWeightAll + increaseWeightAll - reduceWeightAll);
                        ((_Range)sheet.Cells[21, 13]).Value2  = Convert.ToString(lastWeight + increaseWeight - reduceWeight);
                        ((_Range)sheet.Cells[21, 14]).Value2 = Convert.ToString(lastPersonWeight + increasePersonWeight - reducePersonWeight);

                        ((_Range)sheet.Cells[22, 3]).Value2  = lastKWAll.ToString();
                        ((_Range)sheet.Cells[22, 4]).Value2  = lastKW.ToString();
                        ((_Range)sheet.Cells[22, 5]).Value2  = lastPersonKW.ToString();
                        ((_Range)sheet.Cells[22, 6]).Value2 = increaseKWAll.ToString();
                        ((_Range)sheet.Cells[22, 7]).Value2 = increaseKW.ToString();
                        ((_Range)sheet.Cells[22, 8]).Value2 = increasePersonKW.ToString();
                        ((_Range)sheet.Cells[22, 9]).Value2 = reduceKWAll.ToString();
                        ((_Range)sheet.Cells[22, 10]).Value2  = reduceKW.ToString();
                        ((_Range)sheet.Cells[22, 11]).Value2  = reducePersonKW.ToString();
                        ((_Range)sheet.Cells[22, 12]).Value2  = Convert.ToString(lastKWAll + increaseKWAll - reduceKWAll);
                        ((_Range)sheet.Cells[22, 13]).Value2  = Convert.ToString(lastKW + increaseKW - reduceKW);
                        ((_Range)sheet.Cells[22, 14]).Value2 = Convert.ToString(lastPersonKW + increasePersonKW - reducePersonKW);
                       
                        break;
                    // Index 4 ("010204"), the codes excluded from index 2, fills rows 23 to 25 in
                    // the same order.
                    case 4:

                        ((_Range)sheet.Cells[23, 3]).Value2 = lastCountAll.ToString();
                        ((_Range)sheet.Cells[23, 4]).Value2 = lastCount.ToString();
                        ((_Range)sheet.Cells[23, 5]).Value2 = lastPersonCount.ToString();
                        ((_Range)sheet.Cells[23, 6]).Value2 = increaseCountAll.ToString();
                        ((_Range)sheet.Cells[23, 7]).Value2 = increaseCount.ToString();
                        ((_Range)sheet.Cells[23, 8]).Value2 = increasePersonCount.ToString();
                        ((_Range)sheet.Cells[23, 9]).Value2 = reduceCountAll.ToString();
                        ((_Range)sheet.Cells[23, 10]).Value2 = reduceCount.ToString();
                        ((_Range)sheet.Cells[23, 11]).Value2 = reducePersonCount.ToString();
                        ((_Range)sheet.Cells[23, 12]).Value2 = Convert.ToString(lastCountAll + increaseCountAll - reduceCountAll);
                        ((_Range)sheet.Cells[23, 13]).Value2 = Convert.ToString(lastCount + increaseCount - reduceCount);
                        ((_Range)sheet.Cells[23, 14]).Value2 = Convert.ToString(lastPersonCount + increasePersonCount - reducePersonCount);

                        ((_Range)sheet.Cells[24, 3]).Value2 = lastWeightAll.ToString();
                        ((_Range)sheet.Cells[24, 4]).Value2 = lastWeight.ToString();
                        ((_Range)sheet.Cells[24, 5]).Value2  = lastPersonWeight.ToString();
                        ((_Range)sheet.Cells[24, 6]).Value2  = increaseWeightAll.ToString();
                        ((_Range)sheet.Cells[24, 7]).Value2  = increaseWeight.ToString();
                        ((_Range)sheet.Cells[24, 8]).Value2  = increasePersonWeight.ToString();
                        ((_Range)sheet.Cells[24, 9]).Value2  = reduceWeightAll.ToString();
                        ((_Range)sheet.Cells[24, 10]).Value2 = reduceWeight.ToString();
                        ((_Range)sheet.Cells[24, 11]).Value2  = reducePersonWeight.ToString();
                        ((_Range)sheet.Cells[24, 12]).Value2  = Convert.ToString(lastWeightAll + increaseWeightAll - reduceWeightAll);
                        ((_Range)sheet.Cells[24, 13]).Value2  = Convert.ToString(lastWeight + increaseWeight - reduceWeight);
                        ((_Range)sheet.Cells[24, 14]).Value2  = Convert.ToString(lastPersonWeight + increasePersonWeight - reducePersonWeight);

                        ((_Range)sheet.Cells[25, 3]).Value2  = lastKWAll.ToString();
                        ((_Range)sheet.Cells[25, 4]).Value2  = lastKW.ToString();
                        ((_Range)sheet.Cells[25, 5]).Value2  = lastPersonKW.ToString();
                        ((_Range)sheet.Cells[25, 6]).Value2  = increaseKWAll.ToString();
                        ((_Range)sheet.Cells[25, 7]).Value2  = increaseKW.ToString();
                        ((_Range)sheet.Cells[25, 8]).Value2  = increasePersonKW.ToString();
                        ((_Range)sheet.Cells[25, 9]).Value2 = reduceKWAll.ToString();
                        ((_Range)sheet.Cells[25, 10]).Value2  = reduceKW.ToString();
                        ((_Range)sheet.Cells[25, 11]).Value2  = reducePersonKW.ToString();
                        ((_Range)sheet.Cells[25, 12]).Value2  = Convert.ToString(lastKWAll + increaseKWAll - reduceKWAll);
                        ((_Range)sheet.Cells[25, 13]).Value2  = Convert.ToString(lastKW + increaseKW - reduceKW);
                        ((_Range)sheet.Cells[25, 14]).Value2 = Convert.ToString(lastPersonKW + increasePersonKW - reducePersonKW);
                      
                        break;
                    // Index 5 ("010103") fills rows 26 to 28, the last detail rows, which is why
                    // the totals loop below stops at 28.
                    case 5:

                        ((_Range)sheet.Cells[26, 3]).Value2 = lastCountAll.ToString();
                        ((_Range)sheet.Cells[26, 4]).Value2 = lastCount.ToString();
                        ((_Range)sheet.Cells[26, 5]).Value2 = lastPersonCount.ToString();
                        ((_Range)sheet.Cells[26, 6]).Value2 = increaseCountAll.ToString();
                        ((_Range)sheet.Cells[26, 7]).Value2 = increaseCount.ToString();
                        ((_Range)sheet.Cells[26, 8]).Value2 = increasePersonCount.ToString();
                        ((_Range)sheet.Cells[26, 9]).Value2 = reduceCountAll.ToString();
                        ((_Range)sheet.Cells[26, 10]).Value2 = reduceCount.ToString();
                        ((_Range)sheet.Cells[26, 11]).Value2 = reducePersonCount.ToString();
                        ((_Range)sheet.Cells[26, 12]).Value2 = Convert.ToString(lastCountAll + increaseCountAll - reduceCountAll);
                        ((_Range)sheet.Cells[26, 13]).Value2= Convert.ToString(lastCount + increaseCount - reduceCount);
                        ((_Range)sheet.Cells[26, 14]).Value2 = Convert.ToString(lastPersonCount + increasePersonCount - reducePersonCount);

                        ((_Range)sheet.Cells[27, 3]).Value2 = lastWeightAll.ToString();
                        ((_Range)sheet.Cells[27, 4]).Value2 = lastWeight.ToString();
                        ((_Range)sheet.Cells[27, 5]).Value2 = lastPersonWeight.ToString();
                        ((_Range)sheet.Cells[27, 6]).Value2 = increaseWeightAll.ToString();
                        ((_Range)sheet.Cells[27, 7]).Value2 = increaseWeight.ToString();
                        ((_Range)sheet.Cells[27, 8]).Value2  = increasePersonWeight.ToString();
                        ((_Range)sheet.Cells[27, 9]).Value2  = reduceWeightAll.ToString();
                        ((_Range)sheet.Cells[27, 10]).Value2  = reduceWeight.ToString();
                        ((_Range)sheet.Cells[27, 11]).Value2  = reducePersonWeight.ToString();
                        ((_Range)sheet.Cells[27, 12]).Value2  = Convert.ToString(lastWeightAll + increaseWeightAll - reduceWeightAll);
                        ((_Range)sheet.Cells[27, 13]).Value2  = Convert.ToString(lastWeight + increaseWeight - reduceWeight);
                        ((_Range)sheet.Cells[27, 14]).Value2  = Convert.ToString(lastPersonWeight + increasePersonWeight - reducePersonWeight);

                        ((_Range)sheet.Cells[28, 3]).Value2  = lastKWAll.ToString();
                        ((_Range)sheet.Cells[28, 4]).Value2  = lastKW.ToString();
                        ((_Range)sheet.Cells[28, 5]).Value2  = lastPersonKW.ToString();
                        ((_Range)sheet.Cells[28, 6]).Value2  = increaseKWAll.ToString();
                        ((_Range)sheet.Cells[28, 7]).Value2  = increaseKW.ToString();
                        ((_Range)sheet.Cells[28, 8]).Value2  = increasePersonKW.ToString();
                        ((_Range)sheet.Cells[28, 9]).Value2  = reduceKWAll.ToString();
                        ((_Range)sheet.Cells[28, 10]).Value2  = reduceKW.ToString();
                        ((_Range)sheet.Cells[28, 11]).Value2  = reducePersonKW.ToString();
                        ((_Range)sheet.Cells[28, 12]).Value2  = Convert.ToString(lastKWAll + increaseKWAll - reduceKWAll);
                        ((_Range)sheet.Cells[28, 13]).Value2  = Convert.ToString(lastKW + increaseKW - reduceKW);
                        ((_Range)sheet.Cells[28, 14]).Value2 = Convert.ToString(lastPersonKW + increasePersonKW - reducePersonKW);
                        
                        break;
                }

            }

            //求总计
            string unit = "";
            // Rows 7 to 10, columns C to N, are set to 0 before summing because Sum adds into the
            // existing cell value. Without the reset, a second Query run would add onto the
            // previous totals, and a blank template cell would hold no number to add to.
            for (int i = 7; i <= 10; i++)
            {
                for (int j = 3; j <= 14; j++)
                    ((Range)sheet.Cells[i, j]).Value2 = 0;
            }
            // Each detail row from 11 to 28 is added into exactly one total row, chosen by its
            // unit label in column B: 艘 to row 7, 吨位 to row 8, 客位 to row 9 and 千瓦 to row 10. A row
            // whose label matches none of the four cases adds to no total.
            for (int i = 11; i <= 28; i++)
            {
                // Value2 of an empty cell is null, so ToString would throw there. Every row from
                // 11 to 28 must therefore have text in column B, and it must equal a case label
                // exactly, including spacing.
                unit = sheet.get_Range("B" + i.ToString(), "B" + i.ToString()).Value2.ToString();


                switch (unit)
                {
                    // Labels are compared as whole strings, so the template text decides which
                    // total row each block feeds.
                    case "艘":
                        Sum(sheet, 7, i);
                        break;
                    case "吨位":
                        Sum(sheet, 8, i);
                        break;
                    case "客位":
                        Sum(sheet, 9, i);
                        break;
                    case "千瓦":
                        Sum(sheet, 10, i);
                        break;
                }
            }


            // Disposed once all six class queries have run, since the same object served every
            // pass.
            da.Dispose();

            
            // Set after the totals, following 85 from the last class pass.
            skProgressBar.Value=90;
        }

      
        /// <summary>
        /// 检查是否已经存在报表
        /// </summary>
        bool ExsitsReport(DA_P_DataAccess da, string code, int year, int month)
        {
            return false;
        }

         /// <summary>
         /// Adds row subrow into row sumrow across columns C to N (3 to 14) and writes each result
         /// back as text. Both cells are unboxed with (double), so each must read back as a Double;
         /// an empty or non-numeric cell throws. Row 7 at 17 plus 4 in the detail row gives "21".
         /// </summary>
         void Sum(AxSpreadsheet sheet, int sumrow, int subrow)
        {
            for (int k = 3; k <= 14; k++)
                ((Range)sheet.Cells[sumrow, k]).Value2 = Convert.ToString((double)((Range)sheet.Cells[sumrow, k]).Value2 + (double)((Range)sheet.Cells[subrow, k]).Value2);
        }

        private void ShipChangeMonthly_Print()
        {

        }

    }
}
