using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml;

namespace Teltavik.Slp.SlpClientTools
{	
	/// <summary>
	/// The Report Class will create the report from xml files
	/// This is the core program of report. it use to create report.
	/// </summary>
	public class Parser
	{
		private const string TRUE = "true";
		private const string FORMAT = "format";
		private const string FONT_NAME = "fontname";
		private const string FONT_SIZE = "fontsize";
		private const string FONT_COLOR = "fontcolor";
		private const string I = "i";
		private const string U = "u";
		private const string B = "b";
		private const string ALIGN = "align";
		private const string LEFT = "left";
		private const string RIGHT = "right";
		private const string CENTER = "center";

		private static string xmlFormat;

		/// <summary>
		/// Constructs
		/// </summary>
		public Parser()
		{
		}
		
		/// <summary>
		/// Create each type of printing element.
		/// </summary>
		/// <param name="element">Data for title node.</param>
		/// <param name="paper_size">Paper size and orientation</param>
		/// <param name="xml_format">XML Print Format.</param>
		/// <returns>One of instance of the "PrintElement".</returns>
		public static PrintElement CreateElement(XmlNode element, PaperSize paper_size, string xml_format)
		{
			// Retrieve the element node to print contents
			// based on the element type.
			PrintElement _element = null;

			// GetFont, GetColor and GetAlign read the format file path from this static field, so
			// it must be set before any of them runs.
			xmlFormat = xml_format;

			switch(element.Name)
			{
				case "title":
					// Create instance of Title.
					_element = new Title(element, paper_size);
					_element.PrintFont = GetFont("title");
					_element.ForeColor = GetColor("title");
					break;
				case "count":
				// A count node is drawn the same way as a condition and shares the condition
				// style.
				case "condition":
					// Create instance of Condition.
					_element = new Title(element, paper_size);
					_element.PrintFont = GetFont("condition");
					_element.ForeColor = GetColor("condition");
					break;
				case "table":
					// Create instance of Table.
					_element = new Table(element, paper_size);
					_element.PrintFont = GetFont("tablebody");
					((Table)_element).HeadFont = GetFont("tablehead");
					_element.ForeColor = GetColor("tablebody");
					((Table)_element).HeadColor = GetColor("tablehead");
					((Table)_element).BodyAlign = GetAlign("tablebody");
					((Table)_element).HeadAlign = GetAlign("tablehead");
					break;
			}
			
			// This is null for any other node name, and the caller then fails on its first member
			// access.
			return _element;
		}

		private static Font GetFont(string node_name)
		{
			string f_name;
			int f_size;
			FontStyle f_style;
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			// Load sits outside the try, so a missing or malformed format file throws to the
			// caller instead of falling back to defaults.
			xmlDoc.Load(xmlFormat);
			try
			{
				foreach(XmlNode f_node in xmlDoc["root"][FORMAT].ChildNodes)
				{
					if(f_node.Name==node_name)
					{
						// Any missing attribute, including i, b and u, throws a
						// NullReferenceException that is caught below. The whole font then falls
						// back to the default, not just that one setting.
						f_name = f_node.Attributes[FONT_NAME].InnerText;
						// The size must be a whole number; "10.5" fails the parse and yields the
						// default font.
						f_size = int.Parse(f_node.Attributes[FONT_SIZE].InnerText);
						f_style = FontStyle.Regular;
						if(f_node.Attributes[I].InnerText==TRUE)
							f_style |= FontStyle.Italic;
						if(f_node.Attributes[B].InnerText==TRUE)
							f_style |= FontStyle.Bold;
						if(f_node.Attributes[U].InnerText==TRUE)
							f_style |= FontStyle.Underline;
						return new Font(f_name, f_size, f_style);
					}
				}
				// With no matching style node, the menu font's face is used at 12 points.
				return(new Font(SystemInformation.MenuFont.Name, 12));
			}
			catch
			{
				return(new Font(SystemInformation.MenuFont.Name, 12));
			}
		} //GetFont

		private static Color GetColor(string node_name)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(xmlFormat);
			try
			{
				foreach(XmlNode f_node in xmlDoc["root"][FORMAT].ChildNodes)
				{
					if(f_node.Name==node_name)
					{
						return Color.FromName(f_node.Attributes[FONT_COLOR].InnerText);
					}
				}
				return Color.Black;
			}
			catch
			{
				return Color.Black;
			}
		} //GetColor

		private static StringAlignment GetAlign(string node_name)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(xmlFormat);
			try
			{
				foreach(XmlNode f_node in xmlDoc["root"][FORMAT].ChildNodes)
				{
					if(f_node.Name==node_name)
					{
						// Values are compared case-sensitively, so "Left" falls to the default,
						// Near.
						switch(f_node.Attributes[ALIGN].InnerText)
						{
							case LEFT:
								return StringAlignment.Near;
							case RIGHT:
								return StringAlignment.Far;
							case CENTER:
								return StringAlignment.Center;
							default:
								return StringAlignment.Near;
						}
					}
				}
				return StringAlignment.Near;
			}
			catch
			{
				return StringAlignment.Near;
			}
		} //GetAlign
	} //Parser
}
