using System;
using P_Common;

namespace P_Public
{
	/// <summary>
	/// 报表单位: the unit and year an annual report is made for, that is the unit that is
	/// logged in (GM_P_Configuration.gclsEnterprise) and the current year. Annual reports
	/// have no season.
	/// </summary>
	public class C_T_SelectReportUnit
	{
		public C_P_Enterprise SelectedUnit
		{
			get { return GM_P_Configuration.gclsEnterprise; }
		}

		public string Year
		{
			get { return DateTime.Now.Year.ToString(); }
		}

		public string Season
		{
			get { return ""; }
		}
	}
}
