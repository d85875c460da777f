/*
 * Fills, saves and commits a yearly enterprise operation report in a spreadsheet grid, overriding
 * hooks of FrmCreditReport. FillGrid writes both data source tables into the sheet starting at row
 * StartCell.X and sets RowCount. Save and Commit then use RowCount to read sheet rows back,
 * starting at sheet row 6, into one T_EntOperationReport row each. Commit saves first and submits
 * only when Save returns true.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;

namespace Report.YearCensorReport
{
	public class FrmOperationReport	: FrmCreditReport
	{
		#region ------------- 重载的基类方法 ---------------
		protected override bool ExistsReport(string unit, string year)
		{
			return new T_BusinessFacade.BF_T_GetEntOperationReport().ExsitsReport(unit,year);
		}

		protected override bool Save()
		{
			T_Common.T_EntOperationReport ds = new T_Common.T_EntOperationReport();
			DataRow dr;
			string rid;
			// Reads rows 6 through 5 + RowCount, so a RowCount of 3 reads rows 6, 7 and 8.
			for (int i = 6; i < 6 + RowCount; i++)
			{
				dr = ds.tbl_EntOperationReport.NewRow(); 
				// The id is "EO", then the unit code, the year and the 1-based row number, so
				// sheet row 6 gets suffix 1.
				rid = "EO"+CSelectUnit.SelectedUnit.Code+CSelectUnit.Year.ToString()+Convert.ToString(i - 6 + 1);
				dr["sId"] = rid;
				dr["sUnit"] = CSelectUnit.SelectedUnit.Unit;
				dr["dDate"] = System.DateTime.Now.ToShortDateString();
				dr["nYear"] = CSelectUnit.Year.ToString();
				// Sheet columns 2 to 20 go to data columns 4 to 22, so column 2 becomes data
				// column 4. Empty cells leave their column unset.
				for(int j = 2; j <= 20; j++)			
					if (Sheet.Cells[i, j].Value2 != null)  dr[j-2+4] = Sheet.Cells[i, j].Value2.ToString();
				ds.tbl_EntOperationReport.Rows.Add(dr);

			}
			return Business.SaveDataToDataBase(ds);
		}

		protected override bool Commit()
		{
			if(this.Save())
			{
				DataRow dr;
				string rid;
				T_Common.T_EntOperationReport ds = new T_Common.T_EntOperationReport();
				// After a successful save, the rows are rebuilt from the sheet in the same way and
				// handed to DataCommit.
				for (int i = 6; i < 6 + RowCount; i++)
				{
					dr = ds.tbl_EntOperationReport.NewRow(); 
					rid = "EO"+CSelectUnit.SelectedUnit.Code+CSelectUnit.Year.ToString()+Convert.ToString(i - 6 + 1);
					dr["sId"] = rid;
					dr["sUnit"] = CSelectUnit.SelectedUnit.Unit;
					dr["dDate"] = System.DateTime.Now.ToShortDateString();
					dr["nYear"] = CSelectUnit.Year.ToString();
					for(int j = 2; j <= 20; j++)			
						if (Sheet.Cells[i, j].Value2 != null)  dr[j-2+4] = Sheet.Cells[i, j].Value2.ToString();
					ds.tbl_EntOperationReport.Rows.Add(dr);

				}
				return Business.DataCommit(1, ds, null);
			}
			else
				return false;
		}

		/// <summary>
		/// 将数据源的数据填入指定数据列
		/// </summary>
		protected override void  FillGrid(Point startPos)
		{
			int indexI = 0;
			int indexJ = 0;
		
			Sheet.get_Range("A3","T3").Value2 = "上报单位："+CSelectUnit.SelectedUnit.Unit;
			for (indexI = 0; indexI <= DataSource.Tables[1].Rows.Count-1; indexI++)
			{

				for (indexJ = 1; indexJ <= 20; indexJ++)
				{
					// Column 1 holds a running number. Column indexJ takes data column indexJ + 2,
					// so sheet column 2 reads data column 4.
					if (indexJ == 1)  Sheet.Cells[indexI + StartCell.X, indexJ].Value2 = Convert.ToString(indexI+1);
					else Sheet.Cells[indexI + StartCell.X, indexJ].Value2 = DataSource.Tables[1].Rows[indexI][indexJ - 2+4].ToString();
					Sheet.Cells[indexI + StartCell.X, indexJ].Borders.LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlContinuous;
				}
			}
			// Tables[0] is written in the rows below those of Tables[1].
			int offset = DataSource.Tables[1].Rows.Count;
			for (indexI = 0; indexI <= DataSource.Tables[0].Rows.Count-1; indexI++)
			{

				for (indexJ = 1; indexJ <= 20; indexJ++)
				{
					// Numbering restarts at 1 for the Tables[0] rows.
					if (indexJ == 1)   Sheet.Cells[offset + indexI + StartCell.X, indexJ].Value2 = Convert.ToString(indexI+1);
					else Sheet.Cells[offset + indexI + StartCell.X, indexJ].Value2 = DataSource.Tables[0].Rows[indexI][indexJ - 2+4].ToString();
					Sheet.Cells[offset + indexI + StartCell.X, indexJ].Borders.LineStyle = Microsoft.Office.Interop.Owc11.XlLineStyle.xlContinuous;
				}
			}	
			// RowCount counts the rows of both tables, so Save and Commit read back as many rows
			// as were written here.
			RowCount = DataSource.Tables[0].Rows.Count+DataSource.Tables[1].Rows.Count;
		}

		/// <summary>
		/// 由派生类重写的用来初始化窗体外观
		/// </summary>
		protected override void InitForm()
		{
			string year = CSelectUnit.Year;
			// The template path depends on the selected year. If the file is missing, XMLURL is
			// left unchanged.
			string path =Application.StartupPath+"\\Reports\\"+year+"年审表格\\报长航局企业年审表"+year+".xml";
			if(File.Exists(path))
				Sheet.XMLURL=path;
		}

		#endregion
	}
}
