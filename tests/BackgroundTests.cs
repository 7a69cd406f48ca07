using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Xunit;

public class BackgroundTests
{
	static poprtpage.poprtpage LetterPage(string strXml, string strFileName)
	{
		poprtpage.poprtpage page = new poprtpage.poprtpage();
		page.setMaxSize(170, 220);
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(strXml);
		page.setPagePropertyFromXML(doc.DocumentElement, strFileName);
		return page;
	}

	static Color PrintedCorner(poprtpage.poprtpage page)
	{
		Bitmap paper = new Bitmap(850, 1100);
		using (Graphics g = Graphics.FromImage(paper)) page.DrawPrintPage(g, 1, 1, false);
		return paper.GetPixel(20, 20);
	}

	[Fact]
	public void BackgroundImageChosenIsPrintedAndComesBackFromTheProject()
	{
		poprtpage.poprtpage page = LetterPage("<Page><PaperName>Letter</PaperName><Name>p</Name><Unit>Inch</Unit>"
			+ "<Width>8.5</Width><Height>11</Height><Orientation>Portrait</Orientation><UseBGColor>True</UseBGColor>"
			+ "<BackgroundColor>-1</BackgroundColor><BackgroundImage></BackgroundImage></Page>", "");

		// While the dialog is up, double-click its first tile (backgrounds/Letter/Portrait/1_Cream.jpg).
		Timer timer = new Timer();
		timer.Interval = 200;
		timer.Tick += delegate {
			foreach (Form f in Application.OpenForms)
				if (f is poprtpage.SelectBackground)
				{
					timer.Stop();
					Control tile = f.Controls.Find("0", true)[0];
					typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tile, new object[] { EventArgs.Empty });
					return;
				}
		};
		timer.Start();
		page.addBackground();

		Color cream = Color.FromArgb(0xF5, 0xEB, 0xD7);
		Assert.False(page.aPrintPage.UseBackgroundColor);
		Assert.True(ColorsClose(cream, PrintedCorner(page)));

		string strProject = Path.Combine(Path.GetTempPath(), "bgtest", "proj.xml");
		Directory.CreateDirectory(Path.GetDirectoryName(strProject));
		page.savePageBackgroundImage(strProject, "p1");
		poprtpage.poprtpage reopened = LetterPage(page.getXMLFromPageProperty().OuterXml, strProject);
		Assert.True(ColorsClose(cream, PrintedCorner(reopened)));
	}

	static bool ColorsClose(Color a, Color b)
	{
		return Math.Abs(a.R - b.R) < 8 && Math.Abs(a.G - b.G) < 8 && Math.Abs(a.B - b.B) < 8;
	}
}
