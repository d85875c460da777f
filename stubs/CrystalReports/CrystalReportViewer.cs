// Stand-in for Crystal Reports' CrystalDecisions.Windows.Forms.CrystalReportViewer (the Crystal
// Reports viewer can't be had). It does not render the .rpt layout: it shows the template's name
// and the bound DataSet's tables as text, which is also the control's Text.
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : Control
    {
        private readonly TextBox page = new TextBox();
        private object reportSource;

        public CrystalReportViewer()
        {
            page.Multiline = true;
            page.ReadOnly = true;
            page.WordWrap = false;
            page.ScrollBars = ScrollBars.Both;
            page.BackColor = Color.White;
            page.Font = new Font(FontFamily.GenericMonospace, 10);
            page.Dock = DockStyle.Fill;
            Controls.Add(page);
        }

        public int ActiveViewIndex { get; set; }
        public bool DisplayGroupTree { get; set; }
        public bool ShowExportButton { get; set; }
        public bool ShowGroupTreeButton { get; set; }
        public bool ShowTextSearchButton { get; set; }

        public object ReportSource
        {
            get { return reportSource; }
            set
            {
                reportSource = value;
                ReportDocument document = value as ReportDocument;
                Text = document == null ? "" : string.Join("\r\n", document.ToLines());
                page.Text = Text;
            }
        }
    }
}
