using System;
using System.Windows.Forms;

namespace Report
{
	/// <summary>
	/// 选择月份: the reports ask the month they show. It always holds a valid month, the current one
	/// until another is chosen, because the callers read it whatever the dialog result.
	/// </summary>
	public class MonthSelector : Form
	{
		private NumericUpDown numYear;
		private NumericUpDown numMonth;
		private Button btnOK;

		public MonthSelector()
		{
			numYear = new NumericUpDown();
			numMonth = new NumericUpDown();
			btnOK = new Button();
			numYear.SetBounds(20, 20, 70, 20);
			numYear.Minimum = 1990;
			numYear.Maximum = 2100;
			numYear.Value = DateTime.Today.Year;
			numMonth.SetBounds(120, 20, 50, 20);
			numMonth.Minimum = 1;
			numMonth.Maximum = 12;
			numMonth.Value = DateTime.Today.Month;
			btnOK.SetBounds(75, 60, 75, 25);
			btnOK.Text = "确定";
			btnOK.DialogResult = DialogResult.OK;
			Label lblYear = new Label();
			lblYear.SetBounds(92, 23, 20, 20);
			lblYear.Text = "年";
			Label lblMonth = new Label();
			lblMonth.SetBounds(172, 23, 20, 20);
			lblMonth.Text = "月";
			this.Controls.AddRange(new Control[] { numYear, lblYear, numMonth, lblMonth, btnOK });
			this.AcceptButton = btnOK;
			this.ClientSize = new System.Drawing.Size(225, 100);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.Text = "选择月份";
		}

		public int Year
		{
			get { return (int)numYear.Value; }
		}

		public int Month
		{
			get { return (int)numMonth.Value; }
		}

		/// <summary>
		/// The first day of the chosen month.
		/// </summary>
		public DateTime StartDate
		{
			get { return new DateTime(Year, Month, 1); }
		}

		/// <summary>
		/// The last day of the chosen month.
		/// </summary>
		public DateTime EndDate
		{
			get { return StartDate.AddMonths(1).AddDays(-1); }
		}
	}
}
