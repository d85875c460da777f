/*
 * Formats report values by named formats and draws report charts onto bitmaps. Each chart's
 * constructor passes the pivot table to the base constructor. That constructor parses series,
 * categories and a numeric grid, clears the bitmap, lays out plot area and legend, and calls the
 * subclass Draw while the shared Graphics is open. The Graphics is disposed when construction
 * ends. Subclasses share Axes for scaling, Bar for 3D columns and Label for value text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Zalbeto.Format
{
	/// <summary>
	/// 报表定义中的命名格式：String 原样；Date、Time、DateTime 为日期时间；
	/// 0、#、N2、F2 一类为数值格式；其它名称原样输出
	/// </summary>
	public class StringFormat
	{
		public static string Format(string value,string fmt)
		{
			if(value==null)return "";
			DateTime d;
			double n;
			// A value that does not parse as a date falls through and is returned unchanged, since
			// "Date" never matches the numeric pattern.
			if((fmt=="Date" || fmt=="Time" || fmt=="DateTime") && DateTime.TryParse(value,out d))return Format(d,fmt);
			// Accepts custom patterns such as "#,0.00" or standard ones such as N2, F0 or P. For
			// example, 3.14159 with "0.##" gives "3.14"; parsing and output use the current
			// culture.
			if(fmt!=null && Regex.IsMatch(fmt,"^([#0,.%]+|[NnFfCcPpEe][0-9]{0,2})$") && double.TryParse(value,out n))return n.ToString(fmt);
			return value;
		}
		public static string Format(DateTime value,string fmt)
		{
			if(fmt=="Date")return value.ToString("yyyy-MM-dd");
			if(fmt=="Time")return value.ToString("HH:mm:ss");
			// Any format other than Date or Time, including DateTime, gives the full date and
			// time.
			return value.ToString("yyyy-MM-dd HH:mm:ss");
		}
	}
}

namespace Zalbeto.Chart
{
	/// <summary>图表上数值的标注方式</summary>
	public enum Zalbeto_ShowValueType
	{
		Value,
		Percent,
		None
	}

	/// <summary>
	/// 图表的共同部分。数据为透视表：首行 [Y 字段, 系列名…]，其后每行 [类别名, 数值…]。构造时即画到位图上。
	/// </summary>
	public abstract class ZalbetoChart
	{
		protected Graphics g;
		protected Rectangle area;
		protected string[] series;
		protected string[] cats;
		protected double[,] v;
		protected Zalbeto_ShowValueType show;
		protected Font font=new Font(FontFamily.GenericSansSerif,8);
		private static Color[] colors={Color.SteelBlue,Color.IndianRed,Color.SeaGreen,Color.Goldenrod,Color.MediumPurple,Color.Chocolate,Color.CadetBlue,Color.OliveDrab};

		protected ZalbetoChart(Bitmap bm,string[][] data,Zalbeto_ShowValueType show,bool showCaption)
		{
			this.show=show;
			// The first row sets the series count. Every later row needs at least that many cells
			// plus one, and each cell must parse as a number in the current culture, or
			// construction throws.
			int n=data.Length>0?data[0].Length-1:0;
			series=new string[n];
			cats=new string[Math.Max(0,data.Length-1)];
			v=new double[cats.Length,n];
			for(int j=0;j<n;j++)series[j]=data[0][j+1];
			for(int i=0;i<cats.Length;i++)
			{
				cats[i]=data[i+1][0];
				for(int j=0;j<n;j++)v[i,j]=double.Parse(data[i+1][j+1]);
			}
			// The using assigns the shared field g and disposes it at the end, so Draw, Axes and
			// Bar can only draw during construction.
			using(g=Graphics.FromImage(bm))
			{
				g.SmoothingMode=SmoothingMode.AntiAlias;
				g.Clear(Color.White);
				// Margins of 30 left, 22 top, 12 right and 20 below leave room for the max label
				// and the category names.
				area=new Rectangle(30,22,bm.Width-42,bm.Height-42);
				string[] legend=Legend();
				if(showCaption && legend.Length>0)
				{
					// The legend takes 80 pixels from the right; swatches sit 14 pixels apart.
					area.Width-=80;
					for(int i=0;i<legend.Length;i++)
					{
						g.FillRectangle(Brush(i),area.Right+12,area.Top+i*14,9,9);
						g.DrawString(legend[i],font,Brushes.Black,area.Right+24,area.Top+i*14-2);
					}
				}
				// With no categories or no series, only the frame and legend are drawn.
				if(cats.Length>0 && n>0)Draw();
				g.DrawRectangle(Pens.Gray,0,0,bm.Width-1,bm.Height-1);
			}
		}
		protected abstract void Draw();
		protected virtual string[] Legend()
		{
			return series;
		}
		protected Color Col(int i)
		{
			// Colours cycle every eight, so series 9 reuses series 1's colour.
			return colors[i%colors.Length];
		}
		protected Brush Brush(int i)
		{
			return new SolidBrush(Col(i));
		}
		protected string Label(double x,double total)
		{
			if(show==Zalbeto_ShowValueType.Value)return x.ToString("0.##");
			// The fraction is formatted as a percentage: 30 of 200 gives "15%"; a zero total shows
			// "0%".
			if(show==Zalbeto_ShowValueType.Percent)return (total==0?0:x/total).ToString("0%");
			return "";
		}
		/// <summary>坐标轴与类别名；返回数值 0..max 到像素的比例</summary>
		protected float Axes(double max)
		{
			g.DrawLine(Pens.Black,area.Left,area.Bottom,area.Right,area.Bottom);
			g.DrawLine(Pens.Black,area.Left,area.Top,area.Left,area.Bottom);
			g.DrawString(max.ToString("0.##"),font,Brushes.Gray,0,area.Top-6);
			for(int i=0;i<cats.Length;i++)
				g.DrawString(cats[i],font,Brushes.Black,area.Left+(i+0.5f)*area.Width/cats.Length-g.MeasureString(cats[i],font).Width/2,area.Bottom+3);
			// Returns pixels per unit. With a 200-pixel-high area and max 50, that is 4. A max of
			// 0 or less gives 0, putting everything on the baseline.
			return max<=0?0:(float)(area.Height/max);
		}
		/// <summary>一根立体柱子，从数值 from 到 to</summary>
		protected void Bar(float x,float w,double from,double to,float scale,int i,string label)
		{
			// y0 is the pixel row of from and y1 the row of to. The depth offset d is 5 pixels, or
			// a third of the width for bars narrower than 15, so w = 12 gives d = 4.
			float y0=area.Bottom-(float)from*scale,y1=area.Bottom-(float)to*scale,d=Math.Min(5,w/3);
			Color c=Col(i);
			// The lighter top face and the darker right side are drawn before the front face.
			g.FillPolygon(new SolidBrush(ControlPaint.Light(c)),new PointF[]{new PointF(x,y1),new PointF(x+d,y1-d),new PointF(x+w+d,y1-d),new PointF(x+w,y1)});
			g.FillPolygon(new SolidBrush(ControlPaint.Dark(c)),new PointF[]{new PointF(x+w,y1),new PointF(x+w+d,y1-d),new PointF(x+w+d,y0-d),new PointF(x+w,y0)});
			g.FillRectangle(new SolidBrush(c),x,y1,w,y0-y1);
			// The label sits 12 pixels above the top face.
			g.DrawString(label,font,Brushes.Black,x,y1-d-12);
		}
	}

	/// <summary>立体饼图：第一个系列，各类别一块</summary>
	public class ZalbetoChartPie3D : ZalbetoChart
	{
		public ZalbetoChartPie3D(Bitmap bm,string[][] data,Zalbeto_ShowValueType show,bool showCaption):base(bm,data,show,showCaption){}
		protected override string[] Legend()
		{
			return cats;
		}
		protected override void Draw()
		{
			double total=0;
			// Negative values count as zero, and a total of zero or less leaves the pie empty.
			for(int i=0;i<cats.Length;i++)total+=Math.Max(0,v[i,0]);
			if(total<=0)return;
			int depth=10;
			RectangleF r=new RectangleF(area.Left,area.Top,area.Width,area.Height-depth);
			// Draws ten darker copies shifted downward, from the bottom up, then the top face at k
			// = 0, which gives thickness; labels go only on the top face.
			for(int k=depth;k>=0;k--)
			{
				// -90 degrees starts at twelve o'clock, and GDI+ sweeps clockwise.
				float a=-90;
				for(int i=0;i<cats.Length;i++)
				{
					float sweep=(float)(Math.Max(0,v[i,0])/total*360);
					Brush b=k>0?new SolidBrush(ControlPaint.Dark(Col(i))):Brush(i);
					if(sweep>0)g.FillPie(b,r.X,r.Y+k,r.Width,r.Height,a,sweep);
					if(k==0 && sweep>0)
					{
						// The label is placed a third of the radius out along the slice's middle
						// angle.
						double m=(a+sweep/2)*Math.PI/180;
						g.DrawString(Label(v[i,0],total),font,Brushes.Black,(float)(r.X+r.Width/2+Math.Cos(m)*r.Width/3)-8,(float)(r.Y+r.Height/2+Math.Sin(m)*r.Height/3)-6);
					}
					a+=sweep;
				}
			}
		}
	}

	/// <summary>折线图：每个系列一条线</summary>
	public class ZalbetoChartLine : ZalbetoChart
	{
		public ZalbetoChartLine(Bitmap bm,string[][] data,Zalbeto_ShowValueType show,bool showCaption):base(bm,data,show,showCaption){}
		protected override void Draw()
		{
			double max=0,total=0;
			// max covers all cells. total sums all cells, negatives included, for percent labels;
			// negative points are drawn below the axis.
			foreach(double x in v){max=Math.Max(max,x);total+=x;}
			float scale=Axes(max);
			for(int j=0;j<series.Length;j++)
			{
				PointF[] p=new PointF[cats.Length];
				for(int i=0;i<cats.Length;i++)
				{
					p[i]=new PointF(area.Left+(i+0.5f)*area.Width/cats.Length,area.Bottom-(float)v[i,j]*scale);
					g.DrawString(Label(v[i,j],total),font,Brushes.Black,p[i].X,p[i].Y-14);
				}
				// A single category gives a dot but no line.
				if(p.Length>1)g.DrawLines(new Pen(Col(j),2),p);
				foreach(PointF q in p)g.FillEllipse(Brush(j),q.X-3,q.Y-3,6,6);
			}
		}
	}

	/// <summary>立体柱图：第一个系列，每个类别一根</summary>
	public class ZalbetoChartColumnSingle3D : ZalbetoChart
	{
		public ZalbetoChartColumnSingle3D(Bitmap bm,string[][] data,Zalbeto_ShowValueType show,bool showCaption):base(bm,data,show,showCaption){}
		protected override void Draw()
		{
			double max=0,total=0;
			for(int i=0;i<cats.Length;i++){max=Math.Max(max,v[i,0]);total+=v[i,0];}
			// w is one category slot, and the bar fills the middle half: with an area 400 wide and
			// 4 categories, slots are 100 wide and the first bar spans 25 to 75.
			float scale=Axes(max),w=(float)area.Width/cats.Length;
			for(int i=0;i<cats.Length;i++)Bar(area.Left+i*w+w/4,w/2,0,Math.Max(0,v[i,0]),scale,0,Label(v[i,0],total));
		}
	}

	/// <summary>立体柱图：每个类别里各系列并排</summary>
	public class ZalbetoChartColumnLPT3D : ZalbetoChart
	{
		public ZalbetoChartColumnLPT3D(Bitmap bm,string[][] data,Zalbeto_ShowValueType show,bool showCaption):base(bm,data,show,showCaption){}
		protected override void Draw()
		{
			double max=0,total=0;
			foreach(double x in v){max=Math.Max(max,x);total+=x;}
			// Bars share 70% of the slot with 15% margins: a 100-pixel slot with 3 series gives
			// bars about 23.3 pixels wide.
			float scale=Axes(max),w=(float)area.Width/cats.Length,bw=w*0.7f/series.Length;
			for(int i=0;i<cats.Length;i++)
				for(int j=0;j<series.Length;j++)
					Bar(area.Left+i*w+w*0.15f+j*bw,bw,0,Math.Max(0,v[i,j]),scale,j,Label(v[i,j],total));
		}
	}

	/// <summary>立体柱图：每个类别里各系列叠加</summary>
	public class ZalbetoChartColumnCOM3D : ZalbetoChart
	{
		public ZalbetoChartColumnCOM3D(Bitmap bm,string[][] data,Zalbeto_ShowValueType show,bool showCaption):base(bm,data,show,showCaption){}
		protected override void Draw()
		{
			double max=0,total=0;
			for(int i=0;i<cats.Length;i++)
			{
				double s=0;
				// Only positive values stack. total is the grand positive sum, so percentages are
				// relative to the whole chart.
				for(int j=0;j<series.Length;j++)s+=Math.Max(0,v[i,j]);
				max=Math.Max(max,s);
				total+=s;
			}
			float scale=Axes(max),w=(float)area.Width/cats.Length;
			for(int i=0;i<cats.Length;i++)
			{
				double from=0;
				for(int j=0;j<series.Length;j++)
				{
					double x=Math.Max(0,v[i,j]);
					// Each segment starts where the previous one ended and is coloured by series;
					// empty segments get no label.
					Bar(area.Left+i*w+w/4,w/2,from,from+x,scale,j,x>0?Label(x,total):"");
					from+=x;
				}
			}
		}
	}
}
