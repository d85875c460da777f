/*
 * Loads an XML report description from a file path, then previews or prints it page by page, and
 * can export a field list and record rows to a CSV file. Setting XmlData parses the file into
 * dataXml, and Preview or Print then drive printDocument. Its PrintPage handler builds one element
 * per child of the root node through Parser, draws each element and adds a footer. The static
 * pageCounter is shared by every instance of the control: each job resets it and the page handler
 * advances it. The preview dialog gets an extra export button on its first load, and the XML file
 * is deleted after a preview or print.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Resources;
using System.IO;

using Teltavik.Slp.Resource;
using Teltavik.Slp.UI.WinControls;

namespace Teltavik.Slp.SlpClientTools
{
	public class PrintControl : System.Windows.Forms.UserControl
	{
		#region Private member attributes

        private System.ComponentModel.Container components = null;
        private Teltavik.Slp.UI.WinControls.ButtonEx buttonSetup;
        private System.Windows.Forms.Label labelStatus;
        private System.Drawing.Printing.PrintDocument printDocument;
        private System.Windows.Forms.PrintPreviewDialog printPreviewDialog;
        private System.Windows.Forms.PageSetupDialog pageSetupDialog;
        /// <summary>
        /// Format text handed unchanged to Parser.CreateElement for every element on every page.
        /// </summary>
        private string xmlFormat;
        /// <summary>
        /// Holds a file path rather than XML text: the setter loads it with XmlDocument.Load, and
        /// Preview and Print delete that file afterwards.
        /// </summary>
        private string xmlData;
        private ArrayList fieldNames;
        /// <summary>
        /// Export rows: each entry is itself an ArrayList whose items are written in fieldNames
        /// order.
        /// </summary>
        private ArrayList records;
        /// <summary>
        /// Given to every element built while drawing; when it is non-null the export button is
        /// hidden.
        /// </summary>
        public ArrayList imageData = null;		
		private XmlDocument dataXml = new XmlDocument();
		/// <summary>
		/// Static, so two controls printing at once would share one page number.
		/// </summary>
		public static int pageCounter = 1;

        public int imageCol;
        #endregion

        #region Public attributes

        public string XmlData
        {
            get { return xmlData; }
            // Any exception from loading is caught, so a bad path only changes the status label
            // text and never throws out of the setter.
            set
            {
                xmlData = value;

                try
                {
                    dataXml.Load(xmlData);
                    labelStatus.Text = Resource.ResourceManage.GetString("PrintInfo");
                }
                catch 
                {
                    labelStatus.Text = Resource.ResourceManage.GetString("PrintActInfo");
                }
            }
        }

        public ArrayList FieldNames
        {
            set { fieldNames = value; }
        }

        public ArrayList Records
        {
            set { records = value; }
        }

        public string XmlFormat
        {
            get { return xmlFormat; }
            set { xmlFormat = value; }
        }
        #endregion

        #region Initialization and others

        public PrintControl()
		{
			InitializeComponent();
            // The load handler removes itself after it first runs, so the dialog's extra button is
            // added only once.
            printPreviewDialog.Load += new EventHandler(printPreviewDialog_Load);	
            printDocument.BeginPrint += new PrintEventHandler(printDocument_BeginPrint);
		}

        public void Preview()
        {
            try
            {
                pageCounter = 1;
                // Clicks the item at index 5 of every toolbar dropdown menu; a menu with fewer
                // items throws, and the outer catch then ends Preview without showing the dialog.
                foreach (Control ct in printPreviewDialog.Controls)
                {
                    if (ct is ToolBar)
                    {
                        ToolBar tb = (ToolBar)ct;
                        foreach (ToolBarButton button in tb.Buttons)
                        {
                            if (button.DropDownMenu != null)
                            {
                                button.DropDownMenu.MenuItems[5].PerformClick();
                            }
                        }
                    }
                }
                // The dialog fills the primary screen's working area less 15 pixels in each
                // direction.
                printPreviewDialog.Height = Screen.PrimaryScreen.WorkingArea.Height - 15;
                printPreviewDialog.Width = Screen.PrimaryScreen.WorkingArea.Width - 15;
                printPreviewDialog.PrintPreviewControl.StartPage = 0;
                
                try
                {
                    // The preview renders through its own controller only while the document has
                    // none wrapped in a status dialog (Mono keeps such a controller).
                    printDocument.PrintController = null;
                    printPreviewDialog.ShowDialog();
                    // A new PrinterSettings describes the default printer, whose paper source
                    // count picks the controller for later prints from the dialog.
                    PrinterSettings settings = new PrinterSettings();
                    // With two or fewer paper sources on the default printer, the standard print
                    // controller is used. Either controller is wrapped so a status dialog is
                    // shown.
                    if (settings.PaperSources.Count <= 2)
                    {
                        printDocument.PrintController = new PrintControllerWithStatusDialog(new StandardPrintController());
                    }
                    else
                    {
                        printDocument.PrintController = new PrintControllerWithStatusDialog(new MyPrintController());
                    }
                }
                catch
                {
                    printDocument.PrintController.OnEndPrint(printDocument, new PrintEventArgs());
                }

                // The parsed document stays in dataXml, so later previews still render after the
                // file is gone.
                if (File.Exists(xmlData))
                {
                    File.Delete(xmlData);
                }
                
                
            }
            catch{}
        }

        public void Print()
        {
            try
            {
                pageCounter = 1;
                // PrintDocument.Print raises BeginPrint and every PrintPage synchronously before
                // it returns, so the file is deleted only after the last page.
                printDocument.Print();
                if (File.Exists(xmlData))
                {
                    File.Delete(xmlData);
                }
            }
            catch 
            {
                printDocument.PrintController.OnEndPrint(printDocument, new PrintEventArgs());
            }
        }

		/// <summary>
		/// Clean up any resources being used.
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
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PrintControl));
            this.buttonSetup = new Teltavik.Slp.UI.WinControls.ButtonEx();
            this.labelStatus = new System.Windows.Forms.Label();
            this.printDocument = new System.Drawing.Printing.PrintDocument();
            this.printPreviewDialog = new System.Windows.Forms.PrintPreviewDialog();
            this.pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
            this.SuspendLayout();
            // 
            // buttonSetup
            // 
            this.buttonSetup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSetup.Location = new System.Drawing.Point(119, 6);
            this.buttonSetup.Name = "buttonSetup";
            this.buttonSetup.Size = new System.Drawing.Size(85, 26);
            this.buttonSetup.TabIndex = 9;
            this.buttonSetup.Text = "Print Setup";
            this.buttonSetup.Click += new System.EventHandler(this.buttonSetup_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelStatus.Location = new System.Drawing.Point(8, 12);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(106, 20);
            this.labelStatus.TabIndex = 8;
            this.labelStatus.Text = "Report";
            // 
            // printDocument
            // 
            this.printDocument.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.PdPrintPage);
            // 
            // printPreviewDialog
            // 
            this.printPreviewDialog.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.printPreviewDialog.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.printPreviewDialog.ClientSize = new System.Drawing.Size(400, 300);
            this.printPreviewDialog.Document = this.printDocument;
            this.printPreviewDialog.Enabled = true;
            this.printPreviewDialog.Location = new System.Drawing.Point(289, 8);
            this.printPreviewDialog.MinimumSize = new System.Drawing.Size(375, 250);
            this.printPreviewDialog.Name = "printPreviewDialog";
            this.printPreviewDialog.TransparencyKey = System.Drawing.Color.Empty;
            this.printPreviewDialog.Visible = false;
            // 
            // pageSetupDialog
            // 
            this.pageSetupDialog.Document = this.printDocument;
            // 
            // PrintControl
            // 
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.Controls.Add(this.buttonSetup);
            this.Controls.Add(this.labelStatus);
            this.Name = "PrintControl";
            this.Size = new System.Drawing.Size(208, 37);
            this.Load += new System.EventHandler(this.PrintControl_Load);
            this.ResumeLayout(false);
        }
        #endregion

        #region Print

        private void PdPrintPage(object sender, PrintPageEventArgs ev)
		{
			try
			{
				Graphics g = ev.Graphics;
				// Elements and the footer are drawn in millimetres, while the page sizes below are
				// in hundredths of an inch.
				g.PageUnit = GraphicsUnit.Millimeter;
				bool nextPage = false;
				PrintElement pe = null;

                int printWidth;//宽度
				int	printHeight;//高度
				// printHeight holds the page's vertical extent and printWidth the horizontal one,
				// both in hundredths of an inch, whichever the orientation. The footer placement
				// below depends on that.
				if(!printDocument.DefaultPageSettings.Landscape)
				{
					printHeight = printDocument.DefaultPageSettings.PaperSize.Height;
					printWidth = printDocument.DefaultPageSettings.PaperSize.Width;
				}
				else
				{
					printHeight = printDocument.DefaultPageSettings.PaperSize.Width;
					printWidth = printDocument.DefaultPageSettings.PaperSize.Height;
				}
				// A missing root element or an empty root makes this loop or the footer throw; the
				// catch swallows it and HasMorePages stays false, so printing ends.
				foreach(XmlNode nodeElement in dataXml["root"].ChildNodes)
				{
					// Each element gets a paper size with the horizontal extent as width.
					pe = Parser.CreateElement(nodeElement,new PaperSize("",printWidth,printHeight),xmlFormat);
					// pe is reused, so the footer's total page count comes from the last element
					// drawn.
					pe.imageData = imageData;
					// The table's row counter is shared with every other preview, so the first page starts at row 0.
					if(pageCounter == 1 && nodeElement.Name == "table")
						((Table)pe).MyCount = 0;
					// Only the last element's return value decides whether another page follows.
					nextPage = pe.Draw(g);
				}
				Font drawFont = new Font(SystemInformation.MenuFont.Name,12);
				Brush drawBrush = new SolidBrush(Color.Black);
				g.DrawString("Page: " + (pageCounter).ToString() + "/Total: " + pe.totalPage.ToString(),
					drawFont,drawBrush,10,Convert.ToInt32(printHeight/100.0 * PrintElement.INCH_MM)-5);
				g.DrawString("Printed: " + DateTime.Now.ToShortDateString(),drawFont,drawBrush,
					Convert.ToInt32(printWidth/100.0 * PrintElement.INCH_MM)-50,Convert.ToInt32(printHeight/100.0 * PrintElement.INCH_MM)-5);
                
				if(nextPage == true)
				{
					// The counter advances only when another page follows, so the footer of the
					// next page shows the new number.
					pageCounter++;
				}
				ev.HasMorePages = nextPage;
			}
			catch{}
		}

		#endregion

		#region Print Setting

		private void buttonSetup_Click(object sender, System.EventArgs e)
		{
			// Only paper, source and orientation can be changed; the margins are left as they are.
			pageSetupDialog.AllowMargins = false;
			pageSetupDialog.ShowDialog();
			// The dialog's settings are copied back whatever button closed it.
			printDocument.DefaultPageSettings = pageSetupDialog.PageSettings;
		}

		#endregion

        #region Event

        private void PrintControl_Load(object sender, System.EventArgs e)
		{
		}

        private void printDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            // Every job starts at page 1, the preview dialog's own print button included.
            pageCounter = 1;
        }

        private void printPreviewDialog_Load(object sender, EventArgs e)
        {
            // The button is built on every run of this handler, which happens once because of the
            // removal below.
            Button but = new Button();
            but.Text = ResourceManage.GetString("Export");
            but.TextAlign = ContentAlignment.MiddleCenter;
            but.Size = new Size(70, 23);
            but.FlatStyle = FlatStyle.Popup;
            but.Click += new EventHandler(export_Click);

            foreach (Control ct in printPreviewDialog.Controls)
            {
                if (ct is ToolBar)
                {
                    ToolBar tb = (ToolBar)ct;
                    // Placed 200 pixels right of the last toolbar button's left edge; without a
                    // toolbar the button keeps its default location.
                    int x = tb.Buttons[tb.Buttons.Count - 1].Rectangle.X;
                    but.Location = new Point(x + 200, 4);
                    break;
                }
            }
            printPreviewDialog.Controls.Add(but);
            but.BringToFront();
            // The dialog is shown again by each Preview; it keeps this button.
            printPreviewDialog.Load -= new EventHandler(printPreviewDialog_Load);

            if (imageData != null)
            {
                but.Visible = false;
            }
        }

        private void export_Click(object sender, System.EventArgs e)
        {
            // Exporting does nothing unless both FieldNames and Records were set.
            if (fieldNames == null || records == null) return;
           
            string file = "";//CSV文件名
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = ResourceManage.GetString("TitleTextFilter");
            if (sfd.ShowDialog() != DialogResult.OK) return;
            file = sfd.FileName;

            //文件信息
            FileStream fs = null;
            StreamWriter sw = null;

            string title = "",content = "";
            int desCol = -1;
            int i = 0;

            try
            {
                // FileMode.Create truncates an existing file, and FileShare.None locks it while
                // writing.
                fs = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None); //如果没有文件则创建
                // Encoding.Default writes in the system's ANSI code page.
                sw = new StreamWriter(fs, System.Text.Encoding.Default); //必须使用ANSI编码保存以支持直接进入Excel             
                
                for (i = 0; i < fieldNames.Count; i++)//写title信息
                {
                    if (fieldNames[i].ToString().Trim() == "Description")//不加引会换行
                    {
                        // If several columns are titled Description, only the last one is always quoted.
                        desCol = i;
                    }
                    // Each title goes through PreviewControl.CsvField and gets a trailing comma,
                    // which the Substring below removes from the end of the line.
                    title = title + PreviewControl.CsvField(fieldNames[i].ToString()) + ",";
                }
                // An empty fieldNames list makes this Substring throw. The catch then shows the
                // error and leaves an empty file.
                sw.WriteLine(title.Substring(0, title.Length - 1));
                
                foreach (ArrayList rec in records)
                {
                    content = "";
                    for (i = 0; i < rec.Count; i++)
                    {
                        if (i == desCol)
                        {
                            // The Description column is always quoted, with quotes doubled and
                            // CRLF replaced by the literal text \x0d\x0a; a value a"b becomes
                            // "a""b".
                            content = content + "\"" + rec[i].ToString().Replace("\r\n","\\x0d\\x0a").Replace("\"", "\"\"") + "\",";
                        }
                        else
                            content = content + PreviewControl.CsvField(rec[i].ToString()) + ",";
                    }
                    // An empty record makes this throw; the error is shown and the remaining
                    // records are not written.
                    sw.WriteLine(content.Substring(0, content.Length - 1));
                }               
            }
            catch (Exception ex)
            {
                // Errors are reported in a message box, so the rows written before the failure
                // stay in the file.
                MessageBox.Show(ex.Message, ResourceManage.GetString("Export"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (sw != null)
                {
                    // Closing the writer flushes its buffer before the stream is closed.
                    sw.Close();
                    sw = null;
                }
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
            }
        }

        #endregion
    }
}
