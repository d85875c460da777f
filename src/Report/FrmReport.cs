/*
 * Hosts an Office spreadsheet control in a form and builds the report through events that a
 * subclass or caller attaches. EntryPoint adds a busy overlay and schedules InitReport to run
 * after load. It then shows the form as a maximized MDI child, a borderless embedded control or a
 * modal dialog. InitReport raises DefineReport, Query and DefineReportFooter in that order against
 * one shared sheet. Toolbar clicks are routed by button caption to the Query, Save, Commit, Export
 * or Print handlers. If the control fails to initialize, the constructor starts an installer from
 * the startup folder or warns that none is there.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Report
{
	/// <summary>
	/// 报表窗体
	/// </summary>
	public class FrmReport : System.Windows.Forms.Form
	{
		/// <summary>
		/// The one sheet instance that every report event receives, so all handlers read and write
		/// the same workbook.
		/// </summary>
		private AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet axSpreadsheet1;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.ToolBarButton btnQuery;
		private System.Windows.Forms.ToolBarButton btnExport;
		private System.Windows.Forms.ToolBarButton btnPrint;
		private System.Windows.Forms.ToolBarButton btnExit;
		private System.Windows.Forms.ImageList imageList1;
		protected System.Windows.Forms.ToolBar toolBar;
		/// <summary>
		/// Null until EntryPoint creates it; InitReport and the query button both show and hide it.
		/// </summary>
		protected SKControls.SKProgressBar skProgressBar;
		protected System.Windows.Forms.ToolBarButton btnSave;
		protected System.Windows.Forms.ToolBarButton btnCommit;
		private System.ComponentModel.IContainer components;

		public delegate void OnDefineReportEventHandler(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet);
		public delegate void OnDefineReportFooterEventHandler(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet);
		public delegate void OnQueryEventHandler(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet);
		public delegate void OnSaveEventHandler(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet);
		public delegate void OnCommitEventHandler(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet);
		public delegate void OnExportEventHandler();
		public delegate void OnPrintEventHandler();

		public event OnDefineReportEventHandler DefineReport;
		public event OnDefineReportFooterEventHandler DefineReportFooter;
		public event OnQueryEventHandler Query;
		public event OnSaveEventHandler Save;
		public event OnCommitEventHandler Commit;
		public event OnExportEventHandler Export;
		public event OnPrintEventHandler Print;

		private System.DateTime reportDate;
		/// <summary>
		/// These values are only stored and returned by the properties below; nothing in this form
		/// reads them, so their meaning comes from the code attached to the report events.
		/// </summary>
		private int rowCount = 0;
		private int contentRowCount = 0;
		private bool calculate = false;

		public FrmReport()
		{
			try
			{
				// If this throws, the form is left half built and every control created after the
				// failing point stays null; the message in the catch treats any failure here as a
				// missing Office control.
				InitializeComponent();
				// Hides the commit button; a subclass sets ShowCommit to true to offer it.
				ShowCommit = false;
			}
			catch
			{
				MessageBox.Show("当前操作系统尚未安装 Microsoft Office 报表控件！\r\n\r\n下面系统将启动该报表控件的安装程序，安装完成后请重新启动系统！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// The installer is looked up beside the executable and started without waiting for
				// it to finish.
				if (System.IO.File.Exists(Application.StartupPath + "\\owc11.exe"))
					System.Diagnostics.Process.Start(Application.StartupPath + "\\owc11.exe");
				else
					MessageBox.Show("未找到 Microsoft Office 报表控件的安装文件，请及时联系系统管理员！", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmReport));
			this.axSpreadsheet1 = new AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.btnQuery = new System.Windows.Forms.ToolBarButton();
			this.btnSave = new System.Windows.Forms.ToolBarButton();
			this.btnCommit = new System.Windows.Forms.ToolBarButton();
			this.btnExport = new System.Windows.Forms.ToolBarButton();
			this.btnPrint = new System.Windows.Forms.ToolBarButton();
			this.btnExit = new System.Windows.Forms.ToolBarButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			((System.ComponentModel.ISupportInitialize)(this.axSpreadsheet1)).BeginInit();
			this.SuspendLayout();
			// 
			// axSpreadsheet1
			// 
			this.axSpreadsheet1.DataSource = null;
			this.axSpreadsheet1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axSpreadsheet1.Enabled = true;
			this.axSpreadsheet1.Location = new System.Drawing.Point(0, 41);
			this.axSpreadsheet1.Name = "axSpreadsheet1";
			this.axSpreadsheet1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axSpreadsheet1.OcxState")));
			this.axSpreadsheet1.Size = new System.Drawing.Size(848, 477);
			this.axSpreadsheet1.TabIndex = 0;
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.btnQuery,
																					   this.btnSave,
																					   this.btnCommit,
																					   this.btnExport,
																					   this.btnPrint,
																					   this.btnExit});
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.imageList1;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(848, 41);
			this.toolBar.TabIndex = 1;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			// 
			// btnQuery
			// 
			this.btnQuery.ImageIndex = 0;
			this.btnQuery.Text = "查询";
			// 
			// btnSave
			// 
			this.btnSave.ImageIndex = 4;
			this.btnSave.Text = "保存";
			// 
			// btnCommit
			// 
			this.btnCommit.ImageIndex = 3;
			this.btnCommit.Text = "上报";
			this.btnCommit.Visible = false;
			// 
			// btnExport
			// 
			this.btnExport.ImageIndex = 1;
			this.btnExport.Text = "导出";
			// 
			// btnPrint
			// 
			this.btnPrint.ImageIndex = 2;
			this.btnPrint.Text = "打印";
			this.btnPrint.Visible = false;
			// 
			// btnExit
			// 
			this.btnExit.ImageIndex = 3;
			this.btnExit.Text = "退出";
			this.btnExit.Visible = false;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// progressBar1
			// 
			this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.progressBar1.Location = new System.Drawing.Point(0, 518);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(848, 16);
			this.progressBar1.TabIndex = 2;
			// 
			// FrmReport
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(848, 534);
			this.Controls.Add(this.axSpreadsheet1);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.toolBar);
			this.Name = "FrmReport";
			((System.ComponentModel.ISupportInitialize)(this.axSpreadsheet1)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region 属性
		public int RowCount
		{
			get { return rowCount; }
			set { rowCount = value; }
		}

		public int ContentRowCount
		{
			get { return contentRowCount; }
			set { contentRowCount = value; }
		}

		public System.DateTime ReportDate
		{
			get { return reportDate; }
			set { reportDate = value; }
		}

		public bool Calculate
		{
			get { return calculate; }
			set { calculate = value; }
		}

		protected bool ShowCommit
		{
			// Both properties act on the button's Visible flag directly, so they need
			// InitializeComponent to have succeeded.
			get { return btnCommit.Visible; }
			set { btnCommit.Visible = value; }
		}

		protected bool ShowSave
		{
			get { return btnSave.Visible; }
			set { btnSave.Visible = value; }
		}
		#endregion

		#region EntryPoint
		/// <summary>
		/// When bMdiChild is false, the form always opens as a modal dialog and the other arguments
		/// are ignored; when bMdiChild is true and bIsTopLevel is false, it is embedded in
		/// ParentForm.
		/// </summary>
		public virtual void EntryPoint(bool bMdiChild, bool bIsTopLevel, System.Windows.Forms.Control ParentForm)
		{
			try
			{
				skProgressBar = new SKControls.SKProgressBar();
				this.Controls.Add(skProgressBar);
				skProgressBar.BringToFront();
				// Filled and brought to the front so that it covers the sheet while the handlers
				// run.
				skProgressBar.Dock = DockStyle.Fill;
				skProgressBar.Maximum = 100;
				skProgressBar.Minimum = 0;
				// InitReport runs on this form's thread once the form is loaded: under Mono, windows that
				// two threads open and paint at once (its month dialog, the sheet) crash the runtime.
				// This is set up before the form is shown, as ShowDialog below returns only when the
				// form is closed.
				this.Load += delegate { this.BeginInvoke(new MethodInvoker(InitReport)); };
			}
			catch (System.Exception)
			{
			}

			if (bMdiChild)
			{
				if (bIsTopLevel)
				{
					// Any Form (a main window's own class too) that is an MDI container takes the
					// report as a maximized child; any other parent shows it with ShowDialog.
					if (ParentForm is System.Windows.Forms.Form)
					{
						if ((ParentForm as System.Windows.Forms.Form).IsMdiContainer)
						{
							this.MdiParent = (System.Windows.Forms.Form)ParentForm;
							this.WindowState = FormWindowState.Maximized;
							this.Show();
						}
						else
							this.ShowDialog();
					}
					else
						this.ShowDialog();
				}
				else
				{
					// A form must have TopLevel false before it can be added to another control's
					// Controls; on this branch bIsTopLevel is false.
					this.TopLevel = bIsTopLevel;
					this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
					ParentForm.Controls.Add(this);
					this.Dock = DockStyle.Fill;
					this.BringToFront();
					this.Show();
				}
			}
			else
				this.ShowDialog();
		}
		#endregion

		#region InitReport
		private void InitReport()
		{
			try
			{
				skProgressBar.Visible = true;
				// The sheet's own chrome is turned off before any handler draws into it.
				axSpreadsheet1.DisplayGridlines = false;
				axSpreadsheet1.DisplayOfficeLogo = false;
				axSpreadsheet1.DisplayToolbar = false;
				// The order is layout first, then data, then footer, so the footer is defined
				// after Query has filled the sheet.
				if (DefineReport != null)
					DefineReport(axSpreadsheet1);
				if (Query != null)
					Query(axSpreadsheet1);
				if (DefineReportFooter != null)
					DefineReportFooter(axSpreadsheet1);
			}
			catch (System.Exception ex)
			{
				// A failed query (no database server, say) is told; the form and the program stay.
				MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// This is outside the try, so the overlay is hidden even when a handler throws.
			skProgressBar.Visible = false;
			// Subscribed only after the initial build, and again on each InitReport call.
			axSpreadsheet1.StartEdit += new AxMicrosoft.Office.Interop.Owc11.ISpreadsheetEventSink_StartEditEventHandler(axSpreadsheet1_StartEdit);
		}
		#endregion

		/// <summary>
		/// Lets a subclass raise DefineReportFooter outside InitReport; the event always receives
		/// axSpreadsheet1, whatever sheet is passed in.
		/// </summary>
		protected virtual void OnDefineReportFooter(AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet sheet)
		{
			if (DefineReportFooter != null)
				DefineReportFooter(axSpreadsheet1);
		}

		#region 工具栏
		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			try
			{
				// Routing is by caption text, so changing a button's Text without changing the
				// matching case silently disables that button.
				switch (e.Button.Text)
				{
					case "查询":
						if (Query != null)
						{
							skProgressBar.Visible = true;
							// The toolbar is disabled while Query runs so that a second click
							// cannot start another run; only the success path re-enables it here,
							// and the catch restores it on failure.
							toolBar.Enabled = false;
							Query(axSpreadsheet1);
							toolBar.Enabled = true;
							skProgressBar.Visible = false;
						}
						break;
					case "保存":
						if (Save != null)
							Save(axSpreadsheet1);
						break;
					case "上报":
						if (Commit != null)
							Commit(axSpreadsheet1);
						break;
					case "导出":
						if (Export != null)
							Export();
						else
						{
							// With no Export handler, the user picks a file name and the sheet
							// exports to it and opens it in Excel, with the control choosing the
							// format; cancelling the dialog does nothing.
							SaveFileDialog fileDialog = new SaveFileDialog();
							if (fileDialog.ShowDialog() == DialogResult.OK)
								axSpreadsheet1.Export(fileDialog.FileName, Microsoft.Office.Interop.Owc11.SheetExportActionEnum.ssExportActionOpenInExcel, Microsoft.Office.Interop.Owc11.SheetExportFormat.ssExportAsAppropriate);
						}
						break;
					case "打印":
						if (Print != null)
							Print();
						break;
					case "退出":
						// The exit button is hidden by default, so this case runs only if
						// something makes that button visible.
						this.Close();
						break;
				}
			}
			catch (System.Exception ex)
			{
				// A failed query or save (no database server, say) is told; the form stays usable.
				toolBar.Enabled = true;
				skProgressBar.Visible = false;
				MessageBox.Show(ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion

		private void axSpreadsheet1_StartEdit(object sender, AxMicrosoft.Office.Interop.Owc11.ISpreadsheetEventSink_StartEditEvent e)
		{
		}
	}
}
