/*
 * Reads XML records and sums them into a pivot table. xmlrst selects the innermost elements with
 * the row name and walks them with a cursor, giving each row as a name-to-text table. ChgPivot
 * sums the value field per Y/X pair in first-seen order and returns the rows as strings.
 */
using System;
using System.Collections;
using System.Xml;

namespace wellavio.Xml
{
	/// <summary>
	/// XML 记录集：行为最内层的 rowName 元素（DataSet 的结果、以 Table 为根的内联表头、内联的多行数据），
	/// 游标从第一行之前开始
	/// </summary>
	public class xmlrst
	{
		private XmlNodeList rows;
		private int index=-1;
		public xmlrst(string xml,string rowName)
		{
			XmlDocument doc=new XmlDocument();
			doc.LoadXml(xml);
			// The XPath //row[not(row)] picks row elements at any depth that have no child of the
			// same name, so a Table element wrapping Table rows yields only the inner ones.
			rows=doc.SelectNodes("//"+rowName+"[not("+rowName+")]");
		}
		public bool Next()
		{
			index++;
			return index<rows.Count;
		}
		/// <summary>当前行：子元素名 → 文本；不在行上时为空</summary>
		public Hashtable getDataHash()
		{
			Hashtable h=new Hashtable();
			if(index>=0 && index<rows.Count)
				foreach(XmlNode n in rows[index].ChildNodes)
					if(n.NodeType==XmlNodeType.Element)h[n.Name]=n.InnerText;
			return h;
		}
	}

	/// <summary>
	/// 把记录集转成透视表：首行为 [Y 字段, X 分组值…]（无 X 字段时只有值字段一列），
	/// 其后每个 Y 值一行，格内为值字段之和
	/// </summary>
	public class XmlToPivotTable
	{
		public static string[][] ChgPivot(string xml,string rowName,string valueField,string groupYField,string groupXField)
		{
			if(xml==null)return new string[0][];
			ArrayList ys=new ArrayList();
			ArrayList xs=new ArrayList();
			Hashtable sums=new Hashtable();
			bool byX=groupXField!=null && groupXField!="";
			xmlrst rst=new xmlrst(xml,rowName);
			while(rst.Next())
			{
				Hashtable d=rst.getDataHash();
				// Rows missing the Y field, or called with no Y field at all, are grouped under
				// "".
				string y=(string)d[groupYField==null?"":groupYField]??"";
				// Without an X field, every row falls into the single column named after the value
				// field.
				string x=byX?(string)d[groupXField]??"":valueField;
				if(!ys.Contains(y))ys.Add(y);
				if(!xs.Contains(x))xs.Add(x);
				string v=(string)d[valueField];
				object s=sums[y+"\n"+x];
				// A row lacking the value field adds 0 but still creates its row and column. A
				// non-numeric value makes double.Parse throw, using the current culture.
				sums[y+"\n"+x]=(s==null?0:(double)s)+(v==null?0:double.Parse(v));
			}
			string[][] t=new string[ys.Count+1][];
			t[0]=new string[xs.Count+1];
			t[0][0]=groupYField;
			xs.CopyTo(t[0],1);
			for(int i=0;i<ys.Count;i++)
			{
				t[i+1]=new string[xs.Count+1];
				t[i+1][0]=(string)ys[i];
				for(int j=0;j<xs.Count;j++)
				{
					object s=sums[ys[i]+"\n"+xs[j]];
					// Pairs that never occurred print "0". Sums are formatted in the current
					// culture, which matches the double.Parse the charts apply to these strings.
					t[i+1][j+1]=(s==null?0:(double)s).ToString();
				}
			}
			return t;
		}
	}
}
