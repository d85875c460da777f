/*
 * Moves a year's fleet-capacity summary between the inherited spreadsheet and the database for the
 * unit chosen in CSelectUnit. FillGrid lists owned ships from Tables[1] and then attached ships
 * from Tables[0], numbering and bordering each row, and it stores the total in RowCount. Save and
 * Commit read that many sheet rows, starting at row 7, into a T_EntTransScaleReport dataset. The
 * ids are built from unit code, year and position. Commit calls Save first and builds a fresh
 * dataset for Business.DataCommit only if the save succeeded.
 */
using System;
using System.Data;
using System.Drawing;
using Microsoft.Office.Interop.Owc11;

using System.Windows.Forms;

using P_Public;
using P_Common;

using T_Common;
using T_BusinessFacade;


namespace Report.YearCensorReport
{
    /// <summary>
    /// 船舶情况信息登记表窗体
    /// </summary>
    public class FrmEntTransScaleReport : Report.FrmCreditReport
    {
         //否存在相应的报表
        protected override bool ExistsReport(string unit, string year)
        {
            return new BF_T_GetEntTransScaleReport().ExsitsReport(unit, year);
        }
 
        /// <summary>
        /// 保存到数据库
        /// </summary>
        /// <returns></returns>
        protected override bool Save()
        {
            T_Common.T_EntTransScaleReport _EntTransScaleReport = new T_Common.T_EntTransScaleReport();
            // RowCount is set by FillGrid, so FillGrid must run first. With RowCount 3, rows 7
            // to 9 are read, giving ids ending 1 to 3.
            for (int i = 7; i < 7+RowCount; i++)
            {
                DataRow _Row = _EntTransScaleReport.Tables["tbl_EntTransScaleReport"].NewRow();
                // The suffix counts from 1 at sheet row 7, so each row's id is unique within one
                // unit and year.
                string _Id = "ES" + CSelectUnit.SelectedUnit.Code + CSelectUnit.Year.ToString() + Convert.ToString(i - 7 + 1);
                _Row["sId"] = _Id;
                _Row["sUnit"] = CSelectUnit.SelectedUnit.Unit;
                _Row["dDate"] = DateTime.Now.ToShortDateString();
                _Row["nYear"] = CSelectUnit.Year.ToString(); ;
                // Column 1 holds the sequence number written by FillGrid and is not saved; sheet
                // columns 2 to 34 map to DataRow columns 4 to 36, for example column 2 to 4 and
                // column 34 to 36.
                for (int j = 2; j <= 34; j++)
                {
                    if (((Range)Sheet.Cells[i, j]).Value2 != null) _Row[j-2+4] = ((Range)Sheet.Cells[i, j]).Value2.ToString();
                }

                _EntTransScaleReport.Tables["tbl_EntTransScaleReport"].Rows.Add(_Row);
            }
            return Business.SaveDataToDataBase(_EntTransScaleReport);
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <returns></returns>
        protected override bool Commit()
        {
            // If Save fails, Commit returns false and nothing is committed.
            if (Save())
            {
                T_Common.T_EntTransScaleReport _EntTransScaleReport = new T_Common.T_EntTransScaleReport();
                // This reads the same rows and columns as Save, so RowCount must still hold the
                // value set by FillGrid.
                for (int i =7; i < 7+RowCount; i++)
                {
                    DataRow _Row = _EntTransScaleReport.Tables["tbl_EntTransScaleReport"].NewRow();
                    string _Id = "ES" + CSelectUnit.SelectedUnit.Code + CSelectUnit.Year.ToString() + Convert.ToString(i - 7 + 1);
                    _Row["sId"] = _Id;
                    _Row["sUnit"] = CSelectUnit.SelectedUnit.Unit;
                    _Row["dDate"] = DateTime.Now.ToShortDateString();
                    _Row["nYear"] = CSelectUnit.Year.ToString(); ;
                    for (int j = 2; j <= 34; j++)
                        if (((Range)Sheet.Cells[i, j]).Value2 != null) _Row[j-2+4] = ((Range)Sheet.Cells[i, j]).Value2.ToString();
                
                    _EntTransScaleReport.Tables["tbl_EntTransScaleReport"].Rows.Add(_Row);
                }
                return Business.DataCommit(1, _EntTransScaleReport, null);
            }
            else return false;
        }

        /// <summary>
        /// 列表外围加两线条，序号
        /// </summary>
        /// <param name="startPos"></param>
        protected override void FillGrid(Point startPos)
        {
            int i = 0; int j = 0;
            // The unit row spans A3 to AH3, matching the 34 sheet columns that the loops below
            // fill.
            Sheet.get_Range("A3", "AH3").Value2 = "上报单位：" + CSelectUnit.SelectedUnit.Unit;

                //自有船舶
                for (i = 0; i <= DataSource.Tables[1].Rows.Count - 1; i++)
                {                    
                    // Column 1 gets a 1-based sequence number; columns 2 to 34 take data columns 4
                    // to 36, the same mapping that Save reads back.
                    for (j = 1; j <= 34; j++)
                    {
                        if (j == 1) ((Range)Sheet.Cells[i + StartCell.X, j]).Value2 = Convert.ToString(i + 1);
                        else ((Range)Sheet.Cells[i + StartCell.X, j]).Value2 = DataSource.Tables[1].Rows[i][j - 2 + 4].ToString();
                        ((Range)Sheet.Cells[i + StartCell.X, j]).Borders.LineStyle = XlLineStyle.xlContinuous;
                    }
                }
                //挂靠船舶, in the rows below the owned ships
                int offset = DataSource.Tables[1].Rows.Count;
                for (i = 0; i <= DataSource.Tables[0].Rows.Count - 1; i++)
                {
                    for (j = 1; j <= 34; j++)
                    {
                        // Numbering restarts at 1 for the attached block; with 3 owned and 2
                        // attached ships, the sequence column reads 1, 2, 3, 1, 2 and RowCount
                        // becomes 5.
                        if (j == 1) ((Range)Sheet.Cells[offset + i + StartCell.X, j]).Value2 = Convert.ToString(i + 1);
                        else((Range)Sheet.Cells[offset + i + StartCell.X, j]).Value2 = DataSource.Tables[0].Rows[i][j - 2 + 4].ToString();
                        ((Range)Sheet.Cells[offset + i + StartCell.X, j]).Borders.LineStyle = XlLineStyle.xlContinuous;
                    }
                }
            // This total limits how many rows Save and Commit read, so a later refill with fewer
            // ships shortens what they save.
            RowCount = DataSource.Tables[0].Rows.Count + DataSource.Tables[1].Rows.Count;
        }
      
        /// <summary>
        /// 初始化窗体
        /// </summary>
        protected override void InitForm()
        {
            // The year appears in both the folder name and the file name; if the file is absent,
            // the sheet keeps its current content.
            string year = CSelectUnit.Year;
            string path = Application.StartupPath + "\\Reports\\" + year + "年审表格\\运力汇总" + year + ".xml";
            if (System.IO.File.Exists(path))
            Sheet.XMLURL = path;
        }
    }
}
