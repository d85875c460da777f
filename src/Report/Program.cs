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
			// FrmReport.EntryPoint makes an MDI child only of a host whose type is exactly Form.
			Form host = new Form();
			host.IsMdiContainer = true;
			host.Text = "报表";
			host.WindowState = FormWindowState.Maximized;
			host.Shown += delegate { OpenReport(args.Length > 0 ? args[0] : "AllShips", host); };
			Application.Run(host);
		}

		/// <summary>
		/// Creates the report form of that class name and shows it in the host.
		/// </summary>
		public static FrmReport OpenReport(string name, Form host)
		{
			FrmReport report = (FrmReport)Activator.CreateInstance(typeof(Program).Assembly.GetType("Report." + name, true));
			report.EntryPoint(true, true, host);
			return report;
		}
	}
}
