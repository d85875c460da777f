using System;
using System.Configuration;
using System.Windows.Forms;

namespace Report
{
	/// <summary>
	/// The start of the report program: fills the session settings from App.config, opens a plain MDI
	/// host and, once it is shown, opens the report form named by the first argument inside it.
	/// </summary>
	public class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			P_Common.GM_P_Configuration.gstrConnectionString = ConfigurationManager.ConnectionStrings["Report"].ConnectionString;
			P_Common.GM_P_Configuration.gclsEnterprise.ID = int.Parse(ConfigurationManager.AppSettings["EnterpriseID"]);
			P_Common.GM_P_Configuration.gclsEnterprise.Code = ConfigurationManager.AppSettings["EnterpriseCode"];
			P_Common.GM_P_Configuration.gclsEnterprise.Unit = ConfigurationManager.AppSettings["EnterpriseUnit"];
			// FrmReport.EntryPoint makes the report a maximized MDI child of a host that is an MDI container.
			Form host = new Form();
			host.IsMdiContainer = true;
			host.Text = "报表";
			host.Size = new System.Drawing.Size(1024, 720);
			host.WindowState = FormWindowState.Maximized;
			host.Shown += delegate { OpenReport(args.Length > 0 ? args[0] : "AllShips", host); };
			Application.Run(host);
		}

		/// <summary>
		/// Creates the report form of that class name (a ship report, or an annual census screen of
		/// Report.YearCensorReport) and shows it in the host through its EntryPoint.
		/// </summary>
		public static Form OpenReport(string name, Form host)
		{
			Type type = typeof(Program).Assembly.GetType("Report." + name) ?? typeof(Program).Assembly.GetType("Report.YearCensorReport." + name, true);
			Form report = (Form)Activator.CreateInstance(type);
			type.GetMethod("EntryPoint").Invoke(report, new object[] { true, true, host });
			return report;
		}
	}
}
