/*
 * Checks a page's background end to end: an image picked in the selection dialog replaces the
 * background colour, shows on the printed paper, and comes back after the project is saved and the
 * page is rebuilt from its XML. It also checks the colour picker's layout with an odd number of
 * colours.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using static TestKit;

public class BackgroundTests
{
	/// <summary>
	/// Builds a page from a Page element. setMaxSize is applied before the XML, and strFileName
	/// goes with it, left empty for a page with no project file.
	/// </summary>
	static poprtpage.poprtpage LetterPage(string strXml, string strFileName)
	{
		poprtpage.poprtpage page = new poprtpage.poprtpage();
		page.setMaxSize(170, 220);
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(strXml);
		page.setPagePropertyFromXML(doc.DocumentElement, strFileName);
		return page;
	}

	[Fact]
	public void BackgroundImageChosenIsPrintedAndComesBackFromTheProject()
	{
		// UseBGColor starts True with no image, so the asserts after the dialog show that picking
		// an image turns the colour off; &amp; is the escaped ampersand whose name is checked at
		// the end.
		poprtpage.poprtpage page = LetterPage("<Page><PaperName>Letter</PaperName><Name>Cream &amp; white</Name><Unit>Inch</Unit>"
			+ "<Width>8.5</Width><Height>11</Height><Orientation>Portrait</Orientation><UseBGColor>True</UseBGColor>"
			+ "<BackgroundColor>-1</BackgroundColor><BackgroundImage></BackgroundImage></Page>", "");

		// While the dialog is up, double-click its first tile (backgrounds/Letter/Portrait/1_Cream.jpg).
		WithDialog(delegate(poprtpage.SelectBackground dlg) { Raise(Find(dlg, "0"), "DoubleClick", EventArgs.Empty); }, delegate { page.addBackground(); });

		Color cream = Color.FromArgb(0xF5, 0xEB, 0xD7);
		Assert.False(page.aPrintPage.UseBackgroundColor);
		Assert.True(ColorsClose(cream, PrintedPaper(page).GetPixel(20, 20)));

		// The reopened page gets the page's own XML and the project path, so its background must
		// be found through what savePageBackgroundImage stored under p1.
		string strProject = Path.Combine(Folder(), "proj.xml");
		page.savePageBackgroundImage(strProject, "p1");
		poprtpage.poprtpage reopened = LetterPage(page.getXMLFromPageProperty().OuterXml, strProject);
		Assert.True(ColorsClose(cream, PrintedPaper(reopened).GetPixel(20, 20)));
		Assert.Equal("Cream & white", reopened.aPrintPage.Name);
	}

	[Fact]
	public void ColorPickerPutsCustomBelowAnOddLastColour()
	{
		// Three colours: blue sits alone on the second row, Custom on the row below it.
		poprtpnl.ColorPicker picker = new poprtpnl.ColorPicker();
		picker.addColors(new Color[] { Color.Red, Color.Green, Color.Blue }, Color.White);
		Control blue = picker.Controls[0].Controls[2], custom = picker.Controls[0].Controls[3];
		Assert.True(custom.Top > blue.Bottom && picker.Height > custom.Bottom, blue.Bounds + " " + custom.Bounds + " " + picker.Height);
	}

	static bool ColorsClose(Color a, Color b)
	{
		// Each channel may differ by at most 7, so 0xF5 against 0xFC passes and 0xF5 against 0xFD
		// fails; the cream comes from a JPEG, so exact equality is not expected.
		return Math.Abs(a.R - b.R) < 8 && Math.Abs(a.G - b.G) < 8 && Math.Abs(a.B - b.B) < 8;
	}
}
