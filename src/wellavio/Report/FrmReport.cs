/*
 * Shows a multi-page report in an embedded web browser control, loading one page file at a time,
 * and prints or exports it. Pages come from a ReportBuilder2 through either InitReport overload,
 * or from AddPages. They are kept in order in Pages, with CurrentPage as the index of the page
 * shown. Every navigation path, whether a toolbar click or a menu command through Run, goes
 * through ShowPage. ShowPage writes that page's margins into the browser's page setup in the
 * current user's registry before loading the file. Print acts on whatever page is loaded, so
 * multi-page printing alternates ShowPage and Print.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.IO;
using Microsoft.Win32;
namespace wellavio.Report
{
	/// <summary>
	/// Frmreport 的摘要说明。
	/// </summary>
	public class FrmReport : System.Windows.Forms.Form,wellavio.IForm 
	{
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton FIRST;
		private System.Windows.Forms.ToolBarButton PRIOR;
		private System.Windows.Forms.ToolBarButton NEXT;
		private System.Windows.Forms.ToolBarButton LAST;
		private System.Windows.Forms.ToolBarButton PRINTSET;
		private System.Windows.Forms.ToolBarButton PRINTCURRENT;
		private System.Windows.Forms.ToolBarButton PRINTALL;
		private string ReportKey="NO";
		private string ReportName="未生成报表";
		/// <summary>
		/// Index into Pages of the page last passed to ShowPage; it stays 0 until a valid page is
		/// shown.
		/// </summary>
		private int CurrentPage=0;
		/// <summary>
		/// Holds ReportPrintPage entries in page order; ShowPage, the print loops and ToExcel all
		/// index into it.
		/// </summary>
		private System.Collections.ArrayList Pages=new ArrayList();
		private AxSHDocVw.AxWebBrowser ieReport;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ToolBarButton TOEXCEL;
		/// <summary>
		/// 报表头占行数
		/// </summary>
		int HeadHigh=1;
        

		public FrmReport()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmReport));
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.FIRST = new System.Windows.Forms.ToolBarButton();
			this.PRIOR = new System.Windows.Forms.ToolBarButton();
			this.NEXT = new System.Windows.Forms.ToolBarButton();
			this.LAST = new System.Windows.Forms.ToolBarButton();
			this.PRINTSET = new System.Windows.Forms.ToolBarButton();
			this.PRINTCURRENT = new System.Windows.Forms.ToolBarButton();
			this.PRINTALL = new System.Windows.Forms.ToolBarButton();
			this.TOEXCEL = new System.Windows.Forms.ToolBarButton();
			this.ieReport = new AxSHDocVw.AxWebBrowser();
			((System.ComponentModel.ISupportInitialize)(this.ieReport)).BeginInit();
			this.SuspendLayout();
			// 
			// toolBar1
			// 
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.FIRST,
																						this.PRIOR,
																						this.NEXT,
																						this.LAST,
																						this.PRINTSET,
																						this.PRINTCURRENT,
																						this.PRINTALL,
																						this.TOEXCEL});
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(576, 38);
			this.toolBar1.TabIndex = 2;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// FIRST
			// 
			this.FIRST.Text = "第一页";
			// 
			// PRIOR
			// 
			this.PRIOR.Text = "上一页";
			// 
			// NEXT
			// 
			this.NEXT.Text = "下一页";
			// 
			// LAST
			// 
			this.LAST.Text = "最后一页";
			// 
			// PRINTSET
			// 
			this.PRINTSET.Text = "页面设置";
			// 
			// PRINTCURRENT
			// 
			this.PRINTCURRENT.Text = "打印当前页";
			// 
			// PRINTALL
			// 
			this.PRINTALL.Text = "打印全部";
			// 
			// TOEXCEL
			// 
			this.TOEXCEL.Text = "导出Excel";
			// 
			// ieReport
			// 
			this.ieReport.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ieReport.Enabled = true;
			this.ieReport.Location = new System.Drawing.Point(0, 38);
			this.ieReport.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("ieReport.OcxState")));
			this.ieReport.Size = new System.Drawing.Size(576, 279);
			this.ieReport.TabIndex = 3;
			this.ieReport.UpdatePageStatus += new AxSHDocVw.DWebBrowserEvents2_UpdatePageStatusEventHandler(this.ieReport_UpdatePageStatus);
			this.ieReport.PrintTemplateInstantiation += new AxSHDocVw.DWebBrowserEvents2_PrintTemplateInstantiationEventHandler(this.ieReport_PrintTemplateInstantiation);
			// 
			// FrmReport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(576, 317);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.ieReport,
																		  this.toolBar1});
			this.Name = "FrmReport";
			this.Text = "报表";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			((System.ComponentModel.ISupportInitialize)(this.ieReport)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#region 接口实现
		/// <summary>
		/// 得到该窗口所有组件
		/// </summary>
		/// <returns></returns>
		public System.Windows.Forms.Control.ControlCollection getControls()
		{
			return this.Controls;
		}
		/// <summary>
		/// Returns null, so this form contributes no menu entries.
		/// </summary>
		wellavio.List[] wellavio.IForm.getMenu()
		{
			return null;
		}
		/// <summary>
		/// 执行菜单命令
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="vLists"></param>
		void wellavio.IForm.Run(object sender, wellavio.List[] vLists)
		{
			// Each entry is matched by its upper-cased Name, so names are case-insensitive;
			// several commands in one array run in order, each using CurrentPage as left by the
			// entries before it.
			for(int i=0;i<vLists.Length;i++)
			{
				if(vLists[i].Name.ToUpper().Equals("REPORT"))
					this.ReportKey=vLists[i].Data;
				if(vLists[i].Name.ToUpper().Equals("PRIOR"))
					this.ShowPage(this.CurrentPage-1);
				if(vLists[i].Name.ToUpper().Equals("NEXT"))
					this.ShowPage(this.CurrentPage+1);
				if(vLists[i].Name.ToUpper().Equals("FIRST"))
					this.ShowPage(0);
				// With no pages this asks for index -1, which ShowPage ignores.
				if(vLists[i].Name.ToUpper().Equals("LAST"))
					this.ShowPage(this.Pages.Count-1);
              
			}
		}
		#endregion
		#region 公共方法
		/// <summary>
		/// Appends one page file with its margins; the margins are stored as given and divided by
		/// 100 only when ShowPage writes them to the registry.
		/// </summary>
		public void AddPages(string page,int left,int top,int right,int bottom)
		{
			ReportPrintPage p=new ReportPrintPage(page,left,top,right,bottom);
			this.Pages.Add(p);
		}
		/// <summary>
		/// 打印所有页面
		/// </summary>
		public void PrintAllPage()
		{
			this.PrintAllPage(1);
		}
		/// <summary>
		/// Loads and prints each page in turn without a dialog, pausing waitsecond seconds after
		/// each one (1 second from the parameterless overload).
		/// </summary>
		public void PrintAllPage(int waitsecond)
		{
			for(int i=0;i<this.Pages.Count;i++)
			{
				this.ShowPage(i);
				this.Print(false);
				this.sleep(waitsecond);
			}
		}
		/// <summary>
		/// 等待
		/// </summary>
		/// <param name="s">等待时间（秒）</param>
		public void sleep(int s)
		{
			// Runs 10 steps per second of delay, each blocking 100 ms and then pumping messages,
			// so s = 3 gives 30 steps of roughly 3 seconds with the window still responsive; zero
			// or negative s returns at once.
			for( int i=0;i<10*s ;i++) 
			{
				System.Threading.Thread.CurrentThread.Join(100);
				Application.DoEvents();            
			}
		}
		/// <summary>
		/// 由Builder生成的报表初始化
		/// </summary>
		/// <param name="rpt">ReportBuilder生成的报表</param>
		/// <param name="QuickPrint">是否快速打印</param>
		public void InitReport(ReportBuilder2 rpt,bool QuickPrint)
		{
			try
			{
				// The header row count is kept for the Excel export.
				this.HeadHigh=rpt.getHeadHigh();
				if(rpt.getPageCount()==0)
				{
					error.show("报表无任何数据，不能生成");
					this.Close();
				}
				else
				{
					// Pages are appended, not cleared, so calling this on a form that already has
					// pages adds the new ones after them.
					for(int i=0;i<rpt.getPageCount();i++)
					{
						ReportPrintPage p=new ReportPrintPage(rpt.getPageFile(i),rpt.PageLeft,rpt.PageTop,rpt.PageRight,rpt.PageBottom);
						this.Pages.Add(p);
					}
					this.ReportName=rpt.getReportName();
					this.Text=this.ReportName;
					// Overwrites the title just set with one naming the report and the paper type
					// to print on.
					this.Text="报表："+rpt.getReportName()+"    请用"+rpt.getPageName()+"类型纸张打印";
					this.ShowPage(0);
				}
				// Quick print shows and prints each page without a dialog and then closes the
				// form.
				if(QuickPrint)
				{
					for(int i=0;i<rpt.getPageCount();i++)
					{
						this.ShowPage(i);
						Print(false);
					}
					this.Close();
				}
			}
			catch(Exception e)
			{
				// Any failure while building or printing shows the message and closes the form.
				error.show("报表初始化错误"+e.Message);
				this.Close();
				
			}
			
		}
		/// <summary>
		/// 由Builder生成的报表初始化
		/// </summary>
		/// <param name="QuickPrint">是否快速打印</param>
		public void InitReport(System.Xml.XmlDocument RptStock,wellavio.Xml.xmlrst RptData,wellavio.Xml.xmlrst RptHead,bool QuickPrint)
		{
			FrmReportWait wait=new FrmReportWait();
			wait.TopMost=true;
			System.Windows.Forms.Application.DoEvents();
			try
			{
				ReportBuilder2 rpt = new ReportBuilder2(RptStock,RptData,RptHead);
				if(rpt.getPageCount()==0)
				{
					error.show("报表无任何数据，不能生成");
					this.Close();
				}
				else
				{
					this.HeadHigh=rpt.getHeadHigh();
					// Earlier pages are cleared, so a repeated call replaces the report instead of
					// appending to it.
					this.Pages.Clear();
					for(int i=0;i<rpt.getPageCount();i++)
					{
						ReportPrintPage p=new ReportPrintPage(rpt.getPageFile(i),rpt.PageLeft,rpt.PageTop,rpt.PageRight,rpt.PageBottom);
						Pages.Add(p);
					}
					this.ReportName=rpt.getReportName();
					this.Text=this.ReportName;
					this.ShowPage(0);
					this.Text="报表："+rpt.getReportName()+"    请用"+rpt.getPageName()+"类型纸张打印";
				}
				wait.Close();
				if(QuickPrint)
				{
					for(int i=0;i<rpt.getPageCount();i++)
					{
						this.ShowPage(i);
						Print(false);
					}
					this.Close();
				}

			}
			catch(Exception e)
			{
				wait.Close();
				error.show("报表初始化错误"+e.Message);
				this.Close();
				
			}
		}
		/// <summary>
		/// 显示页面
		/// </summary>
		/// <param name="Index"></param>
		public void ShowPage(int Index)
		{

					
			// Out-of-range indexes are ignored, which makes previous on the first page and next on
			// the last page do nothing.
			if(Index >=0 && Index<this.Pages.Count)
			{
				ReportPrintPage p =(ReportPrintPage)Pages[Index];
				Microsoft.Win32.RegistryKey rk;
				try
				{
					// Margins go into the current user's Internet Explorer page setup, which the
					// browser control uses when printing; header and footer are blanked, and each
					// margin is divided by 100 and written as text, so Bottom 75 becomes 0.75.
					rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\PageSetup");
				
					rk.SetValue("header","");
					rk.SetValue("footer","");
					rk.SetValue("margin_bottom",((double)p.Bottom/100).ToString());
					rk.SetValue("margin_left",((double)p.Left/100).ToString());
					rk.SetValue("margin_right",((double)p.Right/100).ToString());
					rk.SetValue("margin_top",((double)p.Top/100).ToString());
					rk.Close();
				}
				// 注册表不允许更改时抛出异常
				catch 
				{
				}
				// CurrentPage and navigation still happen when the registry write failed, so the
				// page shows with whatever margins were set before.
				this.CurrentPage=Index;
				String page=p.PageFile;
				object o=0;
				// Navigate starts the load and returns; Print pumps messages before printing so
				// the load can proceed.
				ieReport.Navigate(page,ref o,ref o,ref o,ref o);
			}	
		}
		/// <summary>
		/// 打印
		/// </summary>
		private void Print(bool first)
		{
			try
			{
			object o=0;
				// Pumps the message queue 50,000 times before and after the print command so
				// pending browser work, such as loading the page just navigated to, gets
				// processed.
				for(int i=0;i<50000;i++)
					Application.DoEvents();
			if(first)
				ieReport.ExecWB(SHDocVw.OLECMDID.OLECMDID_PRINT, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref o, ref o);
			else
				ieReport.ExecWB(SHDocVw.OLECMDID.OLECMDID_PRINT, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref o, ref o);
			for(int i=0;i<50000;i++)
				Application.DoEvents();
			}
			catch(Exception e)
			{
				// Failures are shown to the user rather than thrown, so callers looping over pages
				// move on to the next page.
				MessageBox.Show("打印失败,是否报表未初始化或系统未安装打印机---"+e.Message);
			}

		}
		#endregion

		#region 控件事件
		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons are told apart by their caption text, so changing a button's Text in
			// InitializeComponent cuts it off from its action.
			if(e.Button.Text.Equals("页面设置"))
			{
				try
				{
					object o=0;
					ieReport.ExecWB(SHDocVw.OLECMDID.OLECMDID_PAGESETUP, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_PROMPTUSER, ref o, ref o);
				}
				catch(Exception ee)
				{
					MessageBox.Show("打印预览失败,是否报表未初始化或系统未安装打印机"+ee.Message);
				}
			}
			if(e.Button.Text.Equals("打印当前页"))
			{
				Print(true);
			}
			if(e.Button.Text.Equals("打印全部"))
			{
				// Loads each page in turn and prints it without a dialog.
				for(int i=0;i<this.Pages.Count;i++)
					if(i==0)
					{
						this.ShowPage(i);				
						Print(true);
					}
					else
					{
						this.ShowPage(i);
						Print(false);
					}
			}
			if(e.Button.Text.Equals("上一页"))
				this.ShowPage(this.CurrentPage-1);
			if(e.Button.Text.Equals("下一页"))
				this.ShowPage(this.CurrentPage+1);
            if(e.Button.Text.Equals("第一页"))
                this.ShowPage(0);
			if(e.Button.Text.Equals("最后一页"))
                this.ShowPage(this.Pages.Count-1);
			if(e.Button.Text.Equals("导出Excel"))
                this.ToExcel();
		}

		#endregion

		private void ieReport_UpdatePageStatus(object sender, AxSHDocVw.DWebBrowserEvents2_UpdatePageStatusEvent e)
		{
		
		}

		private void ieReport_PrintTemplateInstantiation(object sender, AxSHDocVw.DWebBrowserEvents2_PrintTemplateInstantiationEvent e)
		{
		
		}
		/// <summary>
		/// 判断该控件是否可以关闭
		/// </summary>
		/// <returns></returns>
		public bool CanClose()
		{
			return true;
		}

		/// <summary>
		/// Reads every page file whole, decodes it with the system default code page, and passes
		/// the page texts, header row count and report name to the Excel exporter.
		/// </summary>
		private void ToExcel()
		{
			string[] rpts=new string[this.Pages.Count];
			for(int i=0;i<this.Pages.Count;i++)
			{
				ReportPrintPage p=(ReportPrintPage)this.Pages[i];
				string page=p.PageFile;
				System.IO.Stream stream=new System.IO.FileStream(page, System.IO.FileMode.Open);
				// The length comes from seeking to the end, and the stream is rewound before
				// reading.
				int length=(int)stream.Seek(0,System.IO.SeekOrigin.End);
				stream.Seek(0,System.IO.SeekOrigin.Begin);
				byte[] bytes=new byte[length];
				stream.Read(bytes,0,length);
				rpts[i]=System.Text.Encoding.Default.GetString(bytes);
				stream.Close();
			}
			wellavio.excel.Exp.ReportToExcel(rpts,this.HeadHigh,this.ReportName);
		}

	}
}
