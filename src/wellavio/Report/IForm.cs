/*
 * Declares the contract for windows opened from the main menu: controls, menu items as name/data
 * pairs, and a command runner receiving those pairs. error.show displays a modal error box.
 */
using System;
using System.Windows.Forms;

namespace wellavio
{
	/// <summary>
	/// 由主程序菜单打开的窗口
	/// </summary>
	public interface IForm
	{
		/// <summary>得到该窗口所有组件</summary>
		Control.ControlCollection getControls();
		/// <summary>该窗口加到主菜单的菜单项</summary>
		List[] getMenu();
		/// <summary>执行菜单命令</summary>
		void Run(object sender,List[] vLists);
	}

	/// <summary>
	/// 菜单命令：名称与数据
	/// </summary>
	public class List
	{
		public string Name;
		public string Data;
		public List(string name,string data)
		{
			Name=name;
			Data=data;
		}
	}

	/// <summary>
	/// 错误提示
	/// </summary>
	public class error
	{
		public static void show(string msg)
		{
			MessageBox.Show(msg,"错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
	}
}
