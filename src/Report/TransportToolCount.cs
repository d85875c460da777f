/*
 * Builds a fixed, hand-fill statistics form on an Office Web Components spreadsheet: a title
 * block, a bordered table with two heading rows, a code row, 44 indicator rows, and a
 * notes-and-signature footer below the table. The constructor attaches two handlers to events
 * inherited from FrmReport, and each handler receives the spreadsheet control it draws on. The
 * table handler fills A1:K53, writing only labels, units and sequence numbers, so this code leaves
 * the numeric cells E10:K53 empty. It then stores the table's last row in RowCount. The footer
 * handler reads RowCount to place its four rows directly under the table, so it gives the right
 * layout only after the table handler has run.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Report
{
	/// <summary>
	/// 船舶用途统计表
	/// </summary>
	public class TransportToolCount : FrmReport
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public TransportToolCount()
		{
			// These handlers are attached to events inherited from FrmReport. Each one gets the
			// spreadsheet as its only argument, so the layout code keeps no sheet reference
			// between calls.
			DefineReport += new OnDefineReportEventHandler(TransportToolCount_DefineReport);
			DefineReportFooter += new OnDefineReportFooterEventHandler(TransportToolCount_DefineReportFooter);
		}

		/// <summary>
		/// 定义Excel报表格式以及表头
		/// </summary>
		/// <param name="sheet">Excel表页</param>
		private void TransportToolCount_DefineReport(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
		{
			// A single Range variable is reused for every block, and each block sets it afresh
			// with get_Range before formatting it.
			Microsoft.Office.Interop.Owc11.Range cell = null;

			// The title is merged across A..K, the same eleven columns the table below uses, so it
			// stays centred over the full table width.
			cell = sheet.get_Range("A1","K1");
			cell.MergeCells = true;
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;
			cell.Font.Size = 14;
			cell.Font.Bold = true;
			cell.Value2 = "全社会运输船舶名录";

			// Rows 2 to 5 each merge I..K into one left-aligned, 9-point cell. This stacks the
			// form's reference details in a narrow block at the right edge, above the table.
			cell = sheet.get_Range("I2","K2");
			cell.MergeCells = true;
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignLeft;
			cell.Font.Size = 9;
			cell.Value2 = "表号:交行统8表";

			cell = sheet.get_Range("I3","K3");
			cell.MergeCells = true;
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignLeft;
			cell.Font.Size = 9;
			cell.Value2 = "制表机关:交通部";

			cell = sheet.get_Range("I4","K4");
			cell.MergeCells = true;
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignLeft;
			cell.Font.Size = 9;
			cell.Value2 = "批准机关:国家统计局";

			cell = sheet.get_Range("I5","K5");
			cell.MergeCells = true;
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignLeft;
			cell.Font.Size = 9;
			cell.Value2 = "批准文号:国统函[2000]55号";

			// Only the label is written into A6:C6. The space after it is left blank for the
			// reporting unit to be filled in later.
			cell = sheet.get_Range("A6","C6");
			cell.MergeCells = true;
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignLeft;
			cell.Font.Size = 9;
			cell.Value2 = "填报单位：";

			cell = sheet.get_Range("I6","K6");
			cell.MergeCells = true;
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignLeft;
			cell.Font.Size = 9;
			// The trailing spaces are part of the cell text. They are kept as typed and pad the
			// merged I6:K6 cell.
			cell.Value2 = "有效期限：二年           ";
			
			// Rows 7 to 53 hold the whole table: heading rows 7 and 8, code row 9, and data rows
			// 10 to 53. The borders must be applied here, before the per-edge removals further
			// down, because setting them afterwards would draw those edges back in. The font size
			// and left alignment set here are defaults for the table; later blocks override the
			// alignment where they need centring.
			cell = sheet.get_Range("A7","K53");
			cell.Font.Size = 9;
			cell.VerticalAlignment = Microsoft.Office.Interop.Owc11.XlVAlign.xlVAlignCenter;
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignLeft;
			cell.Borders.LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlContinuous;

			// The indicator heading covers both column A (the category) and column B (the
			// indicator name), so it is merged two columns wide and two rows tall.
			cell = sheet.get_Range("A7","B8");
			cell.MergeCells = true;
			cell.Value2 = "指标";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			// The unit and sequence headings have no sub-heading, so each is merged down through
			// row 8.
			cell = sheet.get_Range("C7","C8");
			cell.MergeCells = true;
			cell.Value2 = "计算单位";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("D7","D8");
			cell.MergeCells = true;
			cell.Value2 = "序号";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			// E7:F7 is the first of three two-column groups. Each group has a heading in row 7 and
			// a 个体 sub-column in row 8; the same pattern repeats for G:H and I:J.
			cell = sheet.get_Range("E7","F7");
			cell.MergeCells = true;
			cell.Value2 = "合计";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;
			// The line under the group heading is removed over E only, so 合计 visually runs into
			// E8, while F8 carries the 个体 sub-heading under its line. The shared edge is also
			// cleared from E8's side, since either range can hold a setting for it.
			sheet.get_Range("E7","E7").Borders[Microsoft.Office.Interop.Owc11.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlLineStyleNone;
			// This must come after the A7:K53 border setting at the top of the table block, or
			// that setting would restore the edge.
			sheet.get_Range("E8","E8").Borders[Microsoft.Office.Interop.Owc11.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlLineStyleNone;

			// F8 is a single cell and is not merged. It is the only sub-heading under the group,
			// so the group's first column gets no row-8 label of its own.
			cell = sheet.get_Range("F8","F8");
			cell.Value2 = "个体";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("G7","H7");
			cell.MergeCells = true;
			cell.Value2 = "内河";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;
			// This applies the same border split as the 合计 group: 内河 flows down into G8, while H8
			// keeps its line and carries the 个体 sub-heading.
			sheet.get_Range("G7","G7").Borders[Microsoft.Office.Interop.Owc11.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlLineStyleNone;
			sheet.get_Range("G8","G8").Borders[Microsoft.Office.Interop.Owc11.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlLineStyleNone;

			cell = sheet.get_Range("H8","H8");
			cell.Value2 = "个体";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("I7","J7");
			cell.MergeCells = true;
			cell.Value2 = "沿海";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;
			// This is the third use of the split, for the 沿海 group over I:J.
			sheet.get_Range("I7","I7").Borders[Microsoft.Office.Interop.Owc11.XlBordersIndex.xlEdgeBottom].LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlLineStyleNone;
			sheet.get_Range("I8","I8").Borders[Microsoft.Office.Interop.Owc11.XlBordersIndex.xlEdgeTop].LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlLineStyleNone;

			cell = sheet.get_Range("J8","J8");
			cell.Value2 = "个体";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			// 远洋 has no 个体 sub-column. It therefore occupies a single column merged down both
			// heading rows, like the unit and sequence headings.
			cell = sheet.get_Range("K7","K8");
			cell.MergeCells = true;
			cell.Value2 = "远洋";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			// Row 9 is the code row. A9:B9 is merged to match the two-column indicator heading
			// above it, and C9 and D9 line up with the unit and sequence columns.
			cell = sheet.get_Range("A9","B9");
			cell.MergeCells = true;
			cell.Value2 = "甲";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("C9","C9");
			cell.Value2 = "乙";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("D9","D9");
			cell.Value2 = "丙";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			// Columns E to K are numbered 1 to 7 in order, one number per numeric column,
			// following the heading order 合计, 个体, 内河, 个体, 沿海, 个体, 远洋.
			cell = sheet.get_Range("E9","E9");
			cell.Value2 = "1";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("F9","F9");
			cell.Value2 = "2";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("G9","G9");
			cell.Value2 = "3";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("H9","H9");
			cell.Value2 = "4";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("I9","I9");
			cell.Value2 = "5";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("J9","J9");
			cell.Value2 = "6";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("K9","K9");
			cell.Value2 = "7";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			((Microsoft.Office.Interop.Owc11.Range)sheet.Columns["A:A", Type.Missing]).ColumnWidth = 12;
			((Microsoft.Office.Interop.Owc11.Range)sheet.Columns["C:D", Type.Missing]).HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			// Each category block has the same shape. Column A is merged down the block's rows, B
			// names one indicator per row, C gives its unit, and D its sequence number. For this
			// first block that is rows 10 to 16, with seven indicators numbered 1 to 7.
			cell = sheet.get_Range("A10","A16");
			cell.MergeCells = true;
			cell.Value2 = "一、机动船";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("B10","B10");
			cell.Value2 = "艘 数";

			cell = sheet.get_Range("B11","B11");
			cell.Value2 = "总吨";

			cell = sheet.get_Range("B12","B12");
			cell.Value2 = "总载重吨";

			cell = sheet.get_Range("B13","B13");
			cell.Value2 = "净载重吨";

			cell = sheet.get_Range("B14","B14");
			cell.Value2 = "载客量";

			cell = sheet.get_Range("B15","B15");
			cell.Value2 = "标准箱位";

			cell = sheet.get_Range("B16","B16");
			cell.Value2 = "功率";

			// No per-cell alignment is set in columns C and D, because the column-wide centring on
			// C:D set just before this block already applies to them.
			cell = sheet.get_Range("C10","C10");
			cell.Value2 = "艘";

			cell = sheet.get_Range("C11","C11");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C12","C12");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C13","C13");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C14","C14");
			cell.Value2 = "客位";

			cell = sheet.get_Range("C15","C15");
			cell.Value2 = "TEU";

			cell = sheet.get_Range("C16","C16");
			cell.Value2 = "千瓦";

			// The sequence number in column D always equals the row number minus 9, and it
			// continues unbroken across every block. For example, D10 holds 1, D36 holds 27, and
			// D53 holds 44. Inserting or removing a row means renumbering every later D cell and
			// moving every later block.
			cell = sheet.get_Range("D10","D10");
			cell.Value2 = "1";

			cell = sheet.get_Range("D11","D11");
			cell.Value2 = "2";

			cell = sheet.get_Range("D12","D12");
			cell.Value2 = "3";

			cell = sheet.get_Range("D13","D13");
			cell.Value2 = "4";

			cell = sheet.get_Range("D14","D14");
			cell.Value2 = "5";

			cell = sheet.get_Range("D15","D15");
			cell.Value2 = "6";

			cell = sheet.get_Range("D16","D16");
			cell.Value2 = "7";

			// This block has six rows, 17 to 22, and no 标准箱位 row. Its numbering therefore runs 8
			// to 13 rather than seven values.
			cell = sheet.get_Range("A17","A22");
			cell.MergeCells = true;
			cell.Value2 = "1、客船";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("B17","B17");
			cell.Value2 = "艘 数";

			cell = sheet.get_Range("B18","B18");
			cell.Value2 = "总吨";

			cell = sheet.get_Range("B19","B19");
			cell.Value2 = "总载重吨";

			cell = sheet.get_Range("B20","B20");
			cell.Value2 = "净载重吨";

			cell = sheet.get_Range("B21","B21");
			cell.Value2 = "载客量";

			cell = sheet.get_Range("B22","B22");
			cell.Value2 = "功率";

			cell = sheet.get_Range("C17","C17");
			cell.Value2 = "艘";

			cell = sheet.get_Range("C18","C18");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C19","C19");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C20","C20");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C21","C21");
			cell.Value2 = "客位";

			cell = sheet.get_Range("C22","C22");
			cell.Value2 = "千瓦";

			cell = sheet.get_Range("D17","D17");
			cell.Value2 = "8";

			cell = sheet.get_Range("D18","D18");
			cell.Value2 = "9";

			cell = sheet.get_Range("D19","D19");
			cell.Value2 = "10";

			cell = sheet.get_Range("D20","D20");
			cell.Value2 = "11";

			cell = sheet.get_Range("D21","D21");
			cell.Value2 = "12";

			cell = sheet.get_Range("D22","D22");
			cell.Value2 = "13";

			// This block has seven rows, 23 to 29, with the full indicator list numbered 14 to 20.
			cell = sheet.get_Range("A23","A29");
			cell.MergeCells = true;
			cell.Value2 = "2、客货船";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("B23","B23");
			cell.Value2 = "艘 数";

			cell = sheet.get_Range("B24","B24");
			cell.Value2 = "总吨";

			cell = sheet.get_Range("B25","B25");
			cell.Value2 = "总载重吨";

			cell = sheet.get_Range("B26","B26");
			cell.Value2 = "净载重吨";

			cell = sheet.get_Range("B27","B27");
			cell.Value2 = "载客量";

			cell = sheet.get_Range("B28","B28");
			cell.Value2 = "标准箱位";

			cell = sheet.get_Range("B29","B29");
			cell.Value2 = "功率";

			cell = sheet.get_Range("C23","C23");
			cell.Value2 = "艘";

			cell = sheet.get_Range("C24","C24");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C25","C25");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C26","C26");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C27","C27");
			cell.Value2 = "客位";

			cell = sheet.get_Range("C28","C28");
			cell.Value2 = "TEU";

			cell = sheet.get_Range("C29","C29");
			cell.Value2 = "千瓦";

			cell = sheet.get_Range("D23","D23");
			cell.Value2 = "14";

			cell = sheet.get_Range("D24","D24");
			cell.Value2 = "15";

			cell = sheet.get_Range("D25","D25");
			cell.Value2 = "16";

			cell = sheet.get_Range("D26","D26");
			cell.Value2 = "17";

			cell = sheet.get_Range("D27","D27");
			cell.Value2 = "18";

			cell = sheet.get_Range("D28","D28");
			cell.Value2 = "19";

			cell = sheet.get_Range("D29","D29");
			cell.Value2 = "20";

			// This block has six rows, 30 to 35. It has a 标准箱位 row but no 载客量 row, and is numbered
			// 21 to 26.
			cell = sheet.get_Range("A30","A35");
			cell.MergeCells = true;
			cell.Value2 = "3、货船";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("B30","B30");
			cell.Value2 = "艘 数";

			cell = sheet.get_Range("B31","B31");
			cell.Value2 = "总吨";

			cell = sheet.get_Range("B32","B32");
			cell.Value2 = "总载重吨";

			cell = sheet.get_Range("B33","B33");
			cell.Value2 = "净载重吨";

			cell = sheet.get_Range("B34","B34");
			cell.Value2 = "标准箱位";

			cell = sheet.get_Range("B35","B35");
			cell.Value2 = "功率";

			cell = sheet.get_Range("C30","C30");
			cell.Value2 = "艘";

			cell = sheet.get_Range("C31","C31");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C32","C32");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C33","C33");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C34","C34");
			cell.Value2 = "TEU";

			cell = sheet.get_Range("C35","C35");
			cell.Value2 = "千瓦";

			cell = sheet.get_Range("D30","D30");
			cell.Value2 = "21";

			cell = sheet.get_Range("D31","D31");
			cell.Value2 = "22";

			cell = sheet.get_Range("D32","D32");
			cell.Value2 = "23";

			cell = sheet.get_Range("D33","D33");
			cell.Value2 = "24";

			cell = sheet.get_Range("D34","D34");
			cell.Value2 = "25";

			cell = sheet.get_Range("D35","D35");
			cell.Value2 = "26";

			// This block has five rows, 36 to 40, with neither a 载客量 nor a 标准箱位 row. It is
			// numbered 27 to 31.
			cell = sheet.get_Range("A36","A40");
			cell.MergeCells = true;
			cell.Value2 = "货船内：油船";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("B36","B36");
			cell.Value2 = "艘 数";

			cell = sheet.get_Range("B37","B37");
			cell.Value2 = "总吨";

			cell = sheet.get_Range("B38","B38");
			cell.Value2 = "总载重吨";

			cell = sheet.get_Range("B39","B39");
			cell.Value2 = "净载重吨";

			cell = sheet.get_Range("B40","B40");
			cell.Value2 = "功率";

			cell = sheet.get_Range("C36","C36");
			cell.Value2 = "艘";

			cell = sheet.get_Range("C37","C37");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C38","C38");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C39","C39");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C40","C40");
			cell.Value2 = "千瓦";

			cell = sheet.get_Range("D36","D36");
			cell.Value2 = "27";

			cell = sheet.get_Range("D37","D37");
			cell.Value2 = "28";

			cell = sheet.get_Range("D38","D38");
			cell.Value2 = "29";

			cell = sheet.get_Range("D39","D39");
			cell.Value2 = "30";

			cell = sheet.get_Range("D40","D40");
			cell.Value2 = "31";

			// This block has six rows, 41 to 46, with the same indicators as the block above it at
			// rows 30 to 35. It is numbered 32 to 37.
			cell = sheet.get_Range("A41","A46");
			cell.MergeCells = true;
			cell.Value2 = "货船内：集装箱船";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("B41","B41");
			cell.Value2 = "艘 数";

			cell = sheet.get_Range("B42","B42");
			cell.Value2 = "总吨";

			cell = sheet.get_Range("B43","B43");
			cell.Value2 = "总载重吨";

			cell = sheet.get_Range("B44","B44");
			cell.Value2 = "净载重吨";

			cell = sheet.get_Range("B45","B45");
			cell.Value2 = "标准箱位";

			cell = sheet.get_Range("B46","B46");
			cell.Value2 = "功率";

			cell = sheet.get_Range("C41","C41");
			cell.Value2 = "艘";

			cell = sheet.get_Range("C42","C42");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C43","C43");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C44","C44");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C45","C45");
			cell.Value2 = "TEU";

			cell = sheet.get_Range("C46","C46");
			cell.Value2 = "千瓦";

			cell = sheet.get_Range("D41","D41");
			cell.Value2 = "32";

			cell = sheet.get_Range("D42","D42");
			cell.Value2 = "33";

			cell = sheet.get_Range("D43","D43");
			cell.Value2 = "34";

			cell = sheet.get_Range("D44","D44");
			cell.Value2 = "35";

			cell = sheet.get_Range("D45","D45");
			cell.Value2 = "36";

			cell = sheet.get_Range("D46","D46");
			cell.Value2 = "37";

			// This block has three rows, 47 to 49, covering only count, tonnage and power. It is
			// numbered 38 to 40.
			cell = sheet.get_Range("A47","A49");
			cell.MergeCells = true;
			cell.Value2 = "4、拖船";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("B47","B47");
			cell.Value2 = "艘 数";

			cell = sheet.get_Range("B48","B48");
			cell.Value2 = "总吨";

			cell = sheet.get_Range("B49","B49");
			cell.Value2 = "功率";

			cell = sheet.get_Range("C47","C47");
			cell.Value2 = "艘";

			cell = sheet.get_Range("C48","C48");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C49","C49");
			cell.Value2 = "千瓦";

			cell = sheet.get_Range("D47","D47");
			cell.Value2 = "38";

			cell = sheet.get_Range("D48","D48");
			cell.Value2 = "39";

			cell = sheet.get_Range("D49","D49");
			cell.Value2 = "40";

			// The last block has four rows, 50 to 53. Its tonnage indicator is 载重量 rather than the
			// 总载重吨/净载重吨 pair, and it has no power row. It is numbered 41 to 44, and its last row
			// is where the bordered range A7:K53 ends.
			cell = sheet.get_Range("A50","A53");
			cell.MergeCells = true;
			cell.Value2 = "二、驳船";
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;

			cell = sheet.get_Range("B50","B50");
			cell.Value2 = "艘 数";

			cell = sheet.get_Range("B51","B51");
			cell.Value2 = "载重量";

			cell = sheet.get_Range("B52","B52");
			cell.Value2 = "载客量";

			cell = sheet.get_Range("B53","B53");
			cell.Value2 = "标准箱位";

			cell = sheet.get_Range("C50","C50");
			cell.Value2 = "艘";

			cell = sheet.get_Range("C51","C51");
			cell.Value2 = "吨位";

			cell = sheet.get_Range("C52","C52");
			cell.Value2 = "客位";

			cell = sheet.get_Range("C53","C53");
			cell.Value2 = "TEU";

			cell = sheet.get_Range("D50","D50");
			cell.Value2 = "41";

			cell = sheet.get_Range("D51","D51");
			cell.Value2 = "42";

			cell = sheet.get_Range("D52","D52");
			cell.Value2 = "43";

			cell = sheet.get_Range("D53","D53");
			cell.Value2 = "44";

			// RowCount is set to 49 + 4 = 53, the last table row (row 49 plus the four-row final
			// block). The footer handler builds every row address from this value. If the table
			// grows, this value, the A7:K53 border range and the block ranges must all change
			// together.
			this.RowCount = 49+4;
		}

		/// <summary>
		/// 定义报表尾
		/// </summary>
		private void TransportToolCount_DefineReportFooter(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
		{
			// The footer starts one row below RowCount. With RowCount at 53, its rows are 54 to
			// 57.
			Microsoft.Office.Interop.Owc11.Range cell = null;

			// All four footer rows, A54:K57 when RowCount is 53, default to 9-point text. The
			// signature row later raises its own cells to 10 points.
			cell = sheet.get_Range("A"+Convert.ToString(this.RowCount+1),"K"+Convert.ToString(this.RowCount+4));
			cell.Font.Size = 9;

			// The label sits alone in column A of the first footer row. The text it introduces
			// runs to its right in B..K.
			cell = sheet.get_Range("A"+Convert.ToString(this.RowCount+1),"A"+Convert.ToString(this.RowCount+1));
			cell.Value2 = "补充资料：";

			// Each note row merges B..K into one cell. The runs of spaces inside the text are
			// blanks left for counts and tonnages to be written in by hand.
			cell = sheet.get_Range("B"+Convert.ToString(this.RowCount+1),"K"+Convert.ToString(this.RowCount+1));
			cell.MergeCells = true;
			cell.Value2 = "客货船中，滚装船            艘、总载重量            吨位、净载重量           吨位、载客量            客位；";

			cell = sheet.get_Range("B"+Convert.ToString(this.RowCount+2),"K"+Convert.ToString(this.RowCount+2));
			cell.MergeCells = true;
			cell.Value2 = "货  船  中，滚装船            艘、总载重量            吨位、净载重量           吨位；";

			// The leading spaces indent this line under the previous row's text, so it reads as a
			// continuation of that row.
			cell = sheet.get_Range("B"+Convert.ToString(this.RowCount+3),"K"+Convert.ToString(this.RowCount+3));
			cell.MergeCells = true;
			cell.Value2 = "                   多用途船            艘、总载重量            吨位、净载重量           吨位；";

			// The last footer row, row 57 when RowCount is 53, holds three right-aligned 10-point
			// signature labels in columns A, E and H. The cells to the right of each label are
			// left empty for the entries.
			cell = sheet.get_Range("A"+Convert.ToString(this.RowCount+4),"A"+Convert.ToString(this.RowCount+4));
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignRight;
			cell.Font.Size = 10;
			cell.Value2 = "单位负责人：";

			cell = sheet.get_Range("E"+Convert.ToString(this.RowCount+4),"E"+Convert.ToString(this.RowCount+4));
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignRight;
			cell.Font.Size = 10;
			cell.Value2 = "填报人：";

			cell = sheet.get_Range("H"+Convert.ToString(this.RowCount+4),"H"+Convert.ToString(this.RowCount+4));
			cell.MergeCells = true;
			cell.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignRight;
			cell.Font.Size = 10;
			cell.Value2 = "填报日期：";

		}
	}
}
