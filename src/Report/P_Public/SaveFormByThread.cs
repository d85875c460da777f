using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using P_Common;

namespace P_Public
{
	/// <summary>
	/// The "loading" window: a small window with the given text and animation, run on its own
	/// thread so that it keeps moving while the caller's thread works. TerminateThread closes it.
	/// </summary>
	public class SaveFormByThread
	{
		private readonly Thread thread;
		private readonly ManualResetEvent ready = new ManualResetEvent(false);
		private Form form;

		public SaveFormByThread(string text, GM_P_Configuration.AnimationType type)
		{
			thread = new Thread(() => Run(text, type));
			thread.IsBackground = true;
			thread.Start();
		}

		private void Run(string text, GM_P_Configuration.AnimationType type)
		{
			try
			{
				form = new Form();
				form.FormBorderStyle = FormBorderStyle.FixedSingle;
				form.ControlBox = false;
				form.ShowInTaskbar = false;
				form.TopMost = true;
				form.StartPosition = FormStartPosition.CenterScreen;
				form.ClientSize = new Size(280, 60);
				Label label = new Label();
				label.Dock = DockStyle.Fill;
				label.TextAlign = ContentAlignment.MiddleCenter;
				form.Controls.Add(label);
				int step = 0;
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 150;
				// Typing writes the text out one character at a time; Stack piles up blocks after it.
				timer.Tick += delegate
				{
					step++;
					if (type == GM_P_Configuration.AnimationType.Typing)
						label.Text = text.Substring(0, step % (text.Length + 1));
					else
						label.Text = text + "\r\n" + new string('■', step % 8);
				};
				form.Load += delegate { ready.Set(); timer.Start(); };
				Application.Run(form);
				timer.Dispose();
			}
			finally
			{
				ready.Set();
			}
		}

		public void TerminateThread()
		{
			ready.WaitOne();
			if (form != null && form.IsHandleCreated && !form.IsDisposed)
				form.Invoke((MethodInvoker)form.Close);
			thread.Join();
		}
	}
}
