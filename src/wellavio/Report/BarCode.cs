/*
 * Draws a Code 39 barcode across the whole bitmap. The text is upper-cased and wrapped in the *
 * start and stop characters. Each character's nine-digit pattern is turned into alternating bars
 * and spaces, and the whole symbol is centred horizontally.
 */
using System;
using System.Drawing;

namespace wellavio.BarCode
{
	/// <summary>
	/// 把条码按 Code 39 画到位图上：起止符 *，每个字符 5 条 4 空，其中 3 个为宽（宽:窄 = 2:1），字符间隔一个窄空
	/// </summary>
	public class BarCodetoBmp
	{
		private const string Chars="0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";
		private static readonly string[] Patterns={
			"000110100","100100001","001100001","101100000","000110001","100110000","001110000","000100101","100100100","001100100",
			"100001001","001001001","101001000","000011001","100011000","001011000","000001101","100001100","001001100","000011100",
			"100000011","001000011","101000010","000010011","100010010","001010010","000000111","100000110","001000110","000010110",
			"110000001","011000001","111000000","010010001","110010000","011010000","010000101","110000100","011000100","010010100",
			"010101000","010100010","010001010","000101010"};

		public void ImportBarCode(Bitmap bm,string code,bool flag)
		{
			string s="*"+code.ToUpper()+"*";
			// Each character is 12 units wide (three wide elements at 2 units plus six narrow ones
			// at 1), plus a 1-unit gap, and the last gap is dropped. For example, "*AB*" takes
			// 4*13-1 = 51 units; on a 200-pixel bitmap that gives unit 3 and x = (200-153)/2 = 23.
			int unit=Math.Max(1,bm.Width/(s.Length*13-1));
			int x=(bm.Width-unit*(s.Length*13-1))/2;
			using(Graphics g=Graphics.FromImage(bm))
			{
				g.Clear(Color.White);
				foreach(char c in s)
				{
					int k=Chars.IndexOf(c);
					if(k<0)throw new ArgumentException("条码不能含字符 "+c);
					for(int i=0;i<9;i++)
					{
						int w=Patterns[k][i]=='1'?2*unit:unit;
						// Even positions are bars and odd positions are spaces, so only even
						// positions paint.
						if(i%2==0)g.FillRectangle(Brushes.Black,x,0,w,bm.Height);
						x+=w;
					}
					x+=unit;
				}
			}
		}
	}
}
