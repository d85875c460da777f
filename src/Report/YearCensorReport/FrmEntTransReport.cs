/*
 * Moves a year's operating-ship summary between the inherited spreadsheet and the database for the
 * unit chosen in CSelectUnit. InitForm loads a per-year XML template, and FillGrid writes fetched
 * rows into a block of 35 rows by 32 columns. Save reads sheet rows back into a T_EntTransReport
 * dataset, one DataRow per sheet row, with ids built from unit code, year and row position. Commit
 * calls Save first and, only on success, builds a second dataset from the sheet for
 * Business.DataCommit.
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
    public class FrmEntTransReport : Report.FrmCreditReport
    {
        //否存在相应的报表
        protected override bool ExistsReport(string unit, string year )
        {
            return new BF_T_GetEntTransReport().ExsitsReport(unit, year);
        }
       
        /// <summary>
        /// 保存到数据库
        /// </summary>
        /// <returns></returns>
        protected override bool Save()
        {
            T_Common.T_EntTransReport _EntTransReport = new T_Common.T_EntTransReport();
            // Rows run from StartCell.X to 42 inclusive; with StartCell.X at 7 that gives 36 rows,
            // whose id suffixes are 1 to 36.
            for (int i = StartCell.X; i <= 42; i++)
            {                
                DataRow _Row = _EntTransReport.Tables["tbl_EntTransReport"].NewRow();
                // The parts are joined without a separator, so saving the same unit and year again
                // produces the same ids.
                string _Id = "ET" + CSelectUnit.SelectedUnit.Code + CSelectUnit.Year.ToString() + Convert.ToString(i - StartCell.X + 1);
                _Row["sId"] = _Id;
                _Row["sUnit"] = CSelectUnit.SelectedUnit.Unit;
                _Row["dDate"] = DateTime.Now.ToShortDateString();
                _Row["nYear"] = CSelectUnit.Year.ToString(); ;
                for (int j = 4; j <= 35; j++)
                {
                    // Sheet columns 4 to 35 go into the DataRow columns with the same index; empty
                    // cells are skipped and keep their default values.
                    if (((Range)Sheet.Cells[i, j]).Value2 != null) _Row[j] = ((Range)Sheet.Cells[i, j]).Value2.ToString();
                }
                _EntTransReport.Tables["tbl_EntTransReport"].Rows.Add(_Row);
            }
            return Business.SaveDataToDataBase(_EntTransReport);
        }

        /// <summary>
        /// 提交
        /// </summary>
        /// <returns></returns>
        protected override bool Commit()
        {
            if (Save())
            {
                T_Common.T_EntTransReport _EntTransReport = new T_Common.T_EntTransReport();
                // This block runs only after Save has returned true, and it reads from the fixed
                // row 7 through row 42.
                for (int i = 7; i <= 42; i++)
                {
                    DataRow _Row = _EntTransReport.Tables["tbl_EntTransReport"].NewRow();
                    string _Id = "ET" + CSelectUnit.SelectedUnit.Code + CSelectUnit.Year.ToString() + Convert.ToString(i - 7 + 1);
                    _Row["sId"] = _Id;
                    _Row["sUnit"] = CSelectUnit.SelectedUnit.Unit;
                    _Row["dDate"] = DateTime.Now.ToShortDateString();
                    _Row["nYear"] = CSelectUnit.Year.ToString(); ;
                    for (int j = 4; j <= 35; j++)
                    {
                        if (((Range)Sheet.Cells[i, j]).Value2 != null) _Row[j] = ((Range)Sheet.Cells[i, j]).Value2.ToString();
                    }
                    _EntTransReport.Tables["tbl_EntTransReport"].Rows.Add(_Row);
                }
                return Business.DataCommit(1, _EntTransReport, null);
            }
            else return false;
        }

        protected override void FillGrid(Point startPos)
        {
            int i = 0; int j = 0;

            Sheet.get_Range("A3", "AI3").Value2 = "上报单位：" + CSelectUnit.SelectedUnit.Unit;
            try
            {
                for (i = 0; i < 35; i++)
                {
                    for (j = 0; j < 32; j++)
                    {
                        // With Type "open", every sheet row comes from Tables[0], one data row
                        // each; otherwise sheet row i takes the first row of Tables[i], and an
                        // empty table blanks that sheet row.
                        if (ParameterList[0]["Type"].Value.ToString() == "open")
                        {
                            // Data column j+4 fills sheet column j+StartCell.Y, so data columns 4
                            // to 35 land in 32 consecutive sheet columns.
                            if (DataSource.Tables[0].Rows.Count > i) ((Range)Sheet.Cells[i + StartCell.X, j + StartCell.Y]).Value2 = DataSource.Tables[0].Rows[i][j + 4].ToString();
                        }
                        else
                        {
                            if (DataSource.Tables[i].Rows.Count > 0) ((Range)Sheet.Cells[i + StartCell.X, j + StartCell.Y]).Value2 = DataSource.Tables[i].Rows[0][j + 4].ToString();
                            else ((Range)Sheet.Cells[i + StartCell.X, j + StartCell.Y]).Value2 = "";
                        }
                    }
                }
            }
            catch (Exception)
            {
                // An exception stops the fill at the failing cell; cells already written keep
                // their values and nothing is shown to the user.
                string strExp = i.ToString() + " " + j.ToString();
            }
        }
      
        protected override void InitForm()
        {
            string year = CSelectUnit.Year;
            // The year appears in both the folder name and the file name; if the file is missing,
            // the sheet is left unchanged.
            string path = Application.StartupPath + "\\Reports\\" + year + "年审表格\\营运船舶汇总" + year + ".xml";
            if (System.IO.File.Exists(path))
            Sheet.XMLURL = path;
        }
    }
}
