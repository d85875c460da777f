/*
 * Converts rendered report pages into one Excel XML spreadsheet. Each page's data table is cut out
 * with regular expressions, then its rows and cells are written as Row/Cell/Data elements of a
 * single worksheet. Each cell value is HTML-decoded and typed Number or String.
 */
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace wellavio.excel
{
	/// <summary>
	/// 把报表各页的数据表（name="Zalbeto_Report_Data_Market"）导出为 Excel 能打开的 XML 电子表格，
	/// 存为输出文件夹里的 &lt;报表名&gt;.xml；第二页起略去重复的数据抬头行
	/// </summary>
	public class Exp
	{
		public static void ReportToExcel(string[] pages,int HeadHigh,string ReportName)
		{
			XmlWriterSettings ws=new XmlWriterSettings();
			ws.Indent=true;
			// An existing file with the same report name is overwritten.
			using(XmlWriter w=XmlWriter.Create(wellavio.Environment.Path.Folder("OutputPath")+ReportName+".xml",ws))
			{
				string ss="urn:schemas-microsoft-com:office:spreadsheet";
				w.WriteProcessingInstruction("mso-application","progid=\"Excel.Sheet\"");
				w.WriteStartElement("","Workbook",ss);
				w.WriteAttributeString("xmlns","ss",null,ss);
				w.WriteStartElement("","Worksheet",ss);
				w.WriteAttributeString("ss","Name",ss,ReportName);
				w.WriteStartElement("","Table",ss);
				for(int p=0;p<pages.Length;p++)
					foreach(Match table in Regex.Matches(pages[p],"name=\"Zalbeto_Report_Data_Market\">(.*?)</table>",RegexOptions.Singleline|RegexOptions.IgnoreCase))
					{
						MatchCollection rows=Regex.Matches(table.Groups[1].Value,"<tr[^>]*>(.*?)</tr>",RegexOptions.Singleline|RegexOptions.IgnoreCase);
						// Pages after the first skip their first HeadHigh rows; with HeadHigh 2,
						// the second page starts at row index 2, so the header appears once.
						for(int r=p>0?HeadHigh:0;r<rows.Count;r++)
						{
							w.WriteStartElement("","Row",ss);
							foreach(Match cell in Regex.Matches(rows[r].Groups[1].Value,"<td[^>]*>(.*?)</td>",RegexOptions.Singleline|RegexOptions.IgnoreCase))
							{
								// A cell containing an input takes its value attribute; otherwise
								// every tag is stripped and the remaining text is used.
								Match input=Regex.Match(cell.Groups[1].Value,"value=\"([^\"]*)\"",RegexOptions.IgnoreCase);
								string v=WebUtility.HtmlDecode(input.Success?input.Groups[1].Value:Regex.Replace(cell.Groups[1].Value,"<[^>]*>","")).Trim();
								double d;
								// Invariant culture without thousands separators: "1234.5" and
								// "1e3" become Number, while "1,234" stays String. The text is
								// written as it appears either way.
								bool number=double.TryParse(v,NumberStyles.Float,CultureInfo.InvariantCulture,out d);
								w.WriteStartElement("","Cell",ss);
								w.WriteStartElement("","Data",ss);
								w.WriteAttributeString("ss","Type",ss,number?"Number":"String");
								w.WriteString(v);
								w.WriteEndElement();
								w.WriteEndElement();
							}
							w.WriteEndElement();
						}
					}
				// Closes Table, Worksheet and Workbook, in that order.
				w.WriteEndElement();
				w.WriteEndElement();
				w.WriteEndElement();
			}
		}
	}
}
