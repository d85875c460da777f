using System.Windows.Forms;

namespace Teltavik.Slp.UI.WinControls
{
	/// <summary>
	/// The product's button; a plain Button.
	/// </summary>
	public class ButtonEx : Button
	{
	}
}
