#define BITMAP//使用biamap位图显示
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using System.Xml;
using System.IO;
using System.Collections;

namespace Teltavik.Slp.SlpClientTools
{

	/// <summary>
	/// 打印要素基类。
	/// </summary>
	public abstract partial class PrintElement{

		/// <summary>
		/// 图像标志。
		/// </summary>
		public const string IMAGE_FLAG = "@~@";//图像标识

		/// <summary>
		/// 根节点。
		/// </summary>
		public const string ROOT="root";//配置文件的根节点

		/// <summary>
		/// 标题行。
		/// </summary>
		public const string TITLE="title";//标题

		/// <summary>
		/// 记数行。
		/// </summary>
		public const string COUNT="count";//显示条数内容

		/// <summary>
		/// 条件行。
		/// </summary>
		public const string CONDITION="condition";//条件

		/// <summary>
		/// 表格节点。
		/// </summary>
		public const string TABLE="table";

		/// <summary>
		/// 表头节点。
		/// </summary>
		public const string TABLE_HEAD="tablehead";

		/// <summary>
		/// 表主体节点。
		/// </summary>
		public const string TABLE_BODY="tablebody";


		/// <summary>
		/// 坐标X。
		/// </summary>
		protected const string X = "x";//初始坐标x

		/// <summary>
		/// 坐标Y。
		/// </summary>
		protected const string Y = "y";//初始坐标y

		/// <summary>
		/// 高度。
		/// </summary>
		protected const string HEIGHT = "height";//高

		/// <summary>
		/// 宽度。
		/// </summary>
		protected const string WIDTH = "width";//宽

		/// <summary>
		/// 对齐方式。
		/// </summary>
		protected const string ALIGN = "align";//对齐方向

		/// <summary>
		/// 页脚。
		/// </summary>
		protected const int PAGE_FOOTER = 15;

		/// <summary>
		/// inch/mm的比值。
		/// </summary>
		public const double INCH_MM = 25.4;//inch和mm及像素的比值。

		/// <summary>
		/// PrintElement使用的xml节点。
		/// </summary>
		protected XmlNode xmlNode;

		/// <summary>
		/// 打印机使用的纸张尺寸。
		/// </summary>
		protected Size paperSize;

		/// <summary>
		/// 打印页总数。
		/// </summary>
		public int totalPage;

		/// <summary>
		/// 打印使用的字体。
		/// </summary>
		protected Font printFont;//打印的字体

		/// <summary>
		/// 画笔的颜色。
		/// </summary>
		protected Color foreColor;//打印的颜色
		/// <summary>
		/// 打印的图片
		/// </summary>
		public ArrayList imageData;
		/// <summary>
		/// 画线要素的抽象方法。
		/// </summary>
		/// <param name="g">画图用的Graphics。</param>
		/// <returns>true画笔没越界，false画笔越界</returns>
		public abstract bool Draw(Graphics g);
		
		/// <summary>
		/// 打印使用的字体。
		/// </summary>
		public Font PrintFont
		{
			get{return printFont;}
			set{printFont = value;}
		}

		/// <summary>
		/// 画笔的颜色。
		/// </summary>
		public Color ForeColor
		{
			get{return foreColor;}
			set{foreColor = value;}
		}

#if BITMAP
		/// <summary>
		/// 通过数据库查询出来的值转化为图像
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		protected Image GetImageFromBytes(byte[] bytes)
		{
			MemoryStream ms = null;
			
			try
			{
				ms = new MemoryStream(bytes);
				// An image read from a stream needs the stream while it lives; the copy does not.
				using(Image image = Image.FromStream(ms))
					return new Bitmap(image);
			}
			catch
			{
				return null;
			}
			finally
			{
				if (ms != null)
					ms.Close();
			}
		}
#endif
	}

	/// <summary>
	/// 表格对象。
	/// </summary>
	public class Table : PrintElement{
		
		/// <summary>
		/// 记录打印页面是第几页。
		/// </summary>
		static public int pageCounter = 1;//记录打印页码

		/// <summary>
		/// 记录已打印的数据条数
		/// </summary>
		static private int myCount = 0;//记录表中打印的行数
		
		/// <summary>
		/// 表头字体。
		/// </summary>
		public System.Drawing.Font HeadFont
		{
			get{return headFont;}
			set{headFont = value;}
		}

		/// <summary>
		/// 表头字体的颜色。
		/// </summary>
		public System.Drawing.Color HeadColor
		{
			get{return headColor;}
			set{headColor = value;}
		}

		/// <summary>
		/// 表头字体的对齐方式。
		/// </summary>
		public System.Drawing.StringAlignment HeadAlign
		{
			get{return headAlign;}
			set{headAlign = value;}
		}

		/// <summary>
		/// 体字体的对齐方式。
		/// </summary>
		public System.Drawing.StringAlignment BodyAlign
		{
			get{return bodyAlign;}
			set{bodyAlign = value;}
		}

		/// <summary>
		/// 已打印的数据条数
		/// </summary>
		public int MyCount
		{
			get{return myCount;}
			set{myCount = value;}
		}
																	   																										   


		private Font headFont = new Font(SystemInformation.MenuFont.Name,12);//表头字体
		private Color headColor = Color.Black;//表头字体的颜色
		private StringAlignment headAlign = StringAlignment.Center;//表头字体的样式为居中
		private StringAlignment bodyAlign = StringAlignment.Near;//表身字体的样式为左对齐
		/// <summary>
		/// PrintTable构造方法。
		/// </summary>
		public Table(XmlNode xml_node,PaperSize paper_size):base(xml_node,paper_size)
		{
			//---获得被编辑来打印的总页数
			GetTotalPageCount();

		}
		
		
		/// <summary>
		/// 获得将被打印出来的的总页数
		/// </summary>
		public void GetTotalPageCount()
		{
			if(xmlNode == null)
			{
				return;
			}
			
		    int dataTableHeight = 0; //所有数据区域的高度
			
			//---获得所有数据区域的高度
			foreach(XmlNode data_tr in xmlNode[TABLE_BODY].ChildNodes)
			{
				dataTableHeight += int.Parse(data_tr.Attributes[HEIGHT].InnerText);
			}

			totalPage = dataTableHeight /(paperSize.Height - PAGE_FOOTER*2 - PAGE_FOOTER )+ 1;
		}

		/// <summary>
		/// 画表要素的抽象方法。
		/// </summary>
		/// <param name="g">画图用的Graphics。</param>
		/// <returns>true画笔没越界，false画笔越界</returns>
		public override bool Draw(Graphics g)
		{
			//计算其实坐标
			int xPos = int.Parse(xmlNode.Attributes[X].InnerText);
			int yPos = int.Parse(xmlNode.Attributes[Y].InnerText);

			int rowY = yPos;

			int trH = 0; //每行的高度

			//---开始画表头
			foreach(XmlNode thnode in xmlNode[TABLE_HEAD].ChildNodes) //---表格行
			{
				//计算出行的高度
				trH = int.Parse(thnode.Attributes[HEIGHT].InnerText);

				//--画表格的根
				DrawTR(xPos,rowY, thnode,headColor,headFont,headAlign,g);

				//--记录绘图位置
				rowY += trH;
			}

			//---开始画表的主体
			while(rowY <= paperSize.Height - PAGE_FOOTER) //---可以继续打印首先必须保证页面有空间用于打印
			{
				//--已经打印到最后一条记录时退出循环
				if(xmlNode[TABLE_BODY].ChildNodes.Count == 0)
				{
					return false;
				}
				
				XmlNode tbnode = xmlNode[TABLE_BODY].ChildNodes[myCount];

				//--计算出行的高度
				trH  = int.Parse(tbnode.Attributes[HEIGHT].InnerText);
				
				//--计算出如果继续打印本行的话画图的高度，如果超出页面的范围，那么不继续打印本行，而是到页脚部分打印能够打印的部分
				if(rowY + trH >= paperSize.Height - PAGE_FOOTER )
				{
					break;
				}

				//--画表格的根
				DrawTR(xPos,rowY, tbnode,foreColor,printFont,bodyAlign,g);

				//--记录画表数据的位置
				myCount ++; //已经画完第N行
				rowY += trH; //下行的绘图位置

				//--当表数据的行数到达last之后画表数据到页脚之前的数据时退出循环
				if(myCount == xmlNode[TABLE_BODY].ChildNodes.Count) //只有一页，并且画表格完毕的情况下跳出循环，以便避免空出的纸张<只有一页的情况，还没有画页脚呢>
				{
					break;
				}
			}
			pageCounter ++;

			//--表示没有画完。
			if(myCount <= xmlNode[TABLE_BODY].ChildNodes.Count -1)
			{
				return true;
			}
			//--画完了。
			else
			{
				myCount = 0;
				pageCounter = 1;
				return false;
			}

		}

		/// <summary>
		/// 画表的行。
		/// </summary>
		/// <param name="x">起始坐标x</param>
		/// <param name="y">起始坐标y</param>
		/// <param name="tr">表行节点</param>
		/// <param name="color">字体颜色</param>
		/// <param name="font">字体</param>
		/// <param name="align">对齐方式</param>
		/// <param name="g">画图对象</param>
		private void DrawTR(int x,int y ,XmlNode tr,Color color,Font font,StringAlignment align,Graphics g)
		{
			int height = int.Parse(tr.Attributes[HEIGHT].InnerText);

			int width;

			StringAlignment strAlign =StringAlignment.Near;
			
			foreach(XmlNode td in tr) //---表格内容
			{
				//--获得单元格的宽度
				width = int.Parse(td.Attributes[WIDTH].InnerText);
				//--获得单元格中数据的对齐方式
				try 
				{
					switch(td.Attributes[ALIGN].InnerText.ToUpper())
					{
						case "FAR": strAlign = StringAlignment.Far; break;

						case "NEAR": strAlign = StringAlignment.Near; break;

						case "CENTER": strAlign =StringAlignment.Center; break;
					}

				}
				catch
				{
					strAlign = align;//---在option.xml文件中没有对齐方式的情况下
				}

				//--画单元格
				DrawTD(x, y,width,height,td,color,font,strAlign,g);
				x+=width;
				//--记录下一个单元格的起始位置
				
			}
		}

		/// <summary>
		/// 画单元格。
		/// </summary>
		/// <param name="x">画单元格的开始坐标x</param>
		/// <param name="y">画单元格的开始坐标y</param>
		/// <param name="width">单元格的宽</param>
		/// <param name="height">单元格的高</param>
		/// <param name="td">单元格节点</param>
		/// <param name="color">字体颜色</param>
		/// <param name="font">字体</param>
		/// <param name="align">对齐方式</param>
		/// <param name="g">画图对象</param>
		private void DrawTD(int x,int y ,int width,int height,XmlNode td,Color color,Font font,StringAlignment align,Graphics g)
		{
			Brush brush = new SolidBrush(Color.White);
			//--首先清理背景

			g.FillRectangle(brush,x,y,width,height);

			brush = new SolidBrush(color);
			StringFormat strFormat = new StringFormat();
			strFormat.LineAlignment = StringAlignment.Near;
			strFormat.Alignment = align;

			//---打印单元格中的内容
			RectangleF rect = new RectangleF(x,y,width-2,height);
			
			//是否是图像
#if BITMAP
			if(td.InnerText.Length>3)
			{
				if(td.InnerText.Substring(0,3) == IMAGE_FLAG)
				{
					int imageIndex = Convert.ToInt32(td.InnerText.Substring(3,td.InnerText.Length-3));
					ArrayList value = (ArrayList)imageData[imageIndex];
					Image image = GetImageFromBytes((byte[])value[0]);

					if(image != null)
					{
						rect = new RectangleF(x+(width-image.Width/4)/2,y+(height-image.Height/4)/2,image.Width/4,image.Height/4);
						g.DrawImage (image, rect);
						image.Dispose();
					}
				}
				else
				{
					g.DrawString(td.InnerText,font,brush,rect,strFormat);
				}
			}
				else
			{
#endif
				g.DrawString(td.InnerText,font,brush,rect,strFormat);
#if BITMAP
			}
#endif
			brush.Dispose();
		}

	}

	/// <summary>
	/// 标题。
	/// </summary>
	public class Title : PrintElement{

		/// <summary>
		/// PrintTitle构造方法。
		/// </summary>
		public Title(XmlNode xml_node,PaperSize paper_size):base(xml_node,paper_size)
		{
		}
		/// <summary>
		/// 画线要素的抽象方法。
		/// </summary>
		/// <param name="g">画图用的Graphics。</param>
		/// <returns>true画笔没越界，false画笔越界</returns>
	    public override bool Draw(Graphics g)
		{

			int x,y;

			Brush brush = new SolidBrush(foreColor);

			foreach(XmlNode text_node in xmlNode.ChildNodes)
			{
				x = int.Parse(text_node.Attributes[X].InnerText);
				y = int.Parse(text_node.Attributes[Y].InnerText);

				g.DrawString(text_node.InnerText,printFont,brush,x,y);
			}
			brush.Dispose();
			return true;
		}

	}
}
