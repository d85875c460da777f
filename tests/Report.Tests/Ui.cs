using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AxMicrosoft.Office.Interop.Owc11;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Report.Tests
{
	/// <summary>
	/// Opens report forms as Program.Main does and answers the dialogs they raise: the month
	/// selector with its default month, message boxes with OK (their texts are kept).
	/// </summary>
	public class Ui : IDisposable
	{
		public readonly Form Host = new Form();
		public readonly List<string> Messages = new List<string>();
		private readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer();

		static Ui()
		{
			// Under the test host, Application.StartupPath is the host's folder: the program's data
			// go there as they go beside Report.exe.
			string from = AppDomain.CurrentDomain.BaseDirectory, to = Application.StartupPath;
			foreach (string file in Directory.GetFiles(from, "*.xml", SearchOption.AllDirectories))
			{
				string target = Path.Combine(to, file.Substring(from.Length).TrimStart('/'));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target, true);
			}
			// The program ships the templates of 2026 and opens on the current year.
			string reports = Path.Combine(to, "Reports"), year = DateTime.Now.Year.ToString();
			if (!Directory.Exists(Path.Combine(reports, year + "年审表格")))
			{
				Directory.CreateDirectory(Path.Combine(reports, year + "年审表格"));
				foreach (string file in Directory.GetFiles(Path.Combine(reports, "2026年审表格")))
					File.Copy(file, Path.Combine(reports, year + "年审表格", Path.GetFileName(file).Replace("2026", year)));
			}
		}

		public Ui()
		{
			Host.IsMdiContainer = true;
			Host.Show();
			answerer.Interval = 100;
			answerer.Tick += delegate { Answer(); };
			answerer.Start();
		}

		/// <summary>
		/// Sets the enterprise and a connection string aimed at a listener on this machine.
		/// </summary>
		public static void Login(string code, int port)
		{
			P_Common.GM_P_Configuration.gclsEnterprise.ID = 1;
			P_Common.GM_P_Configuration.gclsEnterprise.Code = code;
			P_Common.GM_P_Configuration.gclsEnterprise.Unit = "市港航管理处";
			P_Common.GM_P_Configuration.gstrConnectionString = "Data Source=localhost," + port + ";Initial Catalog=Ship;User ID=report;Password=report;Connect Timeout=3;Pooling=false";
		}

		/// <summary>
		/// Opens the report by class name, as the start does, and waits until its InitReport is done.
		/// </summary>
		public FrmReport Open(string name)
		{
			FrmReport report = (FrmReport)Program.OpenReport(name, Host);
			WaitFor(() => ProgressBar(report) != null && !ProgressBar(report).Visible);
			return report;
		}

		public static Control ProgressBar(FrmReport report)
		{
			return (Control)typeof(FrmReport).GetField("skProgressBar", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(report);
		}

		public static AxSpreadsheet Sheet(Form report)
		{
			return (AxSpreadsheet)report.GetType().BaseType.GetField("axSpreadsheet1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(report);
		}

		public static string Cell(AxSpreadsheet sheet, string address)
		{
			return Convert.ToString(sheet.get_Range(address, address).Value2);
		}

		public static ToolBarButton Button(Form report, string caption)
		{
			return report.Controls.OfType<ToolBar>().Single().Buttons.Cast<ToolBarButton>().First(b => b.Text == caption);
		}

		/// <summary>
		/// Clicks the toolbar button with that caption, as a user does.
		/// </summary>
		public static void Click(Form report, string caption)
		{
			typeof(ToolBar).GetMethod("OnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(report.Controls.OfType<ToolBar>().Single(), new object[] { new ToolBarButtonClickEventArgs(Button(report, caption)) });
		}

		public static void WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!condition())
			{
				if (DateTime.Now > end)
					throw new TimeoutException();
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Waits for the next shown dialog of that class, runs answer on its thread and gives its message.
		/// </summary>
		public static Task<string> Answer(string kind, Action<Form> answer)
		{
			return Task.Run(() =>
			{
				for (DateTime end = DateTime.Now.AddSeconds(60); DateTime.Now < end; Thread.Sleep(50))
				{
					Form dialog = null;
					try
					{
						dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == kind && f.Visible);
					}
					catch (InvalidOperationException)
					{
					}
					if (dialog == null)
						continue;
					FieldInfo message = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
					dialog.Invoke(answer, dialog);
					return message == null ? dialog.Text : (string)message.GetValue(dialog);
				}
				throw new TimeoutException(kind);
			});
		}

		public static void Ok(Form dialog)
		{
			((Button)dialog.AcceptButton).PerformClick();
		}

		public static void Close(Form dialog)
		{
			dialog.Close();
		}

		public static Action<Form> FileName(string file)
		{
			return dialog => { dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file; Ok(dialog); };
		}

		private void Answer()
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
			{
				if (form is MonthSelector)
					form.DialogResult = DialogResult.OK;
				else if (form.GetType().Name == "MessageBoxForm")
				{
					lock (Messages)
						Messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
					form.DialogResult = DialogResult.OK;
				}
			}
		}

		public void Dispose()
		{
			answerer.Dispose();
			Host.Close();
			Host.Dispose();
		}
	}

	/// <summary>
	/// A port on this machine that takes connections and drops them: it counts the database
	/// calls that reach the network, where no SQL Server answers.
	/// </summary>
	public class DeadServer : IDisposable
	{
		private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		private int connections;

		public DeadServer()
		{
			listener.Start();
			Accept();
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
		public int Connections { get { return connections; } }

		private void Accept()
		{
			listener.BeginAcceptTcpClient(result =>
			{
				try
				{
					TcpClient client = listener.EndAcceptTcpClient(result);
					Interlocked.Increment(ref connections);     // before the drop that the caller sees
					client.Close();
					Accept();
				}
				catch (ObjectDisposedException)
				{
				}
			}, null);
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}
}
