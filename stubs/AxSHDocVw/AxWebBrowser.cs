// Stand-in for the Internet Explorer browser control (AxSHDocVw.AxWebBrowser and the SHDocVw enums), which
// does not run here. It is not a browser: it shows the report page it is sent to by a small drawing of the
// report's own HTML (rows, text, bold, line breaks, read-only inputs, images, cell heights and alignment).
// ExecWB(PRINT) prints that page through a PrintDocument with the margins that IE keeps in
// HKCU\Software\Microsoft\Internet Explorer\PageSetup; ExecWB(PAGESETUP) opens the page setup dialog and
// writes the margins back there. Its events are never raised.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SHDocVw
{
	public enum OLECMDID { OLECMDID_PRINT = 6, OLECMDID_PAGESETUP = 8 }
	public enum OLECMDEXECOPT { OLECMDEXECOPT_PROMPTUSER = 1, OLECMDEXECOPT_DONTPROMPTUSER = 2 }
}

namespace AxSHDocVw
{
	public class DWebBrowserEvents2_UpdatePageStatusEvent { }
	public class DWebBrowserEvents2_PrintTemplateInstantiationEvent { }
	public delegate void DWebBrowserEvents2_UpdatePageStatusEventHandler(object sender, DWebBrowserEvents2_UpdatePageStatusEvent e);
	public delegate void DWebBrowserEvents2_PrintTemplateInstantiationEventHandler(object sender, DWebBrowserEvents2_PrintTemplateInstantiationEvent e);

	public class AxWebBrowser : ScrollableControl, ISupportInitialize
	{
		class Item { public string Text; public Image Img; public bool Box, Bold; public int Width; public string Align = ""; }
		class Row { public ArrayList Items = new ArrayList(); public int Height; public string Align = ""; public bool Cont; }

		const string Key = @"Software\Microsoft\Internet Explorer\PageSetup";
		ArrayList rows = new ArrayList();
		PrintDocument doc = new PrintDocument();

		public event DWebBrowserEvents2_UpdatePageStatusEventHandler UpdatePageStatus { add { } remove { } }
		public event DWebBrowserEvents2_PrintTemplateInstantiationEventHandler PrintTemplateInstantiation { add { } remove { } }
		public AxHost.State OcxState { get; set; }

		public AxWebBrowser()
		{
			BackColor = Color.White;
			AutoScroll = true;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
			// libgdiplus draws text wrongly in the printer's unit (Display): print in points, scaled from hundredths of an inch.
			doc.PrintPage += (s, e) => { e.Graphics.PageUnit = GraphicsUnit.Point; e.Graphics.ScaleTransform(0.72f, 0.72f); Draw(e.Graphics, e.MarginBounds.Left, e.MarginBounds.Top); };
		}
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		/// <summary>
		/// The real control loads any URL; here url is read only as a local file path, decoded with
		/// the system default encoding, and flags, targetFrame, postData and headers are ignored.
		/// </summary>
		public void Navigate(string url, ref object flags, ref object targetFrame, ref object postData, ref object headers)
		{
			doc.DocumentName = Path.GetFileName(url);
			Parse(Encoding.Default.GetString(File.ReadAllBytes(url)));
			using (Graphics g = CreateGraphics()) AutoScrollMinSize = Draw(g, 10, 10, false) + new Size(20, 20);
			Invalidate();
		}

		/// <summary>
		/// cmdexecopt, pvaIn and pvaOut are ignored. With OLECMDEXECOPT_PROMPTUSER the real control
		/// shows a print dialog, but this stub prints at once without one for every command other
		/// than page setup.
		/// </summary>
		public void ExecWB(SHDocVw.OLECMDID cmdID, SHDocVw.OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
		{
			string[] sides = { "margin_left", "margin_right", "margin_top", "margin_bottom" };
			using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(Key))
			{
				int[] m = { 75, 75, 75, 75 };
				for (int i = 0; i < 4; i++)
					if (rk.GetValue(sides[i]) != null) m[i] = (int)(double.Parse(rk.GetValue(sides[i]).ToString()) * 100);
				doc.DefaultPageSettings.Margins = new Margins(m[0], m[1], m[2], m[3]);
				if (cmdID == SHDocVw.OLECMDID.OLECMDID_PAGESETUP)
				{
					PageSetupDialog d = new PageSetupDialog { Document = doc };
					if (d.ShowDialog(this) != DialogResult.OK) return;
					Margins n = doc.DefaultPageSettings.Margins;
					m = new int[] { n.Left, n.Right, n.Top, n.Bottom };
					for (int i = 0; i < 4; i++) rk.SetValue(sides[i], ((double)m[i] / 100).ToString());
					return;
				}
			}
			doc.Print();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
			Draw(e.Graphics, 10, 10);
		}

		/// <summary>Splits the page into rows of text, boxes (inputs) and images.</summary>
		void Parse(string html)
		{
			rows.Clear();
			Row row = new Row();
			rows.Add(row);
			bool bold = false, title = false;
			foreach (Match m in Regex.Matches(html, @"<(/?)(\w+)([^>]*)>|([^<]+)"))
			{
				string tag = m.Groups[2].Value.ToLower(), attrs = m.Groups[3].Value;
				bool close = m.Groups[1].Value == "/";
				if (m.Groups[4].Success)
				{
					string text = WebUtility.HtmlDecode(m.Groups[4].Value).Trim();
					if (text != "" && !title) row.Items.Add(new Item { Text = text, Bold = bold });
				}
				else if (tag == "title") title = !close;
				else if (tag == "b") bold = !close;
				else if (tag == "tr" && !close) rows.Add(row = new Row());
				else if (tag == "br") rows.Add(row = new Row { Cont = true, Align = row.Align });
				else if (tag == "td" && !close)
				{
					int h;
					if (int.TryParse(Attr(attrs, "height"), out h)) row.Height = Math.Max(row.Height, h);
					if (Attr(attrs, "align") != "") row.Align = Attr(attrs, "align").ToLower();
				}
				else if (tag == "input")
				{
					int size;
					int.TryParse(Attr(attrs, "size"), out size);
					string style = Attr(attrs, "style").ToLower();
					row.Items.Add(new Item { Box = true, Text = WebUtility.HtmlDecode(Attr(attrs, "value")), Width = (size + 1) * 7, Align = style.Contains("right") ? "right" : style.Contains("center") ? "center" : "" });
				}
				else if (tag == "img" && File.Exists(Attr(attrs, "src")))
					row.Items.Add(new Item { Img = Image.FromStream(new MemoryStream(File.ReadAllBytes(Attr(attrs, "src")))) });
			}
		}

		static string Attr(string attrs, string name)
		{
			Match m = Regex.Match(attrs, @"\b" + name + @"\s*=\s*(""([^""]*)""|([^\s>]+))", RegexOptions.IgnoreCase);
			return m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
		}

		/// <summary>Draws the rows from (left, top); returns the size they take. Rows are aligned within the widest row.</summary>
		Size Draw(Graphics g, int left, int top, bool paint = true)
		{
			Font plain = Font, bold = new Font(Font, FontStyle.Bold);
			int width = 0, y = top;
			foreach (Row r in rows) width = Math.Max(width, RowSize(g, r, plain, bold).Width);
			for (int i = 0; i < rows.Count; i++)
			{
				// A cell's height covers its rows split by <br>; they sit in the middle of it.
				int sum = 0, j = i;
				do sum += RowSize(g, (Row)rows[j], plain, bold).Height; while (++j < rows.Count && ((Row)rows[j]).Cont);
				int h = Math.Max(((Row)rows[i]).Height, sum);
				y += (h - sum) / 2;
				for (; i < j; i++)
				{
					Row r = (Row)rows[i];
					Size s = RowSize(g, r, plain, bold);
					float x = left + (r.Align == "center" ? (width - s.Width) / 2 : r.Align == "right" ? width - s.Width : 0);
					foreach (Item it in r.Items)
					{
						Size w = ItemSize(g, it, plain, bold);
						if (paint && it.Img != null) g.DrawImage(it.Img, x, y, it.Img.Width, it.Img.Height);
						else if (paint && it.Box)
						{
							g.DrawRectangle(Pens.Black, x, y, w.Width, w.Height);
							StringFormat f = new StringFormat { Alignment = it.Align == "right" ? StringAlignment.Far : it.Align == "center" ? StringAlignment.Center : StringAlignment.Near, LineAlignment = StringAlignment.Center };
							g.DrawString(it.Text, plain, Brushes.Black, new RectangleF(x + 2, y, w.Width - 4, w.Height), f);
						}
						else if (paint) g.DrawString(it.Text, it.Bold ? bold : plain, Brushes.Black, x, y + (s.Height - w.Height) / 2);
						x += w.Width + (it.Box ? 0 : 3);
					}
					y += s.Height;
				}
				y += h - sum - (h - sum) / 2;
				i--;
			}
			return new Size(width, y - top);
		}

		Size RowSize(Graphics g, Row r, Font plain, Font bold)
		{
			Size s = Size.Empty;
			foreach (Item it in r.Items)
			{
				Size w = ItemSize(g, it, plain, bold);
				s = new Size(s.Width + w.Width + (it.Box ? 0 : 3), Math.Max(s.Height, w.Height));
			}
			return s;
		}

		static Size ItemSize(Graphics g, Item it, Font plain, Font bold)
		{
			if (it.Img != null) return it.Img.Size;
			if (it.Box) return new Size(it.Width, plain.Height + 4);
			return Size.Ceiling(g.MeasureString(it.Text, it.Bold ? bold : plain));
		}
	}
}
