/*
 * Writes the fixed header block of a spreadsheet report. The constructor subscribes a handler to
 * the base form's DefineReport event. When that event fires, the handler gets the Office
 * spreadsheet control and fills in a merged, centred title over A1:N1, four right-aligned merged
 * lines in rows 2 to 5, a left-aligned line over A6:E6 and the label in A7.
 */
using System;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;

using AxMicrosoft.Office.Interop.Owc11; 

namespace Report
{
	/// <summary>
	/// 全社会运输船舶名录.
	/// </summary>
	public class AllShips : FrmReport
	{
		public AllShips()
		{
			// Without this subscription the handler below is never called.
			this.DefineReport += new Report.FrmReport.OnDefineReportEventHandler(this.AllShips_DefineReport);
		}

		private void AllShips_DefineReport(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
		{
			// One Range variable is reused, each get_Range call replacing it before that block's
			// formatting is set.
			Microsoft.Office.Interop.Owc11.Range _range = null;

			_range = sheet.get_Range("A1", "N1", Type.Missing);

			_range.MergeCells = true;
			_range.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignCenter;
			_range.Font.Size = 14;
			_range.Font.Bold =true;
			_range.Value2 = "全社会运输船舶名录";


            _range = sheet.get_Range("A2", "N2", System.Type.Missing);
			
			_range.MergeCells = true;
			_range.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignRight;
			_range.Font.Size = 12;
			_range.Value2 = "表号:交行统18表          ";

			_range = sheet.get_Range("A3", "N3", Type.Missing);
			_range.MergeCells = true;
			_range.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignRight;
			_range.Font.Size = 12;
			_range.Value2 = "制表机关:交通部          ";

			_range = sheet.get_Range("A4", "N4", Type.Missing);
			_range.MergeCells = true;
			_range.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignRight;
			_range.Font.Size = 12;
			_range.Value2 = "批准机关:国家统计局      ";

			_range = sheet.get_Range("A5", "N5", Type.Missing);
			_range.MergeCells = true;
			_range.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignRight;
			_range.Font.Size = 12;
			_range.Value2 = "批准文号:国统函[2000]55号";

			// This merge spans only A to E, so F6:N6 stay separate cells.
			_range = sheet.get_Range("A6", "E6", Type.Missing);
			_range.MergeCells = true;
			_range.HorizontalAlignment = Microsoft.Office.Interop.Owc11.XlHAlign.xlHAlignLeft;
			_range.Font.Size = 12;
			_range.Value2 = "有效期限：二年";

			// A7 is written as a single cell, with no merge or font change.
			sheet.get_Range("A7", "A7", Type.Missing).Value2 = "船舶经营人";
		}
	}
}
