/*
 * Fills a grid with the rows of table T_JD, under a three-row header whose column captions are
 * looked up in table T_JD_EXP. Resources supplies the localized header text. Exporter.T_NODE runs
 * both queries, sizes the grid, writes the header rows and then the data rows, and finally
 * autosizes the grid.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;

using UUGrid;
using UUGrid.Cells;
using UUGrid.Cells.Real;
using UUGrid.Cells.Views;

using VELSANOR.ElectricNetwork;

namespace VELSANOR.Report
{
	/// <summary>
	/// Reads localized strings from the Report resources.
	/// </summary>
	public class Resources 
	{
		#region Constructors

		public Resources()
		{}

		#endregion

		#region Public Methods

		public static string GetString(string name)
		{
			System.Reflection.Assembly assembly = typeof(Resources).Assembly;
			string baseName = "Report.Resources.Report";
			// A new ResourceManager is built on every call, and GetString returns null when the
			// name is not in the resources.
			System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager(baseName, assembly);
			return resourceManager.GetString(name);
		}

		#endregion
	}

	/// <summary>
	/// Summary description for Grid Exporter.
	/// </summary>
	public class Exporter
	{
		#region Constructors

		public Exporter()
		{}

		#endregion

		#region Private Class

		/// <summary>
		/// Column header cell with bold 10-point sans-serif centred text; resizing and automatic
		/// sorting are turned off.
		/// </summary>
		private class Header : UUGrid.Cells.Real.ColumnHeader
		{
			#region Constructors

			public Header(object value) : base(value)
			{
				UUGrid.Cells.Views.ColumnHeader cell = new UUGrid.Cells.Views.ColumnHeader();
				cell.Font = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
				cell.TextAlignment = UUGrid.Drawing.ContentAlignment.MiddleCenter;
				this.View = cell;

				this.ResizeEnabled = false;
				this.AutomaticSortEnabled = false;
			}

			#endregion
		}

		#endregion

		#region Public Methods

		public void T_NODE(ref Grid grid1,PowerNetworkAttribute Database)
		{
			DataTable dt = new DataTable();

			dt = Database.ExecuteSqlQueryDB("select * from T_JD");
			// Three header rows plus one row per record, and six columns to match the six fields
			// listed below.
			grid1.Redim(dt.Rows.Count + 3, 6);
			grid1.FixedRows = 3;
			#region 标头
			// Top header band: columns 0–3 share one caption and columns 4–5 share another.
			grid1[0,0] = new Header(Resources.GetString("Exporter_Text1"));
			grid1[0,0].ColumnSpan = 4;
			grid1[0,4] = new Header(Resources.GetString("Exporter_Text2"));
			grid1[0,4].ColumnSpan = 2;
			#endregion
			#region Hash表
			DataTable captionTable = new DataTable();
			captionTable = Database.ExecuteSqlQueryDB("select * from T_JD_EXP");
			Hashtable ht = new Hashtable();

			for(int i = 0;i<captionTable.Rows.Count;i++)
			{
				// Keys are upper-cased so that the lookups below, which upper-case the field name,
				// ignore case; a repeated F_NAME makes Hashtable.Add throw.
				ht.Add(captionTable.Rows[i]["F_NAME"].ToString().ToUpper(),captionTable.Rows[i]["F_CNAME"].ToString());
			}
			#endregion
			#region 标题行
			string fieldList = "F_ID,F_MCH,F_SHFXSH,F_YHID,F_X,F_Y";
			string[] fields;
			fields = fieldList.Split(',');
			for(int i = 0;i<fields.Length ;i++)
			{
				// Columns 4 and 5 share one caption spanning both in row 1, and each has its own
				// caption in row 2. Every other column's caption spans rows 1–2. A field missing
				// from ht gives null, and ToString then throws.
				if(i == 4)
				{
					grid1[1,i] = new Header(Resources.GetString("Exporter_Text3"));
					grid1[1,i].ColumnSpan = 2;
					grid1[2,i] = new Header(ht[fields[i].ToUpper()].ToString());
				}
				else if(i == 5)
				{
					grid1[2,i] = new Header(ht[fields[i].ToUpper()].ToString());
				}
				else
				{
					grid1[1,i] = new Header(ht[fields[i].ToUpper()].ToString());
					grid1[1,i].RowSpan = 2;
				}
			}
			#endregion
			// Grid row i shows record i-3, so grid row 3 holds the first record.
			for(int i = 3;i<dt.Rows.Count + 3;i++)
			{
				grid1[i,0] = new UUGrid.Cells.Real.Cell(dt.Rows[i-3]["F_ID"].ToString(),typeof(string));
				grid1[i,1] = new UUGrid.Cells.Real.Cell(dt.Rows[i-3]["F_MCH"].ToString(),typeof(string));
				grid1[i,2] = new UUGrid.Cells.Real.Cell(dt.Rows[i-3]["F_SHFXSH"].ToString(),typeof(string));
				grid1[i,3] = new UUGrid.Cells.Real.Cell(dt.Rows[i-3]["F_YHID"].ToString(),typeof(string));
				grid1[i,4] = new UUGrid.Cells.Real.Cell(dt.Rows[i-3]["F_X"].ToString(),typeof(string));
				grid1[i,5] = new UUGrid.Cells.Real.Cell(dt.Rows[i-3]["F_Y"].ToString(),typeof(string));
			}
			grid1.AutoSize();
		}
		#endregion
	}
}
