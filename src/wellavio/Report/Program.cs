/*
 * Starts the program: a REPORT command naming the first argument, or Sales, reaches the window
 * before it is shown.
 */
using System;
using System.Windows.Forms;

namespace wellavio.Report
{
	/// <summary>
	/// 程序入口：打开报表参数窗口，报表名取第一个参数
	/// </summary>
	public class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			FrmReportParam frm=new FrmReportParam();
			((wellavio.IForm)frm).Run(null,new wellavio.List[]{new wellavio.List("REPORT",args.Length>0?args[0]:"Sales")});
			Application.Run(frm);
		}
	}
}
