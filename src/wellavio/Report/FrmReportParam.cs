/*
 * Builds a parameter entry form from a report definition XML file and, when confirmed, fills the
 * report's queries with the entered values and opens the result in FrmReport. Run loads the
 * definition named by a SYSINIT or REPORT command. InitForm then creates one label and text box
 * per Report/Form/Input node, keyed by input name in Input. vOK_Click reloads the same file,
 * substitutes the inputs and system constants into the Head and Sub nodes, and turns each into
 * table XML, either directly or through a remote engine call. The Enter key steps through the
 * inputs by their row position.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;
namespace wellavio.Report
{
	/// <summary>
	/// FrmReportParam 的摘要说明。
	/// </summary>
	public class FrmReportParam : System.Windows.Forms.Form,wellavio.IForm  
	{
		private string ReportName;
		private System.Windows.Forms.Button vCONCEL;
		private System.Windows.Forms.Button vOK;
		/// <summary>
		/// Maps each input's Name attribute to its text box; a duplicate name in the XML makes
		/// Hashtable.Add throw.
		/// </summary>
		private System.Collections.Hashtable Input;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FrmReportParam()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.vCONCEL = new System.Windows.Forms.Button();
			this.vOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// vCONCEL
			// 
			this.vCONCEL.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.vCONCEL.Location = new System.Drawing.Point(128, 208);
			this.vCONCEL.Name = "vCONCEL";
			this.vCONCEL.Size = new System.Drawing.Size(88, 24);
			this.vCONCEL.TabIndex = 9;
			this.vCONCEL.TabStop = false;
			this.vCONCEL.Text = "取消";
			this.vCONCEL.Click += new System.EventHandler(this.vCONCEL_Click);
			// 
			// vOK
			// 
			this.vOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.vOK.Location = new System.Drawing.Point(16, 208);
			this.vOK.Name = "vOK";
			this.vOK.Size = new System.Drawing.Size(88, 24);
			this.vOK.TabIndex = 8;
			this.vOK.TabStop = false;
			this.vOK.Text = "确定";
			this.vOK.Click += new System.EventHandler(this.vOK_Click);
			// 
			// FrmReportParam
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(424, 269);
			this.Controls.Add(this.vCONCEL);
			this.Controls.Add(this.vOK);
			this.Name = "FrmReportParam";
			this.ResumeLayout(false);

		}
		#endregion
		#region 接口实现
		/// <summary>
		/// 得到该窗口所有组件
		/// </summary>
		/// <returns></returns>
		public System.Windows.Forms.Control.ControlCollection getControls()
		{
			return this.Controls;
		}
		/// <summary>
		/// 执行菜单命令
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="vLists"></param>
		void wellavio.IForm.Run(object sender, wellavio.List[] vLists)
		{
			for(int i=0;i<vLists.Length;i++)
			{
				// SYSINIT and REPORT both treat the data as the report definition name and build
				// the form.
				if(vLists[i].Name.ToUpper().Equals("SYSINIT"))
				{
					this.ReportName=vLists[i].Data;
					this.InitForm();
				}
				if(vLists[i].Name.ToUpper().Equals("REPORT"))
				{
					this.ReportName=vLists[i].Data;
					this.InitForm();
				}
			}
		}
		#endregion	
		#region 私有方法
		/// <summary>
		/// 界面初始化
		/// </summary>
		private void  InitForm()
		{
			XmlDocument doc=new XmlDocument();
			// The definition file is the report path followed by the report name and .xml.
			doc.Load(wellavio.Environment.Path.getReportPath()+this.ReportName+".xml");
			XmlNodeList list=doc.SelectNodes("Report/Form/Input");
			this.Input=new Hashtable();
			int MaxLength=0;
			int MaxPosition=0;
			for(int i=0;i<list.Count;i++)
			{
				string name=list[i].Attributes["Name"].Value;
				System.Windows.Forms.Label l=new System.Windows.Forms.Label();
				l.Text=list[i].Attributes["Caption"].Value;
				l.Left=40;
				// Rows are 30 pixels apart starting at 20, a layout KeyTab_KeyDown relies on to
				// find the next row.
				l.Top=20+30*i;
				l.Parent=this;
				l.AutoSize=true;
				l.Visible=true;
				if(MaxLength<l.Width)
					MaxLength=l.Width;
				TextBox  t=new TextBox();
                
				XmlAttribute attr=list[i].Attributes["Default"];
				if(attr==null)
					t.Text="";
				else
				{
					string txt=attr.Value;
					// A default starting with $ refers to a system constant: the first and last
					// characters are dropped, so $DEPT; looks up DEPT.
					if(txt.Length>1 && txt.Substring(0,1).Equals("$") )
					{
						txt=txt.Substring(1,txt.Length-2);
						txt=wellavio.Environment.UserInfoClass.SystemConst(txt);
					}
					t.Text=txt;
				}
				t.Left=140;
				t.Top=20+30*i;
				// Box width is 12 pixels per Size unit, so Size 10 gives 120.
				t.Width=12*int.Parse(list[i].Attributes["Size"].Value);
				t.Parent=this;
				t.Visible=true;
				t.BorderStyle=BorderStyle.FixedSingle;
				t.KeyDown+=new System.Windows.Forms.KeyEventHandler(this.KeyTab_KeyDown);
				this.Input.Add(name,t);
				if(i==0)
					t.Focus();
			}
			// Once every label has been measured, each box moves to 60 pixels past the widest
			// label, and the form widens to fit the widest box.
			foreach(string Name in this.Input.Keys)
			{
				((TextBox)this.Input[Name]).Left=60+MaxLength;
				if(this.Width<((TextBox)this.Input[Name]).Left+((TextBox)this.Input[Name]).Width+20)
					this.Width=((TextBox)this.Input[Name]).Left+((TextBox)this.Input[Name]).Width+25;
				if(MaxPosition<((TextBox)this.Input[Name]).Left+((TextBox)this.Input[Name]).Width)
					MaxPosition=((TextBox)this.Input[Name]).Left+((TextBox)this.Input[Name]).Width;
			}
			// The buttons sit one row gap below the last input, and the final width ends 30 pixels
			// past the rightmost box or the cancel button.
			this.vOK.Top=40+30*this.Input.Count;
			this.vCONCEL.Top=this.vOK.Top;
			this.Height=this.vOK.Top+80;
			if(MaxPosition<this.vCONCEL.Left+this.vCONCEL.Width)
				MaxPosition=this.vCONCEL.Left+this.vCONCEL.Width;
			this.Width=MaxPosition+30;
		}

		#endregion

		#region 控件事件
		wellavio.List[] wellavio.IForm.getMenu()
		{
			return null;
		}
		private void vCONCEL_Click(object sender, System.EventArgs e)
		{
		
		}

		private void vOK_Click(object sender, System.EventArgs e)
		{
			//查询记录集
			string headXml="";
			string dataXml="";
			System.Xml.XmlDocument doc=new System.Xml.XmlDocument();
			doc.Load(wellavio.Environment.Path.getReportPath()+this.ReportName+".xml");
			XmlNode head=doc.SelectSingleNode("Report/Form/Head");
			// A missing Head node yields an empty table.
			if(head==null)
				headXml="<Table/>";
			else
			{
				XmlAttribute headEngine=head.Attributes["Engine"];
				
				string select=head.InnerXml;
				foreach(string Name in this.Input.Keys)
				{
					string value=((TextBox)this.Input[Name]).Text;
					//输入值按 XML 转义后代入；其中的 $ 写作 &#36;，不当作常量替换
					select=select.Replace("@"+Name+";",System.Security.SecurityElement.Escape(value).Replace("$","&#36;"));
				}
				// Replaces each $name; reference with SystemConst(name), left to right, until no $
				// remains or a $ has no later semicolon; entered values add no references because
				// their $ was written as &#36;.
				while(select.IndexOf("$",0)>=0)
				{
					int p1=select.IndexOf("$",0);
					int p2=select.IndexOf(";",p1);
					if(p2>p1)
						select=select.Substring(0,p1)+wellavio.Environment.UserInfoClass.SystemConst(select.Substring(p1+1,p2-p1-1))+select.Substring(p2+1);
					else
						break;
				}
				
				// Without an Engine attribute, the node's content is used directly as the table
				// rows; with one, the content is sent to that engine wrapped in PARAM and its
				// reply is used.
				if(headEngine==null)
					headXml="<Table>"+select+"</Table>";
				else
					headXml=wellavio.Rmi.Service.run(headEngine.Value,"<PARAM>"+select+"</PARAM>");
			}
			// The Sub node supplies the report data in the same way the Head node supplies the
			// header.
			head=doc.SelectSingleNode("Report/Form/Sub");
			if(head==null)
				dataXml="<Table/>";
			else
			{
				XmlAttribute dataEngine=head.Attributes["Engine"];
				string select=head.InnerXml;
				foreach(string Name in this.Input.Keys)
				{
					string value=((TextBox)this.Input[Name]).Text;
					//输入值按 XML 转义后代入；其中的 $ 写作 &#36;，不当作常量替换
					select=select.Replace("@"+Name+";",System.Security.SecurityElement.Escape(value).Replace("$","&#36;"));
				}
				while(select.IndexOf("$",0)>=0)
				{
					int p1=select.IndexOf("$",0);
					int p2=select.IndexOf(";",p1);
					if(p2>p1)
						select=select.Substring(0,p1)+wellavio.Environment.UserInfoClass.SystemConst(select.Substring(p1+1,p2-p1-1))+select.Substring(p2+1);
					else
						break;
				}
				if(dataEngine==null)
					dataXml="<Table>"+select+"</Table>";
				else
					dataXml=wellavio.Rmi.Service.run(dataEngine.Value,"<PARAM>"+select+"</PARAM>");
			}
			// A null result from either engine call stops here without opening a report.
			if(dataXml!=null && headXml!=null)
			{
				FrmReport rpt=new FrmReport();
				rpt.InitReport(doc, new wellavio.Xml.xmlrst(dataXml,"Table"), new wellavio.Xml.xmlrst(headXml,"Table"),false);
				// InitReport closes the report form when there are no pages or it fails, so the
				// form is shown only if it still exists.
				if(!rpt.IsDisposed)rpt.Show();
			}
		}
		private void KeyTab_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{		
			try
			{
			if(e.KeyCode==Keys.Enter)
			{
				// The row index is worked out from the box's Top, so Top 80 gives row 2; on the
				// last row, focus moves to OK.
				int line=(((TextBox)sender).Top-20)/30;
				if(line==this.Input.Count-1)
					this.vOK.Focus();
				else
					foreach(string Name in this.Input.Keys)
					{
						// The next box is found by matching the Top that the next row would have.
						if(((TextBox)this.Input[Name]).Top==(20+(line+1)*30))
							((TextBox)this.Input[Name]).Focus();
					}
			}
			}
			catch
			{
			}
		}

		#endregion
	}
}
