/*
 * Hosts a report as a toolbar above an Office Web Components spreadsheet, which subclasses
 * specialise by overriding its virtual steps. EntryPoint decides how the form is shown, and
 * InitForm loads the report template from the application folder. A toolbar click is dispatched by
 * button text to Edit, Save, Export, Commit, Calculate or ReadReport. Read builds one parameter
 * collection from the selected unit, passes it to Business, keeps the returned DataSet in
 * DataSource and then calls FillGrid at StartCell. Business must be set by a subclass before Read
 * does anything.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Collections.Generic;

using msdatasrc;

using P_Common;
using P_BusinessFacade;
using P_Public;

namespace Report
{
	public class FrmCreditReport : System.Windows.Forms.Form
	{
        public System.Windows.Forms.ToolBar tbReportBase;
        internal System.Windows.Forms.ToolBarButton btnEdit;
        internal System.Windows.Forms.ToolBarButton btnSave;
        internal System.Windows.Forms.ToolBarButton btnOpen;
        internal System.Windows.Forms.ToolBarButton ToolBarButton2;
        public System.Windows.Forms.ToolBarButton btnExcel;
        internal System.Windows.Forms.ToolBarButton btnCommit;
        internal System.Windows.Forms.ToolBarButton btnReCount;
        internal System.Windows.Forms.ToolBarButton ToolBarButton1;
        public System.Windows.Forms.ToolBarButton btnPrint;
        public System.Windows.Forms.ToolBarButton btnRefresh;
        public System.Windows.Forms.ToolBarButton btnExit;
        public System.Windows.Forms.ImageList ImageList1;
        private AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet axSpreadsheet1;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// When this stays null, Read returns at once without loading or filling anything.
        /// </summary>
        protected IBusiness Business = null;

        /// <summary>
        /// Set only by Read from the Business result; FillGrid overrides are where it gets read.
        /// </summary>
        protected DataSet DataSource = null;

        /// <summary>
        /// Rebuilt on every Read as a one-element array holding the query parameters.
        /// </summary>
        protected P_ParameterCollection[] ParameterList;

        // 起始单元格
        protected Point StartCell;

        protected int RowCount =0;

        /// <summary>
        /// Treated as a path relative to Application.StartupPath by InitForm.
        /// </summary>
        private string reportFile = "";

        public string ReportFile
        {
            get
            {
                return reportFile;            
            }
            set
            {
                reportFile = value;            
            }     
        }


        /// <summary>
        /// Replaced with a new instance on each ReadReport and Read; Read takes the unit, year and
        /// season from it.
        /// </summary>
        protected C_T_SelectReportUnit CSelectUnit;
		public FrmCreditReport()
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
			if(disposing &&(components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmCreditReport));
            this.tbReportBase = new System.Windows.Forms.ToolBar();
            this.btnEdit = new System.Windows.Forms.ToolBarButton();
            this.btnSave = new System.Windows.Forms.ToolBarButton();
            this.btnOpen = new System.Windows.Forms.ToolBarButton();
            this.ToolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.btnExcel = new System.Windows.Forms.ToolBarButton();
            this.btnCommit = new System.Windows.Forms.ToolBarButton();
            this.btnReCount = new System.Windows.Forms.ToolBarButton();
            this.ToolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.btnPrint = new System.Windows.Forms.ToolBarButton();
            this.btnRefresh = new System.Windows.Forms.ToolBarButton();
            this.btnExit = new System.Windows.Forms.ToolBarButton();
            this.ImageList1 = new System.Windows.Forms.ImageList(this.components);
            this.axSpreadsheet1 = new AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet();
            ((System.ComponentModel.ISupportInitialize)(this.axSpreadsheet1)).BeginInit();
            this.SuspendLayout();
            // 
            // tbReportBase
            // 
            this.tbReportBase.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.tbReportBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.btnEdit,
            this.btnSave,
            this.btnOpen,
            this.ToolBarButton2,
            this.btnExcel,
            this.btnCommit,
            this.btnReCount,
            this.ToolBarButton1,
            this.btnPrint,
            this.btnRefresh,
            this.btnExit});
            this.tbReportBase.DropDownArrows = true;
            this.tbReportBase.ImageList = this.ImageList1;
            this.tbReportBase.Location = new System.Drawing.Point(0, 0);
            this.tbReportBase.Name = "tbReportBase";
            this.tbReportBase.ShowToolTips = true;
            this.tbReportBase.Size = new System.Drawing.Size(632, 41);
            this.tbReportBase.TabIndex = 2;
            this.tbReportBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbReportBase_ButtonClick);
            // 
            // btnEdit
            // 
            this.btnEdit.ImageIndex = 6;
            this.btnEdit.Text = "编辑";
            this.btnEdit.Visible = false;
            // 
            // btnSave
            // 
            this.btnSave.ImageIndex = 0;
            this.btnSave.Text = "保存";
            this.btnSave.Visible = false;
            //
            // btnOpen
            //             
            this.btnOpen.ImageIndex = 1;
            this.btnOpen.Text = "打开";
            this.btnOpen.Visible = false;
            // 
            // ToolBarButton2
            // 
            this.ToolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.ToolBarButton2.Visible = false;
            // 
            // btnExcel
            // 
            this.btnExcel.ImageIndex = 2;
            this.btnExcel.Text = "导出Excel";
            //
            // btnCommit
            //
            this.btnCommit.ImageIndex = 7;
            this.btnCommit.Text = "上报";
            this.btnCommit.Visible = false;
            // 
            // btnReCount
            // 
            this.btnReCount.ImageIndex = 8;
            this.btnReCount.Text = "重新统计";
            this.btnReCount.Visible = false;
            // 
            // ToolBarButton1
            // 
            this.ToolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.ToolBarButton1.Visible = false;
            // 
            // btnPrint
            // 
            this.btnPrint.ImageIndex = 3;
            this.btnPrint.Text = "打印";
            this.btnPrint.Visible = false;
            // 
            // btnRefresh
            // 
            this.btnRefresh.ImageIndex = 4;
            this.btnRefresh.Text = "刷新";
            // 
            // btnExit
            // 
            this.btnExit.ImageIndex = 5;
            this.btnExit.Text = "退出";
            this.btnExit.Visible = false;
            // 
            // ImageList1
            // 
            this.ImageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.ImageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList1.ImageStream")));
            this.ImageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // axSpreadsheet1
            // 
            this.axSpreadsheet1.DataSource = null;
            this.axSpreadsheet1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axSpreadsheet1.Enabled = true;
            this.axSpreadsheet1.Location = new System.Drawing.Point(0, 41);
            this.axSpreadsheet1.Name = "axSpreadsheet1";
            this.axSpreadsheet1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axSpreadsheet1.OcxState")));
            this.axSpreadsheet1.Size = new System.Drawing.Size(632, 333);
            this.axSpreadsheet1.TabIndex = 3;
            // 
            // FrmCreditReport
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(632, 374);
            this.Controls.Add(this.axSpreadsheet1);
            this.Controls.Add(this.tbReportBase);
            this.Name = "FrmCreditReport";
            this.Text = "FrmCreditReport";
            ((System.ComponentModel.ISupportInitialize)(this.axSpreadsheet1)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
        /// <summary>
        /// Gives subclasses the spreadsheet control so FillGrid overrides can write cells.
        /// </summary>
        protected AxMicrosoft.Office.Interop.Owc11.AxSpreadsheet Sheet
        {
            get
            {
                return axSpreadsheet1;
            }
        }
        
        // 并列显示
        public virtual void EntryPoint( bool bMdiChild, bool bIsTopLevel, Control ParentForm )
		{
            // Three outcomes: an MDI child inside an MDI container form, a modal dialog, or a
            // borderless form embedded to fill ParentForm. For example, (true, true, an MDI
            // container form) gives a maximised child, and (false, anything, anything) gives a
            // dialog.
            if (bMdiChild == true)
            {
                if (bIsTopLevel == true)
                {
                    // Any Form, of a subclass too, can be the MDI parent; other controls get
                    // the form as a dialog.
                    if (ParentForm is Form)
                    {
                        Form mainform = ParentForm as Form;
                        if (mainform.IsMdiContainer)
                        {
                            this.MdiParent = mainform;
                            this.WindowState = FormWindowState.Maximized;
                            this.Show();
                        }
                        else
                        {
                            ShowDialog();
                        }
                    }
                    else
                    {
                        ShowDialog();
                    }
                }
                else
                {
                    // Here bIsTopLevel is false, so TopLevel becomes false, which WinForms
                    // requires before a form can be added to another control's Controls
                    // collection.
                    TopLevel = bIsTopLevel;
                    FormBorderStyle = FormBorderStyle.None;
                    ParentForm.Controls.Add(this);
                    this.Dock = System.Windows.Forms.DockStyle.Fill; 
                    this.BringToFront();
                    
                    // An exception from Show is caught here, so embedding never reports an error
                    // to the caller.
                    try
                    {
                        this.Show();
                    }                    
                    catch (Exception ex)
                    {
                        string ss = ex.Message;
                    }
                    
                }
            }              
            else
            {
                ShowDialog();
            }
			
		}


        // 根据报表文件，打开报表
        protected virtual void InitForm()
        {            
            // The template is loaded only when the file exists; otherwise the spreadsheet keeps
            // whatever content it already has.
            if (File.Exists(Application.StartupPath + "\\" + this.reportFile))
            {
                axSpreadsheet1.XMLURL = Application.StartupPath + "\\" + this.reportFile;
            }            
            // These display settings are applied whether or not a template was loaded.
            axSpreadsheet1.DisplayOfficeLogo = false;
            axSpreadsheet1.DisplayGridlines = false;
            axSpreadsheet1.DisplayToolbar = false;

        }

        private void tbReportBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Matching is on the button's display text, so changing a Text value in
            // InitializeComponent silently breaks its action. "打开" and "打印" have no case, and "刷新"
            // goes to ReadReport rather than RefreshData.
            switch (e.Button.Text)
            {
                case "编辑":
                    Edit();
                    break;
                case "保存":
                    Save();
                    break;
                case "导出Excel":
                    Export();
                    break;
                case "上报":
                    Commit();
                    break;
                case "重新统计":
                    Calculate();
                    break;
                case "刷新":
                    ReadReport();
                    break;
                case "退出":
                    this.Close();
                    break;                    
            }
        }

        // 根据条件 读取报表数据
        protected virtual void ReadReport()
        {
            SaveFormByThread sf = null;
            try
            {
                this.CSelectUnit = new C_T_SelectReportUnit();
                // Shows a progress window while loading; the finally block closes it on both
                // success and error.
                sf=new SaveFormByThread("正在加载数据...请稍候",GM_P_Configuration.AnimationType.Typing);

                axSpreadsheet1.DisplayOfficeLogo = false;
                axSpreadsheet1.DisplayGridlines = false;
                axSpreadsheet1.DisplayToolbar = false;
                this.InitForm(); 
              

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            finally
            {
                sf.TerminateThread();
            }
        }

        // 重新读取数据库，刷新数据
        protected virtual void Read( bool calculate ) // 是否要求重新计算
        {
            if (Business == null)
            {
                return;
            }
            SaveFormByThread sf = null;

            try
            {                
                this.CSelectUnit = new C_T_SelectReportUnit();
                sf = new SaveFormByThread("正在加载数据...请稍候", GM_P_Configuration.AnimationType.Typing);
                this.InitForm();
                this.ParameterList = new P_ParameterCollection[1];
                this.ParameterList[0] = new P_ParameterCollection( );
                // With calculate false, "open" is sent only when ExistsReport returns true. The
                // base version always returns false, so without an override the request is always
                // "calculate".
                if (calculate==true)
                {
                    this.ParameterList[0].Add( "Type" , "calculate" );                    
                }
                else
                {
                    if (this.ExistsReport(this.CSelectUnit.SelectedUnit.Unit,this.CSelectUnit.Year))
                    {
                        this.ParameterList[0].Add("Type", "open");                     
                    }
                    else
                    {
                        this.ParameterList[0].Add("Type", "calculate");  
                    }
                    
                } 
                // Business implementations receive the unit name, ID, code, year, unit and season
                // under these keys alongside "Type".
                this.ParameterList[0].Add("sName", this.CSelectUnit.SelectedUnit.Name);
                this.ParameterList[0].Add("nId", this.CSelectUnit.SelectedUnit.ID);
                this.ParameterList[0].Add("sCode", this.CSelectUnit.SelectedUnit.Code);
                this.ParameterList[0].Add("sYear", this.CSelectUnit.Year);
                this.ParameterList[0].Add("sUnit", this.CSelectUnit.SelectedUnit.Unit);
                this.ParameterList[0].Add("sSeason", this.CSelectUnit.Season);
                this.DataSource = this.Business.GetDataFromDataBase(ParameterList);

                // FillGrid runs only after the data call succeeds; any exception skips it and is
                // shown in a message box.
                this.FillGrid(this.StartCell);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            finally
            {
                sf.TerminateThread();
            }            
            
        }


        // 是否存在报表
        protected virtual bool ExistsReport(string unit,string year)
        {
            // Subclasses override this to let Read reopen a stored report instead of
            // recalculating.
            return false;
        }

        // 填充数据
        protected virtual void FillGrid(Point startPos)
        {

        }


        // 打开编辑功能
        protected virtual void Edit()
        {
            // Buttons[0] is btnEdit because it is added first, so its pushed state tracks whether
            // the spreadsheet toolbar is visible.
            axSpreadsheet1.DisplayToolbar = !axSpreadsheet1.DisplayToolbar;
            tbReportBase.Buttons[0].Pushed = !tbReportBase.Buttons[0].Pushed;
        }

        // 保存数据
        protected virtual bool Save()
        {
            return false;
        }

        // 导出至Excel
        protected virtual void Export()
        {
            // The export happens only when the user confirms a file name; the chosen action also
            // opens the result in Excel.
            SaveFileDialog sfd = new SaveFileDialog();
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                axSpreadsheet1.Export(sfd.FileName, Microsoft.Office.Interop.Owc11.SheetExportActionEnum.ssExportActionOpenInExcel, Microsoft.Office.Interop.Owc11.SheetExportFormat.ssExportAsAppropriate);
            }
        }

        // 上报
        protected virtual bool Commit()
        {
            return false;
        }

        // 重新统计
        protected virtual void Calculate()
        {
            // Forces "calculate" even when a stored report exists.
            this.Read(true);
        }


        // 刷新数据
        protected virtual void RefreshData()
        {
            // Lets ExistsReport decide between opening and recalculating.
            this.Read(false);
        }


	}
}
