/*
 * Lays out a paged HTML report: blocks of markup go onto the current page until the space left,
 * after the reserved footer height, cannot hold the next block, and then a new page starts.
 * ReportPaperAll drives the layout and raises onPrint with a section type string such as
 * "ReportBegin", "PageBegin", "DataHead", "Data", "GroupHead", "GroupFoot", "SubReport",
 * "SubData", "PageEnd" or "ReportEnd", so a listener can render that section and hand it back
 * through AddSection. Grouping compares each row's group field values with the previous row's
 * values, and the running sums in ReportSumAll are cleared per group or per page. Pages are held
 * as text and written to HTML files only when GetFile, Save or getPageFile runs, at which point
 * $PAGE$ and $PAGECOUNT$ are filled in. rptsum must be set and Begin called before data or
 * sections are added, and End closes the report.
 */
using System;
using System.Xml;
using System.Data;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using wellavio.Xml;

namespace wellavio.Report
{
	/// <summary>[报表定义]--[列定义]</summary>   
	public class ReportField
	{
		public string Field;
		/// <summary>
		/// The check is case-insensitive: "C" or "c" gives "C", "R" or "r" gives "R", and any other
		/// string, including "", gives "L".
		/// </summary>
		public string Align
		{
			set
			{
				if (value.Equals("C") || value.Equals("c")) sAlign = "C";
				else if (value.Equals("R") || value.Equals("r")) sAlign = "R";
				else sAlign = "L";
			}
			get
			{
				return sAlign;
			}
		}
		/// <summary>
		/// Builds one table cell holding a read-only text input whose size is Width and whose value
		/// is Text after formatting with Format. An empty ClassType gives a bare "&lt;td&gt;".
		/// </summary>
		public string FormatValue(string Text, string ClassType)
		{
			string str;
			if (ClassType.Equals("")) str = "<td>";
			else str = "<td class=" + ClassType + ">";
			//格式化字符串
			Text = Zalbeto.Format.StringFormat.Format(Text, Format);
			// The value is escaped, so quotes or angle brackets in the data do not break the tag.
			str = str + "<Input type=\"text\" readonly size=\"" + Width.ToString() + "\" value=\"" + System.Security.SecurityElement.Escape(Text) + "\"";
			// Left alignment adds no style.
			if (sAlign.Equals("C")) str = str + " style=\"text-align:Center\"";
			// sAlign holds only one value, so at most one style attribute is written.
			if (sAlign.Equals("R")) str = str + " style=\"text-align:Right\"";
			str = str + " />";
			str = str + "</td>";
			return str;

		}
		/// <summary>
		/// Width becomes the input's size attribute. sAlign is public, so setting it directly skips
		/// the normalising done by Align.
		/// </summary>
		public int Width = 0;
		public string Format = "String";
		public string sAlign = "L";
	}


	public class ReportPage
	{
		private int Height;
		/// <summary>
		/// Loads Page.xml from the config path and finds a Height child under an element named page
		/// at any depth. If none is found it throws. Non-numeric Height text makes int.Parse throw.
		/// </summary>
		public ReportPage(string page)
		{
			XmlDocument xmlPage = new XmlDocument();
			string path = Environment.Path.getConfigPath() + "Page.xml";
			xmlPage.Load(path);
			XmlNode node = xmlPage.SelectSingleNode("//" + page + "/Height");
			if (node == null) throw new Exception("未找到定义的纸张");

			Height = int.Parse(node.FirstChild.Value);
		}

		public int getHeight()
		{
			return Height;
		}
	}


	/// <summary>   
	/// 页纸的定义,在画完一页后导出一个HTML文件    
	/// </summary>  
	public class ReportPaper
	{
		/// <summary>
		/// PaperText collects the page's markup. PaperFile stays "" until the page is written, and
		/// CurrentHigh is the sum of the heights added so far.
		/// </summary>
		private string PaperText;
		private string PaperFile = "";
		private int PaperHigh;
		private int CurrentHigh;
		public ReportPaper(int high)
		{
			PaperHigh = high;
			PaperText = "";
			CurrentHigh = 0;
		}
		/// <summary>
		/// The file is written only once and its name is cached. Later calls return the same path,
		/// so new CurrentPage or PageCount values and text added after the first write do not reach
		/// the file.
		/// </summary>
		public string GetFile(int CurrentPage, int PageCount)
		{
			if (PaperFile.Equals(""))
			{
				ReplacePage(CurrentPage, PageCount);
				string BaseFileHtml = Environment.File.GetFileName("html");

				//文件写到硬盘
				System.IO.FileStream file = new System.IO.FileStream(BaseFileHtml, System.IO.FileMode.Create);
				// Encoding.Default is the system's default code page, so the bytes follow that
				// machine's setting.
				byte[] bytes = Encoding.Default.GetBytes(PaperText);
				file.Write(bytes, 0, bytes.Length);
				file.Close();

				PaperFile = BaseFileHtml;
			}
			return PaperFile;
		}
		public int GetHighCount()
		{
			return PaperHigh;
		}
		public int GetHighCurrent()
		{
			return CurrentHigh;
		}
		/// <summary>
		/// The height is not checked against PaperHigh here; ReportPaperAll decides when a new page
		/// is needed.
		/// </summary>
		public void AddSection(string value, int high)
		{
			CurrentHigh = CurrentHigh + high;
			PaperText = PaperText + value;
		}
		private void ReplacePage(int CurrentPage, int PageCount)
		{
			PaperText = PaperText.Replace("$PAGE$", CurrentPage.ToString());
			PaperText = PaperText.Replace("$PAGECOUNT$", PageCount.ToString());
		}

	}

	/// <summary>
	/// Carries the section type string. Data is set only for "Data" events, Memo only for
	/// "SubReport" and "SubData", and EndPage is true only on the final PageEnd raised by End.
	/// </summary>
	public class ReportSectionArgs : System.EventArgs
	{
		private string sPrintType;
		public Hashtable Data;
		public string Memo = "";
		public bool EndPage = false;
		public ReportSectionArgs(string PrintType)
		{
			sPrintType = PrintType;
		}
		public object getPrintType()
		{
			return sPrintType;
		}

	}
	/// <summary>   /// 报表纸张的定义，一个空的报表只有一张纸张       
	/// </summary>   
	public class ReportPaperAll
	{
		public ReportSumAll rptsum;
		private ReportSectionEventHandler printHandler;
		public ArrayList ReportPapers; //页纸     
		private ReportPaper CurrentPage;
		private int ThisHigh;
		private int ThisPageFootHigh; //页纸的高度及脚的高度     
		#region 分组控制
		private bool isGroup;
		/// <summary>
		/// ThisGroupKeys holds the last value seen for each group field. A null entry means that
		/// field has no open group.
		/// </summary>
		private string[] ThisGroupFields;
		private string[] ThisGroupKeys;

		#endregion
		public event ReportSectionEventHandler onPrint
		{
			add
			{
				printHandler += value;
			}
			remove
			{
				printHandler -= value;
			}
		}
		protected virtual void Print(ReportSectionArgs e)
		{
			//引发事件
			if (printHandler != null) printHandler(this, e);
		}

		/// <summary>       /// 报表纸张的定义       
		/// </summary>       
		/// <param name="High">纸张的高度</param> 
		/// <param name="PageFootHigh">纸张的页脚的高度</param>     
		public ReportPaperAll(int High, int PageFootHigh)
		{
			ThisHigh = High;
			ThisPageFootHigh = PageFootHigh;
			ReportPapers = new ArrayList();
		}

		/// <summary>
		/// Shares the parent's page list, so pages added through either object go into one list,
		/// and it continues on the parent's last page. The parent must already have a page, or
		/// index Count - 1 is -1 and throws. isGroup stays false and rptsum is unset.
		/// </summary>
		public ReportPaperAll(int High, int PageFootHigh, ReportPaperAll ParentPaper)
		{
			ThisHigh = High;
			ThisPageFootHigh = PageFootHigh;
			ReportPapers = ParentPaper.ReportPapers;
			CurrentPage = (ReportPaper)ReportPapers[ReportPapers.Count - 1];
		}
		/// <summary>
		/// A page is added only when the list is empty, so an object built over a parent's pages
		/// keeps writing on the parent's current page.
		/// </summary>
		public void Begin()
		{
			//添加第一张纸张     
			if (ReportPapers.Count == 0) AddPage();
		}
		/// <summary>
		/// An empty field array still gets one key slot, which TestGroup uses as a flag for whether
		/// it has run before.
		/// </summary>
		public void InitGroupBy(string[] GroupFields)
		{
			isGroup = true;
			ThisGroupFields = GroupFields;
			if (ThisGroupFields.Length == 0) ThisGroupKeys = new string[1];
			else ThisGroupKeys = new string[ThisGroupFields.Length];
		}
		/// <summary>
		/// PageEnd fires while the old page is still current. The new paper is made current before
		/// ReportBegin or PageBegin and DataHead fire, so sections added from those handlers land
		/// on the new page. Page sums are reset only from the second page on.
		/// </summary>
		private void AddPage()
		{
			if (ReportPapers.Count > 0)
			{
				ReportSectionArgs e1 = new ReportSectionArgs("PageEnd");
				Print(e1);
			}
			CurrentPage = new ReportPaper(ThisHigh);
			ReportPapers.Add(CurrentPage);
			ReportSectionArgs e;
			if (ReportPapers.Count == 1)
			{
				e = new ReportSectionArgs("ReportBegin");
				Print(e);
			}
			else
			{
				e = new ReportSectionArgs("PageBegin");
				rptsum.InitPage();
				Print(e);
			}
			e = new ReportSectionArgs("DataHead");
			Print(e);
		}
		/// <summary>       /// 往报表里添加一个数据区块         
		/// </summary>        
		/// <param name="Data">区块数据</param>        
		/// <param name="High">区块高度</param>        
		public void AddData(Hashtable Data, XmlDocument xmlData, int High, bool isImportData, Hashtable DataConst)
		{
			if (xmlData != null)
			{
				//判断是否添加一个新的页纸     
				if ((CurrentPage.GetHighCount() - CurrentPage.GetHighCurrent() - ThisPageFootHigh) - High < 0) AddPage();

				// Only rows that are not imported are checked for a group change.
				if (isGroup && !isImportData) TestGroup(Data);

				//如果是，分组时引入导入的数据，那么就不要数据处理
				if (isImportData)
				{
					//计算
					rptsum.AddGroupValue(Data);
					// DataConst must hold int values under these four keys. Unboxing a missing
					// entry throws.
					DataConst["Line"] = ((int)DataConst["Line"]) + 1;
					DataConst["WithGroupLine"] = ((int)DataConst["WithGroupLine"]) + 1;
					DataConst["GroupSubLine"] = ((int)DataConst["GroupSubLine"]) + 1;
					DataConst["PageLine"] = ((int)DataConst["PageLine"]) + 1;
					ReportSectionArgs e = new ReportSectionArgs("Data");
					e.Data = Data;
					Print(e);
					return;
				}

				// A row that contains SubReport or SubData elements raises those events only and
				// is neither summed nor counted.
				if (!TestSubDataAndReport(xmlData))
				{
					rptsum.AddGroupValue(Data);

					DataConst["Line"] = ((int)DataConst["Line"]) + 1;
					DataConst["WithGroupLine"] = ((int)DataConst["WithGroupLine"]) + 1;
					DataConst["GroupSubLine"] = ((int)DataConst["GroupSubLine"]) + 1;
					DataConst["PageLine"] = ((int)DataConst["PageLine"]) + 1;
					ReportSectionArgs e = new ReportSectionArgs("Data");
					e.Data = Data;
					Print(e);
				}

			}
		}
		/// <summary>
		/// The "//" paths match at any depth. Each match raises its own event in document order,
		/// all SubReport events before any SubData events, and the method returns true if there was
		/// any match.
		/// </summary>
		private bool TestSubDataAndReport(XmlDocument xmlData)
		{
			bool hasSub = false;
			XmlNodeList subReportNodes = xmlData.SelectNodes("//SubReport");
			for (int i = 0; i < subReportNodes.Count; i++)
			{
				hasSub = true;
				ReportSectionArgs e = new ReportSectionArgs("SubReport");
				e.Memo = subReportNodes[i].InnerText;
				Print(e);
			}
			XmlNodeList subDataNodes = xmlData.SelectNodes("//SubData");
			for (int i = 0; i < subDataNodes.Count; i++)
			{
				hasSub = true;
				ReportSectionArgs e = new ReportSectionArgs("SubData");
				e.Memo = subDataNodes[i].InnerText;
				Print(e);
			}
			return hasSub;
		}
		/// <summary>
		/// With no group fields, GroupFoot is raised only on the first call. GroupHead and the
		/// reset of group sums happen on every call, so each row begins a group.
		/// </summary>
		public void TestGroup(Hashtable Data)
		{
			if (ThisGroupFields.Length == 0)
			{
				//没有分组字段:看是不是第一次分组    
				if (ThisGroupKeys[0] == null)
				{
					ThisGroupKeys[0] = "OK";
					ReportSectionArgs e = new ReportSectionArgs("GroupFoot");
					Print(e);
				}
				ReportSectionArgs e1 = new ReportSectionArgs("GroupHead");
				rptsum.InitGroup();
				Print(e1);
				return;
			}
			//计数非空字段数
			int openKeys = 0;
			// openKeys counts the keys that were set before this row. When it is zero there is no open
			// group, so no GroupFoot is raised.
			for (int i = 0; i < ThisGroupFields.Length; i++) if (ThisGroupKeys[i] != null) openKeys++;

			//判断是否分组
			int changed = 0;
			// Example: with fields {A,B}, previous keys {"x","1"} and a row with A="x" and B="2",
			// changed is 1 and openKeys is 2, so GroupFoot then GroupHead fire. A field missing
			// from the row clears its key and also counts as a change.
			for (int i = 0; i < ThisGroupFields.Length; i++)
			{
				string v = (string)Data[ThisGroupFields[i]];

				//如果分组字段为null，结束
				if (v == null)
				{
					if (ThisGroupKeys[i] != null)
					{
						changed++;
						ThisGroupKeys[i] = null;
					}
				}
				else
					//第一次分组，
					if (ThisGroupKeys[i] == null)
					{
						changed++;
						ThisGroupKeys[i] = v;
					}
					else
						if (!v.Equals(ThisGroupKeys[i]))
						{
							changed++;
							ThisGroupKeys[i] = v;
						}
			}
			//如果分组，发生事情    
			if (changed > 0)
			{
				//结束以前的，     
				if (openKeys > 0)
				{
					ReportSectionArgs e = new ReportSectionArgs("GroupFoot");
					Print(e);
				}
				//开始新的      
				ReportSectionArgs e1 = new ReportSectionArgs("GroupHead");
				rptsum.InitGroup();
				Print(e1);
			}

		}
		/// <summary>
		/// GroupFoot is raised whether or not grouping was set up. EndPage marks the last PageEnd.
		/// </summary>
		public void End()
		{
			ReportSectionArgs e = new ReportSectionArgs("GroupFoot");
			Print(e);
			e = new ReportSectionArgs("ReportEnd");
			Print(e);
			e = new ReportSectionArgs("PageEnd");
			e.EndPage = true;
			Print(e);
		}
		/// <summary>
		/// A page footer skips the page-break test because its space was kept free by
		/// ThisPageFootHigh. It is pushed to the bottom by a spacer row when the gap is more than
		/// 20. Example: with page 1000, used 700 and footer 60, h is 240, the spacer row gets
		/// height 240, and the page ends exactly full.
		/// </summary>
		public void AddSection(string DataText, int High, bool isPageFoot)
		{
			if (isPageFoot)
			{
				int h = CurrentPage.GetHighCount() - CurrentPage.GetHighCurrent() - High;
				if (h > 20)
					CurrentPage.AddSection("<tr><td height=\"" + h.ToString() + "\"></td></tr>", h);
				CurrentPage.AddSection(DataText, High);
			}
			else
			{
				if ((CurrentPage.GetHighCount() - CurrentPage.GetHighCurrent() - ThisPageFootHigh) - High < 0) AddPage();
				CurrentPage.AddSection(DataText, High);
			}
		}
		public void Save()
		{
			// Page numbers passed to GetFile start at 1, and each page receives the total page
			// count.
			for (int i = 0; i < ReportPapers.Count; i++) ((ReportPaper)ReportPapers[i]).GetFile(i + 1, ReportPapers.Count);
		}
		public int getPageCount()
		{
			return ReportPapers.Count;
		}
		public string getPageFile(int Index)
		{
			// Index starts at 0, while the number written into the page starts at 1.
			return ((ReportPaper)ReportPapers[Index]).GetFile(Index + 1, ReportPapers.Count);
		}
	}

	#region new script
	/// <summary>   /// 打印的页面   /// </summary>  
	public class ReportPrintPage
	{
		private string vPageFile;
		public string PageFile
		{
			get
			{
				return vPageFile;
			}
		}
		private int vLeft;
		private int vTop;
		private int vRight;
		private int vBottom;
		public int Left
		{
			get
			{
				return vLeft;
			}
		}
		public int Top
		{
			get
			{
				return vTop;
			}
		}
		public int Right
		{
			get
			{
				return vRight;
			}
		}
		public int Bottom
		{
			get
			{
				return vBottom;
			}
		}
		/// <summary>
		/// Holds a page file path and four edge values that can only be read back once set.
		/// </summary>
		public ReportPrintPage(string pPageFile, int pLeft, int pTop, int pRight, int pBottom)
		{
			vPageFile = pPageFile;
			vLeft = pLeft;
			vTop = pTop;
			vRight = pRight;
			vBottom = pBottom;
		}
	}
	#endregion
	#region 报表页纸管理

	public class ReportProc
	{
		public ReportProc()
		{
		}
	}
	public enum ZalbetoChartType
	{
		Pie,
		Line,
		Column,
		ColumnCom
	}
	/// <summary>
	/// Gives read-only access to a field table and a variable table, plus chart settings that the
	/// caller fills in.
	/// </summary>
	public class ReportChartArgs : System.EventArgs
	{
		private Hashtable hFields;
		private Hashtable hVars;
		private string hName;
		public ZalbetoChartType ChartType;
		public string Data;
		public string ValueField;
		public string GroupYField;
		public string GroupXField;
		public string Line = "Table";
		public Zalbeto.Chart.Zalbeto_ShowValueType ShowType;
		public bool ShowCaption = true;
		public ReportChartArgs(string Name, Hashtable Fields, Hashtable Vars)
		{
			hFields = Fields;
			hVars = Vars;
			hName = Name;
		}
		/// <summary>
		/// Returns null for a missing key or a null value, and otherwise the value's ToString.
		/// </summary>
		public string getFieldValue(string field)
		{
			object value = hFields[field];
			if (value == null) return null;
			else return value.ToString();
		}
		public string getName()
		{
			return hName;
		}
		public object getVarValue(string var)
		{
			return hVars[var];
		}
	}
	public class ReportDataArgs : System.EventArgs
	{
		private Hashtable hFields;
		private Hashtable hVars;
		private wellavio.Xml.xmlrst vxmlData;
		private string hName;

		public ReportDataArgs(string Name, Hashtable Fields, Hashtable Vars)
		{
			hFields = Fields;
			hVars = Vars;
			hName = Name;
		}
		public string getName()
		{
			return hName;
		}

		public wellavio.Xml.xmlrst getxmlData()
		{
			return vxmlData;
		}
		public void setxmlData(wellavio.Xml.xmlrst xmlData)
		{
			vxmlData = xmlData;
		}
		public string getFieldValue(string field)
		{
			object value = hFields[field];
			if (value == null) return null;
			else return value.ToString();
		}
		public object getVarValue(string var)
		{
			return hVars[var];
		}
		/// <summary>
		/// Replaces any stored value. hVars is the table passed in, so the caller sees the change.
		/// </summary>
		public void setVarValue(string var, object varvalue)
		{
			object current = hVars[var];
			if (current == null) hVars.Add(var, varvalue);
			else
			{
				hVars.Remove(var);
				hVars.Add(var, varvalue);
			}
		}

	}
	public class ReportArgs : System.EventArgs
	{
		private Hashtable hFields;
		private Hashtable hVars;
		public ReportArgs(Hashtable Fields, Hashtable Vars)
		{
			hFields = Fields;
			hVars = Vars;
		}
		public string getFieldValue(string field)
		{
			object value = hFields[field];
			if (value == null) return null;
			else return value.ToString();
		}
		public object getVarValue(string var)
		{
			return hVars[var];
		}
		public void setVarValue(string var, object varvalue)
		{
			object current = hVars[var];
			if (current == null) hVars.Add(var, varvalue);
			else
			{
				hVars.Remove(var);
				hVars.Add(var, varvalue);
			}
		}
	}
	public class ReportSection2
	{
		private XmlDocument vxml;
		private XmlDocument vxmlCopy;
		private int pHigh;
		private string pType;
		/// <summary>
		/// Wraps the section node's inner XML in a tr and td, copies its Align attribute to the td,
		/// and always adds Height from High, which is 0 when High is absent. pType is the node's
		/// element name.
		/// </summary>
		public ReportSection2(XmlNode node)
		{
			pType = node.Name;
			pHigh = 0;
			//填装数据
			vxml = new XmlDocument();
			vxml.LoadXml("<?xml version=\"1.0\" encoding=\"GB2312\"?><tr><td>"
						+ node.InnerXml + "</td></tr>");
			XmlNode n = vxml.SelectSingleNode("tr/td");

			XmlAttribute atttmp = node.Attributes["Align"];
			if (atttmp != null)
			{
				string align = atttmp.Value;
				atttmp = vxml.CreateAttribute("Align");
				atttmp.Value = align;
				n.Attributes.Append(atttmp);
			}

			atttmp = node.Attributes["High"];
			if (atttmp != null) pHigh = int.Parse(atttmp.Value);
			atttmp = vxml.CreateAttribute("Height");
			atttmp.Value = pHigh.ToString();
			n.Attributes.Append(atttmp);
		}
		/// <summary>
		/// Makes the fresh copy that getXml and getString work on. It must be called before them,
		/// because vxmlCopy is null until then.
		/// </summary>
		public void New()
		{
			vxmlCopy = new XmlDocument();
			vxmlCopy.LoadXml(vxml.OuterXml);
		}
		public XmlDocument getXml()
		{
			return vxmlCopy;
		}
		public int getHigh()
		{
			return pHigh;
		}
		public string getType()
		{
			return pType;
		}
		public string getString()
		{
			XmlNode n = vxmlCopy.SelectSingleNode("tr");
			return n.OuterXml;
		}

	}
	public class ReportSumAll
	{
		private ArrayList Fields = new ArrayList();
		public ReportSumAll()
		{ }
		public void AddGroupField(string FieldName, ReportSumField.SumType Sum)
		{
			ReportSumField f = new ReportSumField(FieldName, Sum);
			Fields.Add(f);
		}
		/// <summary>
		/// Adds the parsed value to every accumulator registered for a field present in Data.
		/// Missing fields are skipped. Values must be strings that Double.Parse accepts under the
		/// current culture.
		/// </summary>
		public void AddGroupValue(Hashtable Data)
		{
			for (int i = 0; i < Fields.Count; i++)
			{
				ReportSumField f = (ReportSumField)Fields[i];
				string VFieldValue = (string)Data[f.getField()];
				if (VFieldValue != null) f.AddValue(Double.Parse(VFieldValue));
			}
		}
		public void InitGroup()
		{
			for (int i = 0; i < Fields.Count; i++)
			{
				ReportSumField f = (ReportSumField)Fields[i];
				if (f.getSumType() == ReportSumField.SumType.Group) f.ClearValue();
			}
		}
		public void InitPage()
		{
			for (int i = 0; i < Fields.Count; i++)
			{
				ReportSumField f = (ReportSumField)Fields[i];
				if (f.getSumType() == ReportSumField.SumType.Page) f.ClearValue();
			}
		}
		/// <summary>
		/// Returns 0 when nothing matches. If a field and type pair was registered twice, the last
		/// match wins.
		/// </summary>
		public double getValue(string FieldName, ReportSumField.SumType Sum)
		{
			double v = 0;
			for (int i = 0; i < Fields.Count; i++)
			{
				ReportSumField f = (ReportSumField)Fields[i];
				if (f.getSumType() == Sum && f.getField().Equals(FieldName)) v = f.getValue();
			}
			return v;
		}

	}
	public class ReportSumField
	{
		/// <summary>
		/// InitGroup clears Group and InitPage clears Page, while All sums are never cleared.
		/// </summary>
		public enum SumType
		{
			All,
			Page,
			Group
		}
		private string pField;
		private SumType pSum;
		private double pValue = 0;
		public ReportSumField(string FieldName, SumType Sum)
		{
			pField = FieldName;
			pSum = Sum;
		}
		public string getField()
		{
			return pField;
		}
		public SumType getSumType()
		{
			return pSum;
		}
		public double getValue()
		{
			return pValue;
		}

		public void AddValue(double v)
		{
			pValue += v;
		}
		public void ClearValue()
		{
			pValue = 0;
		}
	}
	#endregion
	#region 报表事件
	/// <summary>
	/// Only ReportSectionEventHandler is used here, by onPrint.
	/// </summary>
	public delegate void ReportSectionEventHandler(object sender, ReportSectionArgs e);
	public delegate void ReportEventHandler(object sender, ReportArgs e);
	public delegate void ReportDataEventHandler(object sender, ReportDataArgs e);
	public delegate void ReportChartHandler(object sender, ReportChartArgs e);
	#endregion
}
