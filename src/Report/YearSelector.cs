using System;
using System.Data;
using System.Windows.Forms;

namespace Report
{
	/// <summary>
	/// 选择年份: asks for the report year and unit. EntData is the chosen unit's row (sCode, sUnit),
	/// or null when the dialog was closed without a choice. The unit offered is the one that is
	/// logged in (GM_P_Configuration.gclsEnterprise).
	/// </summary>
	public class YearSelector : Form
	{
		private NumericUpDown numYear;
		private ComboBox cboUnit;
		private Button btnOK;
		private DataTable units = new DataTable("tbl_Unit");
		private DataRow entData = null;

		public YearSelector()
		{
			numYear = new NumericUpDown();
			cboUnit = new ComboBox();
			btnOK = new Button();
			numYear.SetBounds(20, 20, 70, 20);
			numYear.Minimum = 1990;
			numYear.Maximum = 2100;
			numYear.Value = DateTime.Today.Year;
			Label lblYear = new Label();
			lblYear.SetBounds(92, 23, 20, 20);
			lblYear.Text = "年";
			units.Columns.Add("sCode", typeof(string));
			units.Columns.Add("sUnit", typeof(string));
			units.Rows.Add(P_Common.GM_P_Configuration.gclsEnterprise.Code, P_Common.GM_P_Configuration.gclsEnterprise.Unit);
			cboUnit.SetBounds(20, 50, 185, 20);
			cboUnit.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (DataRow row in units.Rows)
				cboUnit.Items.Add(row["sUnit"]);
			cboUnit.SelectedIndex = 0;
			btnOK.SetBounds(75, 90, 75, 25);
			btnOK.Text = "确定";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Click += delegate { entData = units.Rows[cboUnit.SelectedIndex]; };
			this.Controls.AddRange(new Control[] { numYear, lblYear, cboUnit, btnOK });
			this.AcceptButton = btnOK;
			this.ClientSize = new System.Drawing.Size(225, 130);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.Text = "选择年份";
		}

		public int Year
		{
			get { return (int)numYear.Value; }
		}

		public DataRow EntData
		{
			get { return entData; }
		}
	}
}
