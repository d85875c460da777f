/*
 * Shows or prints a Crystal Reports document, built from a template file and a DataSet, in a modal
 * form that hosts a CrystalReportViewer. The string-returning previewReport sets printer,
 * orientation and paper size on the report's print options, then binds the data. It then either
 * opens the dialog or prints straight to the printer with shifted margins. GetPaperID turns paper
 * names other than A4 and B5 into IDs from the printer host's registry list of forms. An empty
 * printer name falls back to GetDefaultPrinter.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Windows.Forms;
using CommonClass;
using CrystalDecisions.Shared;
using PaperSize = CrystalDecisions.Shared.PaperSize;

namespace Evnerix.Laboman.LabomanDOTNET.Report
{
    /// <summary>
    /// 打印预览界面
    /// </summary>
    public class Report : System.Windows.Forms.Form
    {
        // 纸张ID偏移量
        private const int step = 119;

        //水晶报告对象
        private ReportDocument report;
        //水晶报告视图对象
        private CrystalReportViewer crViewer;

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The viewer is created in InitializeComponent, so the constructor must run before
        /// previewReport assigns ReportSource.
        /// </summary>
        public Report()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The report and viewer are not held in components, so they are released here by hand.
            // The report is detached and closed before it is disposed, and the viewer's source is
            // cleared before the viewer goes.
            if (disposing)
            {
                if (report != null)
                {
                    report.SetDataSource(null);
                    report.Close();
                    report.Dispose();
                }
                if (crViewer != null)
                {
                    crViewer.ReportSource = null;
                    crViewer.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 水晶预览
        /// </summary>
        /// <param name="reportSource">报告模板的文件路径</param>
        /// <param name="reportDB">报告数据库</param>
        /// <returns>成功返回true，失败返回false</returns>
        public bool previewReport(string reportSource, DataSet reportDB, string Printer)
        {
            // ShowDialog blocks, so true is returned only after the preview is closed. A missing
            // template or any exception gives false.
            try
            {
                //创建水晶报告的实例
                report = new ReportDocument();

                //判断报告模板是否存在
                if (File.Exists(reportSource))
                {
                    //如果存在，就加载报告模板
                    report.Load(reportSource);
                }
                else
                    return false;

                //设置数据源
                report.SetDataSource(reportDB);

                //设置报告视图对象
                crViewer.ReportSource = report;

                //显示报告视图的界面
                this.ShowDialog();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 水晶预览
        /// </summary>
        /// <param name="reportSource">报告模板的文件路径</param>
        /// <param name="reportDB">报告数据库</param>
        /// <returns>成功返回"0"，失败返回错误代码或错误信息</returns>
        public string previewReport(string reportSource, DataSet reportDB, string Printer, string PageSize, string PageHeight, string PageWidth,
                                    string PageOrientation, int IsShow)
        {
            // Returns "0" on success and "81001" when the template file is missing. Any other
            // failure returns the exception message.
            try
            {
                //创建水晶报告的实例
                report = new ReportDocument();

                //判断报告模板是否存在
                if (File.Exists(reportSource))
                {
                    //如果存在，就加载报告模板
                    report.Load(reportSource);
                }
                else
                    return "81001";//找不到报告模板

                // The default printer can itself be empty when none is installed.
                if (Printer == "")
                    Printer = GetDefaultPrinter();

                //打印机名称
                report.PrintOptions.PrinterName = Printer;

                // Accepts the Chinese words or the letters H and V. Any other value, including
                // empty, sets the default orientation.
                if ((PageOrientation == "横向") || (PageOrientation == "H"))
                {
                    report.PrintOptions.PaperOrientation = PaperOrientation.Landscape;
                }
                else if ((PageOrientation == "纵向") || (PageOrientation == "V"))
                {
                    report.PrintOptions.PaperOrientation = PaperOrientation.Portrait;
                }
                else
                    report.PrintOptions.PaperOrientation = PaperOrientation.DefaultPaperOrientation;


                //PaperSize 取得或设置报告从打印机检索的纸张大小。
                //PapetSource 指定列印机如何将纸张送入打印机。
                //PaperOrientation 取得或设置报告的页面方向。
                //PrinterDuplex Sets the duplex option on the printer

                //page size
                switch (PageSize)
                {
                    case "A4":
                        report.PrintOptions.PaperSize = PaperSize.PaperA4;
                        break;
                    case "B5":
                        report.PrintOptions.PaperSize = PaperSize.PaperB5;
                        break;

                    // Other names go through GetPaperID, and the ID is cast straight to PaperSize.
                    // An exception there, for example a missing local Forms key, or from the
                    // assignment, falls back to the default size.
                    default:
                        try
                        {
                            report.PrintOptions.PaperSize = (PaperSize)GetPaperID(Printer, PageSize);
                        }
                        catch
                        {
                            report.PrintOptions.PaperSize = PaperSize.DefaultPaperSize;
                        }
                        break;
                }



                //设置数据源
                report.SetDataSource(reportDB);

                //设置报告视图对象
                crViewer.ReportSource = report;
                // IsShow 0 previews in the dialog and disposes the form once it closes. Any other
                // value prints directly without showing the form.
                if (IsShow == 0)
                {
                    //显示报告视图的界面
                    this.ShowDialog();
                    base.Dispose();
                }
                else
                {
                    // The margins are read into a local copy, changed, and written back through
                    // ApplyPageMargins. Example: left 360 and top 100 become 770 and 0, because
                    // 100 − 150 is clamped at zero.
                    PageMargins page_margins;
                    page_margins = report.PrintOptions.PageMargins;
                    page_margins.leftMargin = page_margins.leftMargin + 410;
                    page_margins.topMargin = page_margins.topMargin - 150;
                    if (page_margins.topMargin < 0)
                        page_margins.topMargin = 0;
                    report.PrintOptions.ApplyPageMargins(page_margins);
                    // Prints one uncollated copy.
                    report.PrintToPrinter(1, false, 0, 0);
                    this.Close();
                }
                return "0";
            }
            catch (System.Exception e1)
            {
                return e1.Message;
            }
        }
        /// <summary>
        /// 释放指定的DataSet数据集。
        /// </summary>
        /// <param name="ds">DataSet实例</param>
        /// <seealso class="CommonClass.CommonClass">CommonClass.CommonClass</seealso>
        public static void DisposeDataSet(ref DataSet ds)
        {
            // A null argument is ignored.
            if (ds != null)
            {
                // Tables are removed from the last index down, so a removal never shifts a table
                // still to be visited.
                for (int u = ds.Tables.Count - 1; u >= 0; u--)
                {
                    if (ds.Tables[u] != null)
                    {
                        ds.Tables.Remove(ds.Tables[u]);
                    }
                }

                // Because ds is passed by ref, the caller's variable is set to null.
                ds = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="strIn">错误</param>
        public static void WriteToFile(string strIn)
        {

            // Each call appends one line to the fixed log file, creating the file first if it does
            // not exist.
            if (File.Exists(@"C:\Log.txt"))
            {
                StreamWriter sw = File.AppendText(@"C:\Log.txt");
                sw.WriteLine(strIn);
                sw.Flush();
                sw.Close();
            }
            else
            {
                StreamWriter sw = File.CreateText(@"C:\Log.txt");
                sw.WriteLine(strIn);
                sw.Flush();
                sw.Close();
            }
        }
        /***************************************************************/
        /*Name		:	int GetPaperID()                               */
        /*描述	:	根据纸张名获取纸张ID，如果失败则返回0          */
        /***************************************************************/
        /*
         * 参数		:						
         * PrinterName		打印机名称
         * PaperName		纸张名称
         * 返回			纸张ID
    	 * *************************************************************/
        private int GetPaperID(string PrinterName, string PaperName)
        {
            // A name containing a backslash is treated as a shared printer of the form
            // \\host\name.
            int nMark = PrinterName.LastIndexOf("\\");

            if (nMark < 0)
            {

                //本机打印机
                RegistryKey LocalMachine = Registry.LocalMachine;
                // The local path has no handler: a missing key leaves RegForms null, and the next
                // call throws to the caller.
                RegistryKey RegForms = LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Print\\Forms");

                //读取用户注册表			
                string[] ValueNames = RegForms.GetValueNames();
                // The ID is the index of the matching value name plus step, so a match at index 3
                // gives 122. Names are compared exactly, case included, and no match returns 0.
                for (int i = 0; i < ValueNames.Length; i++)
                {
                    if (ValueNames[i] == PaperName)
                        return (i + step);
                }
                return 0;
            }
            else
            {
                //为了防止出现异常,特别加入异常捕捉模块
                try
                {
                    //共享打印机
                    string TargetMachine = PrinterName.Substring(2, nMark - 2);
                    // The host is the text between the leading \\ and the last backslash:
                    // "\\PS01\Laser" gives nMark 6 and "PS01". Any remote registry failure returns
                    // 0.
                    RegistryKey RemoteMachine = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, TargetMachine);
                    RegistryKey RegForms = RemoteMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Print\\Forms");

                    //读取用户注册表			
                    string[] ValueNames = RegForms.GetValueNames();
                    for (int i = 0; i < ValueNames.Length; i++)
                    {
                        if (ValueNames[i] == PaperName)
                            return (i + step);
                    }
                }
                catch { }
                return 0;
            }


        }
        /// <summary>
        /// 获取默认打印机
        /// </summary>
        /// <returns>成功返回默认打印机</returns>
        public static string GetDefaultPrinter()
        {
            string Result = "";
            try
            {
                //检索默认打印机
                string Path = @"Software\Microsoft\Windows NT\CurrentVersion\Windows";
                RegistryKey Regkey = Registry.CurrentUser.OpenSubKey(Path);
                string value = Regkey.GetValue("Device").ToString();
                // Keeps the text before the first comma, so "Laser,x,y" gives "Laser".
                Result = value.Split(',')[0];
                if (Result == "")
                    Result = PrinterSettings.InstalledPrinters[0].ToString();
            }
            catch
            {
                // Missing keys or values make the reads above throw, and so does an empty name
                // with no installed printer. In those cases the result is the first installed
                // printer, or "" when there is none.
                if (PrinterSettings.InstalledPrinters.Count > 0)
                    Result = PrinterSettings.InstalledPrinters[0].ToString();
            }
            return Result;
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.crViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.SuspendLayout();
            // 
            // crViewer
            // 
            this.crViewer.ActiveViewIndex = -1;
            this.crViewer.DisplayGroupTree = false;
            this.crViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.crViewer.Name = "crViewer";
            this.crViewer.ReportSource = null;
            this.crViewer.ShowExportButton = false;
            this.crViewer.ShowGroupTreeButton = false;
            this.crViewer.ShowTextSearchButton = false;
            this.crViewer.Size = new System.Drawing.Size(672, 541);
            this.crViewer.TabIndex = 0;
            // 
            // Report
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(672, 541);
            this.Controls.Add(this.crViewer);
            this.Name = "Report";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "打印预览";
            this.TopMost = true;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
