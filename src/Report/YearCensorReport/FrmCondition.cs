using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Report.YearCensorReport
{
	/// <summary>
	/// Summary description for FrmCondition.
	/// </summary>
	public class FrmCondition: System.Windows.Forms.Form
	{
		// 必需的设计器变量
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Condition dialog with no controls yet. Only its size and caption are set, so it returns
		/// no conditions.
		/// </summary>
		public FrmCondition()
		{
			//
			// Windows Form 设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form 设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Size = new System.Drawing.Size(300,300);
			this.Text = "FrmCondition";
		}
		#endregion
	}
}
