/*
 * Part of PrintElement's constructor: keeps the element's XML node and converts the paper size to
 * millimetres.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml;

namespace Teltavik.Slp.SlpClientTools
{
	public abstract partial class PrintElement
	{
		/// <summary>
		/// 构造方法。paper_size以1/100英寸给出，paperSize存为毫米(按整英寸换算)。
		/// </summary>
		protected PrintElement(XmlNode xml_node, PaperSize paper_size)
		{
			xmlNode = xml_node;
			// For example, a width of 827 becomes 8 whole inches before scaling.
			paperSize = new Size(Convert.ToInt32(paper_size.Width/100*INCH_MM),
				Convert.ToInt32(paper_size.Height/100*INCH_MM));
		}
	}
}
