/*
 * Shows, edits and stores a yearly summary sheet for one unit, kept as twenty rows per year and
 * unit in tbl_CreditCollect. A query picks a year and unit through YearSelector, stores them in
 * the year, entCode and entName fields, and fills the sheet. Save, Commit and import all write
 * under whatever those fields last held, which before any query or import is year 0 and an empty
 * code. When the configured enterprise code is "01", the query only opens a stored XML copy of the
 * sheet, and an import button is added that reads an xls or xml file into a hidden sheet and saves
 * it. Save writes to the local connection and Commit to a remote one, both through SaveData, which
 * deletes and re-inserts the records in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using P_Common;
using msdatasrc;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Owc11;
using AxMicrosoft.Office.Interop.Owc11;
using System.IO;
using System.Reflection;
namespace Report.YearCensorReport
{
    public class CreditCollect : FrmReport
    {
        /// <summary>
        /// Year, code and name of the unit last chosen by a query or import; SaveData writes every
        /// record under these, whichever connection it uses.
        /// </summary>
        private int year;
        /// <summary>
        /// Filled by the query and read only to place values on the sheet; SaveData builds its own
        /// set instead.
        /// </summary>
        private DataSetCreditCollect dataSource = new DataSetCreditCollect();
        private string entCode = "";
        private string entName = "";

        public CreditCollect()
        {
            this.DefineReport += new FrmReport.OnDefineReportEventHandler(this.CreditCollect_DefineReport);
            // The configured enterprise code picks the query handler: with "01" it opens a stored
            // sheet file, otherwise it loads records from the database. The import button below is
            // added on the same condition.
            if (P_Common.GM_P_Configuration.gclsEnterprise.Code == "01")
                this.Query += new FrmReport.OnQueryEventHandler(this.CreditCollect_QueryTemp);
            else
                this.Query += new FrmReport.OnQueryEventHandler(this.CreditCollect_Query);
            this.Save += new FrmReport.OnSaveEventHandler(this.CreditCollect_Save);
            this.Commit += new FrmReport.OnCommitEventHandler(this.CreditCollect_Commit);

            if (P_Common.GM_P_Configuration.gclsEnterprise.Code == "01")
            {
                ToolBarButton btnImport = new ToolBarButton("导入");
                btnImport.ImageIndex = 1;
                this.toolBar.Buttons.Add(btnImport);
                this.toolBar.ButtonClick += new ToolBarButtonClickEventHandler(toolBar_ButtonClick);
            }

        }

        private void toolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Buttons are told apart by their label text, so this text must match the label given
            // in the constructor.
            if (e.Button.Text == "导入")
                this.ImportReport();
        }


        // Methods
        private void CreditCollect_DefineReport(AxSpreadsheet sheet)
        {
            this.ShowCommit = true;
            // The empty layout comes from an XML file in the program's folder; the query handlers
            // and SaveData use fixed rows and columns of it, so its layout must match theirs.
            ExcelHelper.FillGridFromFile(sheet, Application.StartupPath + "\\年度核查情况汇总表.xml");
            sheet.DisplayGridlines = false;
            sheet.DisplayOfficeLogo = false;
            sheet.DisplayToolbar = false;
            sheet.DisplayColumnHeadings = true;
            sheet.DisplayRowHeadings = true;
            this.btnSave.Visible = false;
            this.btnCommit.Visible = false;
        }

        private void CreditCollect_QueryTemp(AxSpreadsheet sheet)
        {
            YearSelector selector = new YearSelector();
            selector.StartPosition = FormStartPosition.CenterScreen;
            selector.ShowDialog();
            // When the selector returns no unit data, the sheet is left as it was.
            if (selector.EntData == null)
                return;
            string strYear = selector.Year.ToString();

            // The file is looked up under the startup path as
            // Reports\<year>年审表格\年度核查情况汇总表<year>.xml, with the chosen year in both places.
            string fileName = Application.StartupPath + "\\Reports\\" + strYear + "年审表格\\年度核查情况汇总表" + strYear + ".xml";

            // With no file for that year the sheet keeps what it showed. The year and unit fields
            // are not set here, so a later save uses whatever they held before.
            if (File.Exists(fileName))
            {
                sheet.XMLURL = fileName;
            }
        }


        private void CreditCollect_Query(AxSpreadsheet sheet)
        {
            YearSelector selector = new YearSelector();
            selector.StartPosition = FormStartPosition.CenterScreen;
            selector.ShowDialog();
            if (selector.EntData == null)
                return;
            this.year = selector.Year;
            this.entCode = selector.EntData["sCode"].ToString();
            this.entName = selector.EntData["sUnit"].ToString();
            // Saving and committing are offered only when the chosen unit is the configured
            // enterprise itself.
            this.ShowSave = selector.EntData["sCode"].ToString() == P_Common.GM_P_Configuration.gclsEnterprise.Code;
            this.ShowCommit = selector.EntData["sCode"].ToString() == P_Common.GM_P_Configuration.gclsEnterprise.Code;
            // Single quotes in the code are doubled so the code is read as one quoted text value;
            // the year is an int and needs no quoting.
            string strSql = "select * from tbl_CreditCollect where nYear=" + selector.Year.ToString() + " and sCode='" + selector.EntData["sCode"].ToString().Replace("'", "''") + "' order by nIndex";
            P_DataAccess.DA_P_DataAccess da = new P_DataAccess.DA_P_DataAccess();
            try
            {
                // Cleared first so records from an earlier query do not mix with this one.
                this.dataSource.Clear();
                da.ExecuteQuery(P_Common.GM_P_Configuration.gstrConnectionString, this.dataSource, this.dataSource.Tables[0].TableName, strSql);
                sheet.get_Range("A1", "K1").Value2 = "( " + selector.Year.ToString() + " )年年度核查情况汇总表";
                sheet.get_Range("A2", "K2").Value2 = "填报单位：" + selector.EntData["sUnit"].ToString();
                // Every data cell is blanked first, so a unit with fewer stored records does not
                // show figures left from the previous query. Rows 5 to 12 use only columns 4, 6, 8
                // and 10; rows 16 to 27 use columns 4 to 11.
                for (int sheetRow = 5; sheetRow <= 12; sheetRow++)
                {
                    sheet.Cells[sheetRow, 4].Value2 = "";
                    sheet.Cells[sheetRow, 6].Value2 = "";
                    sheet.Cells[sheetRow, 8].Value2 = "";
                    sheet.Cells[sheetRow, 10].Value2 = "";
                }
                for (int sheetRow = 16; sheetRow <= 27; sheetRow++)
                {
                    sheet.Cells[sheetRow, 4].Value2 = "";
                    sheet.Cells[sheetRow, 5].Value2 = "";
                    sheet.Cells[sheetRow, 6].Value2 = "";
                    sheet.Cells[sheetRow, 7].Value2 = "";
                    sheet.Cells[sheetRow, 8].Value2 = "";
                    sheet.Cells[sheetRow, 9].Value2 = "";
                    sheet.Cells[sheetRow, 10].Value2 = "";
                    sheet.Cells[sheetRow, 11].Value2 = "";
                }
                // nIndex is the sheet row itself. Example: a record with nIndex 7 writes nItem1,
                // nItem3, nItem5 and nItem7 to D7, F7, H7 and J7; one with nIndex 20 writes all
                // eight items to D20 through K20.
                foreach (DataRow row in this.dataSource.Tables[0].Rows)
                {
                    if (Convert.ToInt32(row["nIndex"]) <= 12)
                    {
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 4].Value2 = row["nItem1"].ToString();
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 6].Value2 = row["nItem3"].ToString();
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 8].Value2 = row["nItem5"].ToString();
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 10].Value2 = row["nItem7"].ToString();
                    }
                    else
                    {
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 4].Value2 = row["nItem1"].ToString();
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 5].Value2 = row["nItem2"].ToString();
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 6].Value2 = row["nItem3"].ToString();
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 7].Value2 = row["nItem4"].ToString();
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 8].Value2 = row["nItem5"].ToString();
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 9].Value2 = row["nItem6"].ToString();
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 10].Value2 = row["nItem7"].ToString();
                        sheet.Cells[Convert.ToInt32(row["nIndex"]), 11].Value2 = row["nItem8"].ToString();
                    }
                }
            }
            finally
            {
                // Exceptions from the query or the sheet are not caught here; the data access
                // object is still released.
                if (da != null)
                    da.Dispose();
            }
        }

        private void CreditCollect_Save(AxSpreadsheet sheet)
        {
            // SaveData shows its own message for a conversion or insert error before this one
            // reports the failure.
            if (this.SaveData(P_Common.GM_P_Configuration.gstrConnectionString, sheet))
                MessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            else
                MessageBox.Show("保存失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        private void CreditCollect_Commit(AxSpreadsheet sheet)
        {
            string strConn = "";
            using (P_BusinessFacade.BF_P_Basic basicSvr = new P_BusinessFacade.BF_P_Basic())
            {
                // The remote connection string is built from the server data the facade returns;
                // the facade is disposed before saving, as only the string is needed afterwards.
                DataSet dsServer = basicSvr.GetServer(1);
                strConn = basicSvr.SetRemoteConnectionString(dsServer, 0);
            }
            // Uses the same year and unit fields as Save, so the records sent are those of the
            // last query or import.
            if (this.SaveData(strConn, sheet))
                MessageBox.Show("上报成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            else
                MessageBox.Show("上报失败！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Reads rows 5 to 12 and 16 to 27 of the sheet and replaces the records for this year and
        /// unit at conn. Returns false if the connection, the delete, a conversion or the insert
        /// fails, and then the stored records stay as they were.
        /// </summary>
        private bool SaveData(string conn, AxSpreadsheet sheet)
        {
            sheet.get_Range("A1", "K1").Select();
            // All rows for this year and unit are removed first, so saving again replaces the
            // figures instead of adding to them. If the delete fails, nothing is inserted and
            // false is returned. The delete and the inserts run in one transaction, committed
            // after the last insert; disposing da rolls back one that failed.
            string strSQL = "delete from tbl_CreditCollect where nyear=" + this.year.ToString() + " and scode='" + this.entCode.Replace("'", "''") + "'";
            P_DataAccess.DA_P_DataAccess da = new P_DataAccess.DA_P_DataAccess();
            try
            {
                da.BeginTransaction(conn);
                if (!da.ExecuteCommand(conn, strSQL))
                    return false;
                // A fresh set, not the field the query fills, so the rows inserted are exactly the
                // twenty read from the sheet: eight for rows 5 to 12 and twelve for rows 16 to 27.
                DataSetCreditCollect dataSource = new DataSetCreditCollect();
                try
                {
                    for (int sheetRow = 5; sheetRow <= 12; sheetRow++)
                    {
                        DataRow record = dataSource.Tables[0].NewRow();
                        record["nYear"] = this.year;
                        record["sCode"] = this.entCode;
                        record["sUnit"] = this.entName;
                        record["nIndex"] = sheetRow;
                        // An empty cell reads as null and is stored as 0. Convert.ToInt32 rounds a
                        // fraction to the nearest even whole number, so 2.5 is stored as 2 and 3.5
                        // as 4. Text that is not a number throws, and the catch below shows it and
                        // returns false, which rolls back the delete.
                        record["nItem1"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 4].Value2 == null ? 0 : Convert.ToInt32(sheet.Cells[Convert.ToInt32(record["nIndex"]), 4].Value2);
                        // Columns 5, 7, 9 and 11 are not read for these rows; the even items are
                        // stored as 0, matching the cells the query leaves unused there.
                        record["nItem2"] = 0;
                        record["nItem3"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 6].Value2 == null ? 0 : Convert.ToInt32(sheet.Cells[Convert.ToInt32(record["nIndex"]), 6].Value2);
                        record["nItem4"] = 0;
                        record["nItem5"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 8].Value2 == null ? 0 : Convert.ToInt32(sheet.Cells[Convert.ToInt32(record["nIndex"]), 8].Value2);
                        record["nItem6"] = 0;
                        record["nItem7"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 10].Value2 == null ? 0 : Convert.ToInt32(sheet.Cells[Convert.ToInt32(record["nIndex"]), 10].Value2);
                        record["nItem8"] = 0;
                        dataSource.Tables[0].Rows.Add(record);
                    }
                    for (int sheetRow = 16; sheetRow <= 27; sheetRow++)
                    {
                        DataRow record = dataSource.Tables[0].NewRow();
                        record["nYear"] = this.year;
                        record["sCode"] = this.entCode;
                        record["sUnit"] = this.entName;
                        record["nIndex"] = sheetRow;
                        record["nItem1"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 4].Value2 == null ? 0 : Convert.ToInt32(sheet.Cells[Convert.ToInt32(record["nIndex"]), 4].Value2);
                        // Even items in these rows are read as doubles and keep their fractions,
                        // so 1.25 is stored as 1.25, while odd items are rounded as in the rows
                        // above.
                        record["nItem2"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 5].Value2 == null ? 0.0 : Convert.ToDouble(sheet.Cells[Convert.ToInt32(record["nIndex"]), 5].Value2);
                        record["nItem3"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 6].Value2 == null ? 0 : Convert.ToInt32(sheet.Cells[Convert.ToInt32(record["nIndex"]), 6].Value2);
                        record["nItem4"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 7].Value2 == null ? 0.0 : Convert.ToDouble(sheet.Cells[Convert.ToInt32(record["nIndex"]), 7].Value2);
                        record["nItem5"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 8].Value2 == null ? 0 : Convert.ToInt32(sheet.Cells[Convert.ToInt32(record["nIndex"]), 8].Value2);
                        record["nItem6"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 9].Value2 == null ? 0.0 : Convert.ToDouble(sheet.Cells[Convert.ToInt32(record["nIndex"]), 9].Value2);
                        record["nItem7"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 10].Value2 == null ? 0 : Convert.ToInt32(sheet.Cells[Convert.ToInt32(record["nIndex"]), 10].Value2);
                        record["nItem8"] = sheet.Cells[Convert.ToInt32(record["nIndex"]), 11].Value2 == null ? 0.0 : Convert.ToDouble(sheet.Cells[Convert.ToInt32(record["nIndex"]), 11].Value2);
                        dataSource.Tables[0].Rows.Add(record);
                    }
                    // Inserts the built rows into the table of the same name. A false result
                    // returns before Commit, leaving the transaction open for the dispose below.
                    if (!da.ExecuteCommand(conn, dataSource, new string[1]
          {
          dataSource.Tables[0].TableName
          }))
                        return false;
                    da.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    // Shows the actual conversion or insert error, since the caller's message only
                    // says that saving failed.
                    MessageBox.Show(ex.Message);
                    return false;
                }
                finally
                {
                    if (dataSource != null)
                        dataSource.Dispose();
                }
            }
            catch (Exception)
            {
                // The connection could not be opened: a failed save, as when the delete fails.
                return false;
            }
            finally
            {
                if (da != null)
                    da.Dispose();
            }
        }

        private void ImportReport()
        {
            YearSelector selector = new YearSelector();
            selector.StartPosition = FormStartPosition.CenterScreen;
            selector.ShowDialog();
            if (selector.EntData == null)
                return;
            // The chosen year and unit are stored before the file is read, because SaveData takes
            // them from these fields, not from the file.
            this.year = selector.Year;
            this.entCode = selector.EntData["sCode"].ToString();
            this.entName = selector.EntData["sUnit"].ToString();


            OpenFileDialog openFile = new OpenFileDialog();
            // One file: every import replaces the records of the one year and unit chosen above.
            openFile.Multiselect = false;
            openFile.Filter = "Excel|*.xls|XML|*.xml";
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                // The last three letters, case ignored, pick the loader: "Book.XLS" goes to
                // LoadExcel, "data.xml" to LoadXml, and any other ending does nothing.
                if (openFile.FileName.Substring(openFile.FileName.Length - 3, 3).ToLower() == "xls")
                {
                    this.LoadExcel(openFile.FileName);
                }
                else if (openFile.FileName.Substring(openFile.FileName.Length - 3, 3).ToLower() == "xml")
                {
                    this.LoadXml(openFile.FileName);
                }


            }
        }

        private bool LoadExcel(String file)
        {
            string fileXML = "";
            try
            {
                // Excel converts the workbook to XML Spreadsheet format, which the spreadsheet
                // control can then load.
                Excel.Application excelApp = new Excel.ApplicationClass();

                Excel.Workbook book = excelApp.Workbooks.Add(file);
                excelApp.Visible = false;       //是否看到整个创建过程 
                // The extension is swapped and the dot kept, so "C:\in\sheet.xls" becomes
                // "C:\in\sheet.xml", beside the source file.
                fileXML = file.Remove(file.Length - 3, 3)+"xml";

                object missing = System.Reflection.Missing.Value;
                excelApp.Workbooks[1].SaveAs(fileXML, Excel.XlFileFormat.xlXMLSpreadsheet, missing, missing, missing, missing,
                        Excel.XlSaveAsAccessMode.xlNoChange, missing, missing, missing, missing, missing);
                excelApp.Quit();

                if (excelApp != null)
                {
                    // After Quit, the reference is dropped and its generation collected so the
                    // runtime wrapper around Excel can be reclaimed without waiting.
                    int generation = GC.GetGeneration(excelApp);
                    excelApp = null;
                    GC.Collect(generation);
                }
            }
            catch (Exception ex)
            {
                // Any Excel failure ends the import here, before LoadXml, so the database is not
                // touched.
                MessageBox.Show(ex.Message);
                return false;
            }

            // The converted XML file is loaded and saved like a directly chosen one, and it stays
            // on disk afterwards.
            return LoadXml(fileXML);
        }

        private bool LoadXml(String file)
        {
            // A spreadsheet control that is never placed on the form reads the file; it is created
            // first, as its properties need the created control. Its cells must follow the same
            // row and column layout that SaveData reads.
            AxSpreadsheet sheet = new AxSpreadsheet();
            bool result = false;
            try
            {
                sheet.CreateControl();
                sheet.XMLURL = file;
                // SaveData reads this hidden sheet exactly as it reads the form's sheet, using the
                // year and unit that ImportReport set.
                result = SaveData(P_Common.GM_P_Configuration.gstrConnectionString, sheet);
            }
            catch (Exception ex)
            {
                // Only errors thrown outside SaveData's own handlers reach here, such as failing
                // to create the control or to load the file; result then stays false.
                MessageBox.Show(file + "导入失败！" + "\r\n\r\n" + ex.Message);
            }
            finally
            {
                // Disposed whether or not the load succeeded, since the control is never placed on
                // a form that would release it.
                sheet.Dispose();
            }
            return result;
        }

    }







}
