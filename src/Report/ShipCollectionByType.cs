/*
 * Builds the fixed layout of a ship-type summary report on a spreadsheet by handling two events
 * raised by the base report form. The layout handler writes the title rows, a seven-column header
 * and three 22-row blocks of ship-type labels. It does all of this through one reused Range
 * variable, copying the first block's labels into the other two blocks. It then stores the last
 * used row in the base RowCount. The footer handler places its labels on the row after RowCount,
 * so it lands below the grid only once the layout handler has set that value.
 */
namespace Report
{
    using AxMicrosoft.Office.Interop.Owc11;
    using Microsoft.Office.Interop.Owc11;
    using System;
    using System.Reflection;

    public class ShipCollectionByType : FrmReport
    {
        /// <summary>
        /// Subscribes the layout handler to DefineReport and the footer handler to
        /// DefineReportFooter. The base form raises these events, so it decides when each handler
        /// runs against the sheet.
        /// </summary>
        public ShipCollectionByType()
        {
            this.DefineReport += new OnDefineReportEventHandler(this.ShipCollectionByType_DefineReport);
            base.DefineReportFooter += new OnDefineReportFooterEventHandler(this.ShipCollectionByType_DefineReportFooter);
        }

        /// <summary>
        /// Lays out the fixed grid in rows 1 to 70 of the sheet passed in by the event. Rows 1 to 3
        /// are merged title rows and row 4 is the header. The blocks fill rows 5–26, 27–48 and
        /// 49–70. Only labels and formatting are written here; no data values.
        /// </summary>
        private void ShipCollectionByType_DefineReport(AxSpreadsheet sheet)
        {
            ((Range) sheet.Rows["1:1", Type.Missing]).RowHeight = 50.0;
            // One Range variable is reassigned for each cell or block below, and every property
            // set applies to whichever range was fetched just before it.
            Range range = null;
            // Rows 1 to 3 are each merged across A to G, so their text aligns over the full width
            // of the seven-column table.
            range = sheet.get_Range("A1", "G1");
            range.MergeCells = true;
            range.Font.Size = 12;
            range.Font.Bold = true;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.Value2 = "船舶类型分类汇总表";
            range = sheet.get_Range("A2", "G2");
            range.MergeCells = true;
            range.Font.Size = 10;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.Value2 = "2008   年   12   月";
            range = sheet.get_Range("A3", "G3");
            range.MergeCells = true;
            range.Font.Size = 10;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.Value2 = "填报单位:";
            // Font, alignment and continuous borders are applied to A4:G70 in one call. That
            // covers 70 − 4 + 1 = 67 rows, the header row plus 3 × 22 label rows, so the border
            // grid ends exactly at the last block. Growing the blocks needs this end row changed
            // as well.
            range = sheet.get_Range("A4", "G70");
            range.Font.Size = 10;
            range.VerticalAlignment = XlVAlign.xlVAlignCenter;
            range.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            range.Borders.LineStyle = XlLineStyle.xlContinuous;
            ((Range) sheet.Rows["4:4", Type.Missing]).RowHeight = 30.0;
            // Each header cell in row 4 also sets its column width to 15, so columns A to G come
            // out equally wide.
            range = sheet.get_Range("A4", "A4");
            range.Value2 = "航行区域";
            range.ColumnWidth = 15.0;
            range = sheet.get_Range("B4", "B4");
            range.Value2 = "吨级";
            range.ColumnWidth = 15.0;
            range = sheet.get_Range("C4", "C4");
            range.Value2 = "艘数(艘)";
            range.ColumnWidth = 15.0;
            range = sheet.get_Range("D4", "D4");
            range.Value2 = "净载重量(吨位)";
            range.ColumnWidth = 15.0;
            range = sheet.get_Range("E4", "E4");
            range.Value2 = "载客量(客位)";
            range.ColumnWidth = 15.0;
            range = sheet.get_Range("F4", "F4");
            range.Value2 = "标准箱位(TEU)";
            range.ColumnWidth = 15.0;
            range = sheet.get_Range("G4", "G4");
            range.Value2 = "功率(千瓦)";
            range.ColumnWidth = 15.0;
            // A5:A26 is merged into one 22-row cell holding the block name. It is top aligned so
            // the name sits beside the block's first label. The later blocks repeat this with
            // A27:A48 and A49:A70.
            range = sheet.get_Range("A5", "A26");
            range.MergeCells = true;
            range.Value2 = "总计";
            range.VerticalAlignment = XlVAlign.xlVAlignTop;
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            // Column B of rows 5 to 26 holds the 22 ship-type labels in a fixed order. The loops
            // below copy these cells, so this list is the single source of the labels for all
            // three blocks.
            range = sheet.get_Range("B5", "B5");
            range.Value2 = "一.机动船";
            range = sheet.get_Range("B6", "B6");
            range.Value2 = "1.客船";
            range = sheet.get_Range("B7", "B7");
            range.Value2 = "2.客货船";
            range = sheet.get_Range("B8", "B8");
            range.Value2 = "①.客货滚装船";
            range = sheet.get_Range("B9", "B9");
            range.Value2 = "②其它客货船";
            range = sheet.get_Range("B10", "B10");
            range.Value2 = "3.货船";
            range = sheet.get_Range("B11", "B11");
            range.Value2 = "①.其它货船";
            range = sheet.get_Range("B12", "B12");
            range.Value2 = "②.油货船";
            range = sheet.get_Range("B13", "B13");
            range.Value2 = "③.挂浆机货船";
            range = sheet.get_Range("B14", "B14");
            range.Value2 = "④.落舱机普通货船";
            range = sheet.get_Range("B15", "B15");
            range.Value2 = "⑤.散装水泥船";
            range = sheet.get_Range("B16", "B16");
            range.Value2 = "⑥.集装箱船";
            range = sheet.get_Range("B17", "B17");
            range.Value2 = "⑦.危险化学品船";
            range = sheet.get_Range("B18", "B18");
            range.Value2 = "⑧.滚装船";
            range = sheet.get_Range("B19", "B19");
            range.Value2 = "⑨.多用途船";
            range = sheet.get_Range("B20", "B20");
            range.Value2 = "⑩.杂货船";
            range = sheet.get_Range("B21", "B21");
            range.Value2 = "⑾.散货船";
            range = sheet.get_Range("B22", "B22");
            range.Value2 = "4.拖船";
            range = sheet.get_Range("B23", "B23");
            range.Value2 = "二.驳船";
            range = sheet.get_Range("B24", "B24");
            range.Value2 = "1.油驳船";
            range = sheet.get_Range("B25", "B25");
            range.Value2 = "2.其他驳船";
            range = sheet.get_Range("B26", "B26");
            range.Value2 = "合计";
            range = sheet.get_Range("A27", "A48");
            range.MergeCells = true;
            range.Value2 = "内河";
            range.VerticalAlignment = XlVAlign.xlVAlignTop;
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            // The inland block repeats the 22 ship-type labels of B5:B26, shifted down by 22
            // rows, so i = 5 writes B27 and i = 26 writes B48. It reads those cells back from
            // the sheet, so it must run after the total block's labels are written.
            for (int i = 5; i <= 26; i++)
            {
                range = sheet.get_Range("B" + Convert.ToString(i + 22), "B" + Convert.ToString(i + 22));
                range.Value2 = sheet.get_Range("B" + i, "B" + i).Value2;
            }
            range = sheet.get_Range("A49", "A70");
            range.MergeCells = true;
            range.Value2 = "沿海";
            range.VerticalAlignment = XlVAlign.xlVAlignTop;
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            // The coastal block uses an offset of 44 rows, so j = 5 writes B49 and j = 26
            // writes B70. Adding or removing a ship type means changing both offsets and all three
            // merged A-column ranges together.
            for (int j = 5; j <= 26; j++)
            {
                range = sheet.get_Range("B" + Convert.ToString(j + 44), "B" + Convert.ToString(j + 44));
                range.Value2 = sheet.get_Range("B" + j, "B" + j).Value2;
            }
            // RowCount is set to the last row used, 70. The footer handler reads it to place its
            // labels on the following row.
            base.RowCount = 70;
        }

        /// <summary>
        /// Writes three right-aligned, size-10 labels on row RowCount + 1, in columns A, C and F.
        /// With RowCount set to 70 by the layout handler, they land in A71, C71 and F71, just below
        /// the bordered grid.
        /// </summary>
        private void ShipCollectionByType_DefineReportFooter(AxSpreadsheet sheet)
        {
            Range range = null;
            range = sheet.get_Range("A" + Convert.ToString(base.RowCount + 1), "A" + Convert.ToString(base.RowCount + 1));
            range.HorizontalAlignment = XlHAlign.xlHAlignRight;
            range.Font.Size = 10;
            range.Value2 = "单位负责人：";
            range = sheet.get_Range("C" + Convert.ToString(base.RowCount + 1), "C" + Convert.ToString(base.RowCount + 1));
            range.HorizontalAlignment = XlHAlign.xlHAlignRight;
            range.Font.Size = 10;
            range.Value2 = "填报人：";
            range = sheet.get_Range("F" + Convert.ToString(base.RowCount + 1), "F" + Convert.ToString(base.RowCount + 1));
            range.MergeCells = true;
            range.HorizontalAlignment = XlHAlign.xlHAlignRight;
            range.Font.Size = 10;
            range.Value2 = "填报日期：";
        }
    }
}
