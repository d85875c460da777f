/*
 * A control that paints itself. Setting the range, the value or the caption triggers a repaint,
 * and OnPaint fills a bar in proportion to the value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SKControls
{
	/// <summary>
	/// 进度条: covers the sheet while a report loads and shows a bar with a caption.
	/// </summary>
	public class SKProgressBar : Control
	{
		private int minimum = 0;
		private int maximum = 100;
		private int value = 0;
		private string caption = "正在载入数据...请稍候";

		public SKProgressBar()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			this.BackColor = Color.White;
		}

		public int Minimum
		{
			get { return minimum; }
			set { minimum = value; this.Invalidate(); }
		}

		public int Maximum
		{
			get { return maximum; }
			set { maximum = value; this.Invalidate(); }
		}

		public int Value
		{
			get { return value; }
			// Value is clamped to the range as it stands at that moment: 150 with a range of
			// 0..100 stores 100. Changing Minimum or Maximum later does not clamp it again.
			set { this.value = Math.Max(minimum, Math.Min(maximum, value)); this.Invalidate(); }
		}

		public string Caption
		{
			get { return caption; }
			set { caption = value; this.Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The bar is half the control's width, centred horizontally, starts at mid-height and
			// is 18 pixels tall.
			Rectangle bar = new Rectangle(this.Width / 4, this.Height / 2, this.Width / 2, 18);
			// An empty or inverted range fills nothing, which avoids dividing by zero.
			float share = maximum > minimum ? (float)(value - minimum) / (maximum - minimum) : 0f;
			e.Graphics.FillRectangle(Brushes.SteelBlue, bar.X, bar.Y, bar.Width * share, bar.Height);
			e.Graphics.DrawRectangle(Pens.Gray, bar);
			TextRenderer.DrawText(e.Graphics, caption, this.Font, new Point(bar.X, bar.Y - 24), Color.Black);
		}
	}
}
