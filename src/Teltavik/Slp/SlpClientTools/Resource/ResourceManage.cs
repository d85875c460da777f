using System.Resources;
using System.Windows.Forms;

namespace Teltavik.Slp.Resource
{
	/// <summary>
	/// The product's string table (ResourceManage.resx, embedded).
	/// </summary>
	public class ResourceManage
	{
		private static ResourceManager resources = new ResourceManager(typeof(ResourceManage));

		/// <summary>
		/// The string of the table under this name, or null when it has none.
		/// </summary>
		public static string GetString(string name)
		{
			return resources.GetString(name);
		}

		/// <summary>
		/// Sets each control's Text, children included, to the table's entry under the control's
		/// Name. A control with no entry keeps its Text.
		/// </summary>
		public static void ChangeControlText(Control.ControlCollection controls)
		{
			foreach(Control control in controls)
			{
				string text = GetString(control.Name);
				if(text != null)
					control.Text = text;
				ChangeControlText(control.Controls);
			}
		}
	}
}
