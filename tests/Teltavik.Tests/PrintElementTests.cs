using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Teltavik.Slp.SlpClientTools;
using Xunit;

namespace Teltavik.Tests
{
	/// <summary>
	/// The rules the preview and print jobs rest on: the element the parser makes from a data node,
	/// the table's page count and its split of rows across pages (A4, in hundredths of an inch).
	/// </summary>
	public class PrintElementTests
	{
		private static XmlNode Node(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return doc.DocumentElement;
		}

		[Fact]
		public void Parser_MakesTheElementOfEachNodeWithItsStyle()
		{
			string format = Sample.Format();

			PrintElement title = Parser.CreateElement(Node("<title><text x=\"1\" y=\"1\">T</text></title>"), Sample.A4, format);
			Assert.IsType<Title>(title);
			Assert.Equal(new Font("DejaVu Sans", 16).Name, title.PrintFont.Name);
			Assert.Equal(16, title.PrintFont.Size);
			Assert.Equal(FontStyle.Bold, title.PrintFont.Style);
			Assert.Equal(Color.Navy, title.ForeColor);

			PrintElement count = Parser.CreateElement(Node("<count><text x=\"1\" y=\"1\">3</text></count>"), Sample.A4, format);
			Assert.IsType<Title>(count);
			Assert.Equal(FontStyle.Italic, count.PrintFont.Style);

			Table table = (Table)Parser.CreateElement(Sample.TableNode(3), Sample.A4, format);
			Assert.Equal(FontStyle.Bold, table.HeadFont.Style);
			Assert.Equal(StringAlignment.Center, table.HeadAlign);
			Assert.Equal(StringAlignment.Far, table.BodyAlign);
			Assert.Equal(Color.DarkRed, table.ForeColor);
			// The body style lacks i and b: its whole font falls back to the menu font at 12.
			Assert.Equal(SystemInformation.MenuFont.Name, table.PrintFont.Name);
			Assert.Equal(12, table.PrintFont.Size);

			Assert.Null(Parser.CreateElement(Node("<note/>"), Sample.A4, format));
		}

		[Theory]
		[InlineData(33, 1)]
		[InlineData(34, 2)]
		public void Table_CountsPagesFromTheBodyHeight(int rows, int pages)
		{
			// 279 mm of A4 less 45 mm of header and footer: 234 mm, 33 rows of 7 mm.
			Assert.Equal(pages, ((Table)Parser.CreateElement(Sample.TableNode(rows), Sample.A4, Sample.Format())).totalPage);
		}

		[Fact]
		public void Table_SplitsRowsAcrossPagesAndRestartsAfterTheLast()
		{
			using (Bitmap page = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(page))
			{
				g.PageUnit = GraphicsUnit.Millimeter;
				Table table = (Table)Parser.CreateElement(Sample.TableNode(60), Sample.A4, Sample.Format());
				table.MyCount = 0;

				Assert.True(table.Draw(g));
				Assert.Equal(32, table.MyCount);
				Assert.False(table.Draw(g));
				Assert.Equal(0, table.MyCount);

				Table one = (Table)Parser.CreateElement(Sample.TableNode(32), Sample.A4, Sample.Format());
				Assert.False(one.Draw(g));
			}
		}
	}
}
