/*
 * Static helpers for the Office Web Components spreadsheet control: one points an existing sheet
 * at an XML layout file, and the other creates a new control instance.
 */
using AxMicrosoft.Office.Interop.Owc11;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using System.IO;

namespace Report
{
    public class ExcelHelper
    {
        private Excel.Application app;
        private Excel.Workbook book;
        //构造函数
        public ExcelHelper()
        {
        }

        //从文件里导入数据
        public static bool FillGridFromFile(AxSpreadsheet sheet, string file)
        {
            bool result = false;
            // Setting XMLURL makes the sheet load from that file; when the file is missing, the
            // sheet is left as it was and false is returned.
            if (File.Exists(file))
            {
                sheet.XMLURL = file;
                result = true;
            }
            else
                result = false;
            return result;
        }

        public static AxSpreadsheet CreateSheet()
        {
            // The control is created but not added to any form.
            AxSpreadsheet sheet = new AxSpreadsheet();
            return sheet;
        }
    }
}
