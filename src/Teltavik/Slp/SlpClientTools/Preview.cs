/*
 * Shows an XML report in a print-preview form one page at a time, prints it, and exports result
 * rows to a CSV file. The XmlData setter loads the report into memory, and Load then deletes that
 * file, so XmlData must be set before the form is shown. Each page is drawn by walking the
 * children of the data's root, building one element per node through Parser.CreateElement, drawing
 * it, and adding a page and date footer. Preview renders one page per PrintDocument and moves
 * between pages with the static pagePreview counter and counterData, which holds the table row
 * count each page starts from. Printing instead lets PrintDocument call back until no pages
 * remain.
 */
namespace Teltavik.Slp.SlpClientTools
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing.Printing;
	using System.IO;
	using System.Xml;
	using Teltavik.Slp.Resource;
	using Teltavik.Slp.UI.WinControls;

	/// <summary>
	/// Print preview form for XML reports.
	/// </summary>
	public class PreviewControl : Form
	{
		private Teltavik.Slp.UI.WinControls.ButtonEx buttonPrev;
		private Teltavik.Slp.UI.WinControls.ButtonEx buttonNext;
		private Teltavik.Slp.UI.WinControls.ButtonEx buttonPrint;
		private Teltavik.Slp.UI.WinControls.ButtonEx buttonExport;
		private Teltavik.Slp.UI.WinControls.ButtonEx buttonClose;
		private System.Drawing.Printing.PrintDocument printDocument;
		private System.Windows.Forms.PrintPreviewControl printPreviewControl;
		private string xmlFormat;
		private string xmlData;
		private ArrayList fieldNames;
		private ArrayList records;

		/// <summary>
		/// Holds the parsed report; both page handlers read its root's children on every render, so
		/// it must be loaded through XmlData before any page is drawn.
		/// </summary>
		private XmlDocument dataXml = new XmlDocument();

		/// <summary>
		/// XML Report Data.
		/// </summary>
		public string XmlData
		{
			get{ return xmlData; }
			// Loads the file at once with external resolution turned off, so deleting the file
			// later in Load or DoPrint leaves the report held here intact.
			set{ xmlData = value; dataXml.XmlResolver = null; dataXml.Load(xmlData); }
		}

		/// <summary>
		/// Column Names of Result Data.
		/// </summary>
		public ArrayList FieldNames
		{
			set{ fieldNames = value; }
		}

		/// <summary>
		/// Column Values of Result Data.
		/// </summary>
		public ArrayList Records
		{
			set{ records = value; }
		}

		/// <summary>
		/// XML Print Format.
		/// </summary>
		public string XmlFormat
		{
			get{ return xmlFormat; }
			set{ xmlFormat = value; }
		}
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// When set, Load hides the Export button, and every element created for a page receives
		/// this list before it draws.
		/// </summary>
		public ArrayList imageData = null;
		
		/// <summary>
		/// Starting table row count for each preview page, indexed by page number: Load adds two
		/// zeros, so index 0 is unused and page 1 starts at row 0.
		/// </summary>
		private ArrayList counterData = null;
		/// <summary>
		/// Row count the table reached on the last preview page that reported more pages;
		/// buttonNext_Click stores it as the next page's start.
		/// </summary>
		private int nCurrentCount = 0;

		public int imageCol = 0;

		/// <summary>
		/// Static, so both counters are shared by every PreviewControl instance and are reset in
		/// Load and DoPrint.
		/// </summary>
		public static int pagePreview = 1; //Print Preview page number
		public static int pagePrint = 1; //Print Printer page number

        /// <summary>
        /// Set by DoPrint so that only the first table drawn in a print job is started from row 0.
        /// </summary>
        private bool bFirstPage;

		private PageSetupDialog pageSetupDialog;

		/// <summary>
		/// Constructs
		/// </summary>
		public PreviewControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Language translating.
			ResourceManage.ChangeControlText(this.Controls);
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.printPreviewControl = new System.Windows.Forms.PrintPreviewControl();
			this.printDocument = new System.Drawing.Printing.PrintDocument();
			this.buttonPrev = new Teltavik.Slp.UI.WinControls.ButtonEx();
			this.buttonNext = new Teltavik.Slp.UI.WinControls.ButtonEx();
			this.buttonPrint = new Teltavik.Slp.UI.WinControls.ButtonEx();
			this.buttonExport = new Teltavik.Slp.UI.WinControls.ButtonEx();
			this.buttonClose = new Teltavik.Slp.UI.WinControls.ButtonEx();
			this.pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
			this.SuspendLayout();
			// 
			// printPreviewControl
			// 
			this.printPreviewControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.printPreviewControl.AutoZoom = false;
			this.printPreviewControl.Location = new System.Drawing.Point(0, 45);
			this.printPreviewControl.Name = "printPreviewControl";
			this.printPreviewControl.Size = new System.Drawing.Size(792, 528);
			this.printPreviewControl.TabIndex = 2;
			this.printPreviewControl.Zoom = 0.75;
			// 
			// buttonPrev
			// 
			this.buttonPrev.Location = new System.Drawing.Point(8, 8);
			this.buttonPrev.Name = "buttonPrev";
			this.buttonPrev.Size = new System.Drawing.Size(85, 26);
			this.buttonPrev.TabIndex = 10;
			this.buttonPrev.Text = "<< Pre&v Page";
			this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
			// 
			// buttonNext
			// 
			this.buttonNext.Location = new System.Drawing.Point(112, 8);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new System.Drawing.Size(85, 26);
			this.buttonNext.TabIndex = 11;
			this.buttonNext.Text = "&Next Page >>";
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonPrint
			// 
			this.buttonPrint.Location = new System.Drawing.Point(216, 8);
			this.buttonPrint.Name = "buttonPrint";
			this.buttonPrint.Size = new System.Drawing.Size(85, 26);
			this.buttonPrint.TabIndex = 12;
			this.buttonPrint.Text = "&Print";
			this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
			// 
			// buttonExport
			// 
			this.buttonExport.Location = new System.Drawing.Point(320, 8);
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.Size = new System.Drawing.Size(85, 26);
			this.buttonExport.TabIndex = 13;
			this.buttonExport.Text = "&Export...";
			this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.Location = new System.Drawing.Point(424, 8);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(85, 26);
			this.buttonClose.TabIndex = 14;
			this.buttonClose.Text = "&Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// pageSetupDialog
			// 
			this.pageSetupDialog.Document = this.printDocument;
			// 
			// PreviewControl
			// 
			this.AcceptButton = this.buttonClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(792, 573);			
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonExport);
			this.Controls.Add(this.buttonPrint);
			this.Controls.Add(this.buttonNext);
			this.Controls.Add(this.buttonPrev);
			this.Controls.Add(this.printPreviewControl);
			this.Name = "PreviewControl";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Preview";
			this.Load += new System.EventHandler(this.PreviewControl_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void PreviewControl_Load(object sender, System.EventArgs e)
		{
			nCurrentCount = 0;
			pagePreview = 1;
			printDocument = new PrintDocument();
			// The dialog was given printDocument in InitializeComponent, so its PageSettings is
			// that document's settings object; each new document here and in the button handlers
			// takes the same object, so choices made in DoSetup carry over.
			printDocument.DefaultPageSettings = pageSetupDialog.PageSettings;
			printDocument.PrintPage  += new PrintPageEventHandler(this.PdPreviewPage);
			printPreviewControl.Document = printDocument;
			printPreviewControl.Show();

			counterData = new ArrayList();
			counterData.Add(0);
			counterData.Add(0);
			if(this.imageData != null)
				buttonExport.Visible = false;

			// The data was already read into dataXml by the XmlData setter, so the file is no
			// longer needed.
			if (File.Exists(xmlData)==true)
				File.Delete(xmlData);
		} //PreviewControl_Load

		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		} //buttonClose

		private void PdPreviewPage(object sender, PrintPageEventArgs ev)
		{
			// Any exception while drawing is swallowed, leaving whatever was drawn so far on the
			// page.
			try
			{
				Graphics g = ev.Graphics;
				g.PageUnit = GraphicsUnit.Millimeter;
				bool IsMorePages = false;
				PrintElement element = null;

                int nWidth, nHeight;
                // PaperSize gives portrait dimensions in hundredths of an inch; for landscape they
                // are swapped, so A4's 827 x 1169 becomes 1169 x 827.
                if (!printDocument.DefaultPageSettings.Landscape)
                {
                    nHeight = printDocument.DefaultPageSettings.PaperSize.Height;
                    nWidth = printDocument.DefaultPageSettings.PaperSize.Width;
                }
                else
                {
                    nWidth = printDocument.DefaultPageSettings.PaperSize.Height;
                    nHeight = printDocument.DefaultPageSettings.PaperSize.Width;
                }

				foreach (XmlNode nodeElement in dataXml["root"].ChildNodes)
				{	
					element = Parser.CreateElement(nodeElement,
						new PaperSize("", nWidth, nHeight),xmlFormat);
					element.imageData =imageData;
					// The table resumes from the row count stored for the current page.
					if(nodeElement.Name == "table")
						((Table)element).MyCount  = Convert.ToInt32(counterData[pagePreview]);
					
					// After the loop IsMorePages holds the result of the last element in document
					// order, not only of the table.
					IsMorePages = element.Draw(g);

					if(IsMorePages && nodeElement.Name == "table")
						{
							nCurrentCount = ((Table)element).MyCount;
						}
				} //end of foreach

				Font drawFont = new System.Drawing.Font(SystemInformation.MenuFont.Name,
					12);
				Brush drawBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

				// This converts hundredths of an inch to millimetres: A4's 1169 gives 296.9, rounded
				// to 297; less 5, the footer sits at 292 mm.
				g.DrawString("Page: "+pagePreview.ToString()+"/Total: "+element.totalPage.ToString(), drawFont, drawBrush, 10, Convert.ToInt32(nHeight/100.0*PrintElement.INCH_MM)-5);
				g.DrawString("Printed: "+DateTime.Now.ToShortDateString(), drawFont, drawBrush, Convert.ToInt32(nWidth/100.0*PrintElement.INCH_MM)-50, Convert.ToInt32(nHeight/100.0*PrintElement.INCH_MM)-5);

				if(IsMorePages)
				{
					buttonNext.Enabled = true;
				}
				else
				{
					buttonNext.Enabled = false;
				}

				if(pagePreview>1)
					buttonPrev.Enabled = true;
				else
					buttonPrev.Enabled = false;

				// Always false, since preview shows one page per document and paging is driven by
				// the Prev and Next buttons.
				ev.HasMorePages = false;
				this.Refresh();
			}
			catch
			{		}
		} //PdPagePreview


		/// <summary>
		/// Draws one printed page; PrintDocument keeps calling it while HasMorePages is true, and
		/// the elements are rebuilt from dataXml on each call.
		/// </summary>
		private void PdPrintPage(object sender, PrintPageEventArgs ev)
		{
			try
			{
				Graphics g = ev.Graphics;
				g.PageUnit = GraphicsUnit.Millimeter;
				bool IsMorePages = false;
				PrintElement element = null;

                int nWidth, nHeight;
                if (!printDocument.DefaultPageSettings.Landscape)
                {
                    nHeight = printDocument.DefaultPageSettings.PaperSize.Height;
                    nWidth = printDocument.DefaultPageSettings.PaperSize.Width;
                }
                else
                {
                    nWidth = printDocument.DefaultPageSettings.PaperSize.Height;
                    nHeight = printDocument.DefaultPageSettings.PaperSize.Width;
                }

				foreach (XmlNode nodeElement in dataXml["root"].ChildNodes)
				{	
					element = Parser.CreateElement(nodeElement,
						new PaperSize("", nWidth, nHeight),xmlFormat);
					element.imageData = imageData;
					// Only the first table of the job is set to row 0; on later pages MyCount is
					// left as the newly created Table sets it.
					if(bFirstPage && nodeElement.Name == "table")
					{
						bFirstPage = false;
						((Table)element).MyCount  = 0;
					}
					IsMorePages = element.Draw(g);
				} //end of foreach

				Font drawFont = new System.Drawing.Font(SystemInformation.MenuFont.Name, 12);
				Brush drawBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);

				g.DrawString("Page: "+pagePrint.ToString()+"/Total: "+element.totalPage.ToString(), drawFont, drawBrush, 10, Convert.ToInt32(nHeight/100.0*PrintElement.INCH_MM)-5);
				g.DrawString("Printed: "+DateTime.Now.ToShortDateString(), drawFont, drawBrush, Convert.ToInt32(nWidth/100.0*PrintElement.INCH_MM)-50, Convert.ToInt32(nHeight/100.0*PrintElement.INCH_MM)-5);

				if(IsMorePages)
					pagePrint += 1;

				ev.HasMorePages = IsMorePages;

				this.Refresh();
			}
			catch
			{		}
		} //PdPrintPage

		private void buttonPrev_Click(object sender, System.EventArgs e)
		{
			// Never goes below 1; the start counts stay in counterData, so the earlier page is
			// redrawn from its stored count.
			if(pagePreview > 1)
				pagePreview -= 1;

			printDocument = new PrintDocument();
			printDocument.DefaultPageSettings = pageSetupDialog.PageSettings;
			printDocument.PrintPage  += new PrintPageEventHandler(this.PdPreviewPage);
			printPreviewControl.Document = printDocument;
			printPreviewControl.InvalidatePreview();
		}

		private void buttonNext_Click(object sender, System.EventArgs e)
		{
			// Example: page 1 leaves the table's MyCount at 40, so nCurrentCount is 40;
			// pagePreview becomes 2 and counterData[2] becomes 40, and page 2 starts at row 40.
			pagePreview += 1;
			CountPages(pagePreview);

			printDocument = new PrintDocument();
			printDocument.DefaultPageSettings = pageSetupDialog.PageSettings;
			printDocument.PrintPage  += new PrintPageEventHandler(this.PdPreviewPage);
			printPreviewControl.Document = printDocument;
			printPreviewControl.InvalidatePreview();
		}

		private void CountPages(int page)
		{
			// Appends when the page has no entry yet, otherwise overwrites, so revisiting a page
			// after going back records its start again from the page just drawn.
			if(page > counterData.Count-1)
				counterData.Add(nCurrentCount);
			else
				counterData[page] = nCurrentCount;
		} //CountPages

		private void buttonExport_Click(object sender, System.EventArgs e)
		{
			// With either list missing, no dialog is shown and no file is written.
			if(fieldNames == null || records == null)
				return;
			string fileName="";
			SaveFileDialog saveDlg = new SaveFileDialog();
			saveDlg.Filter = ResourceManage.GetString("TitleTextFilter");
			if (saveDlg.ShowDialog() != DialogResult.OK)
				return;
			else
				fileName = saveDlg.FileName;
			FileStream fs = null;
			StreamWriter sw = null;
			string colNames = "";
			string dataToSave = "";
			// Stays -1 when no column is named Description, and then no column gets the special
			// encoding.
			int desCol = -1;

			try
			{
				fs = new FileStream(fileName,FileMode.Create ,FileAccess.Write , FileShare.None);
						
				sw = new StreamWriter(fs ,System.Text.Encoding.Default);
						
				for(int colIndex=0; colIndex<fieldNames.Count; colIndex++)
				{
					if(fieldNames[colIndex].ToString().Trim() == "Description")
						desCol = colIndex;
					colNames += CsvField(fieldNames[colIndex].ToString())+",";
				}
				// This drops the trailing comma. An empty field list makes the length -1 and
				// Substring throws; the catch then shows the error, with the file already created.
				sw.WriteLine(colNames.Substring(0, colNames.Length-1));
						
				foreach(ArrayList rec in records)
				{
					dataToSave="";
					for(int colIndex=0; colIndex<rec.Count; colIndex++)
					{
						if(colIndex==desCol)
						{
							// Description values are always quoted, with quotes doubled and each
							// CR LF written as the literal text \x0d\x0a, so the row stays on one
							// line.
							dataToSave += "\""+rec[colIndex].ToString().Replace("\r\n", "\\x0d\\x0a").Replace("\"", "\"\"")+"\",";
						}
						else
							dataToSave +=CsvField(rec[colIndex].ToString())+",";
					}
					sw.WriteLine(dataToSave.Substring(0, dataToSave.Length-1));
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ResourceManage.GetString("Export"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Writer then stream are closed in finally, so the file is released even after an
				// error has been shown.
				if(sw!=null)
					sw.Close();
				if(fs!=null)
					fs.Close();
			}
		} //buttonExport

		/// <summary>
		/// A value as a CSV field: quoted, with its quotes doubled, where it holds a comma, a quote or
		/// a line break, so that it stays one column.
		/// </summary>
		internal static string CsvField(string value)
		{
			// Example: a,b"c becomes "a,b""c", while plain abc comes back unchanged.
			if(value.IndexOfAny(new char[]{',', '"', '\r', '\n'}) < 0)
				return value;
			return "\""+value.Replace("\"", "\"\"")+"\"";
		}

		private void buttonPrint_Click(object sender, System.EventArgs e)
		{
			this.DoPrint();
		} //buttonPrint

		/// <summary>
		/// Print blocks while it calls PdPrintPage page by page until HasMorePages is false; only
		/// after that is the data file deleted.
		/// </summary>
		public void DoPrint()
		{
			try
			{
				bFirstPage = true;
				pagePrint = 1;
				printDocument = new PrintDocument();
				printDocument.DefaultPageSettings = pageSetupDialog.PageSettings;
				printDocument.PrintPage  += new PrintPageEventHandler(this.PdPrintPage);
				printDocument.Print();

				if (File.Exists(xmlData)==true)
					File.Delete(xmlData);
			}
			catch
			{
				// On failure the document's print controller is told to end the job.
				printDocument.PrintController.OnEndPrint(printDocument, new PrintEventArgs());
			}
		} //DoPrint

		/// <summary>
		/// Shows page setup with margins locked, and applies the settings whether or not the dialog
		/// was confirmed.
		/// </summary>
		public void DoSetup()
		{
			pageSetupDialog.AllowMargins = false;
			pageSetupDialog.ShowDialog();
			printDocument.DefaultPageSettings = pageSetupDialog.PageSettings;
		}
	} //PreviewControl

	/// <summary>
	/// This component is used to intercept exceptions.
	/// </summary>
	public class MyPrintController: StandardPrintController
	{
		public MyPrintController(): base(){}

		/// <summary>
		/// Any exception raised while ending the job is swallowed and the event is marked
		/// cancelled.
		/// </summary>
		public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
		{
			try
			{
				base.OnEndPrint (document, e);
			}
			catch
			{
				e.Cancel=true;
			}
		} //OnEndPrint
		/// <summary>
		/// Any exception raised while ending a page is swallowed and the event is marked cancelled.
		/// </summary>
		public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
		{
			try
			{
				base.OnEndPage (document, e);
			}
			catch
			{
				e.Cancel=true;
			}
		} //OnEndPage
	} //MyPrintController
}
