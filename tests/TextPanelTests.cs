using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static TestKit;

public class TextPanelTests
{
	// Rows of the bitmap holding red text, and the mean column of its red pixels.
	static int[] RedRowsAndMeanX(Bitmap bmp, Rectangle rect)
	{
		int iRows = 0, iCount = 0; long lSumX = 0;
		for (int y = rect.Top; y < rect.Bottom; y++)
		{
			bool bRed = false;
			for (int x = rect.Left; x < rect.Right; x++)
			{
				Color c = bmp.GetPixel(x, y);
				if (c.R > 180 && c.G < 90 && c.B < 90) { bRed = true; iCount++; lSumX += x; }
			}
			if (bRed) iRows++;
		}
		return new int[] { iRows, iCount == 0 ? -1 : (int)(lSumX / iCount) };
	}

	[Fact]
	public void TextOfTheTemplateCaptionIsShownAtThePageZoomKeptForTheNextEditAndPrinted()
	{
		poprtpage.poprtpage page = new poprtpage.poprtpage();
		page.CreateControl();	// its Load takes its size as the maximum
		page.setMaxSize(510, 660);
		page.loadTemplateXML(Path.Combine(Path.Combine(Application.StartupPath, "templates"), "letter-portrait-photo-caption.xml"));
		poprtpnl.poprtpnl panel = (poprtpnl.poprtpnl)page.pnlMain.Controls[PanelIndex(page, "Text")];

		// Two lines, 20 point, bold, centred, red (what the colour dialog's OK stores), OK.
		WithDialog(delegate(poprtpnl.TextEditDialog dlg) {
			dlg.rtbText.Text = "Hello\nSummer";
			((ComboBox)Find(dlg, "cboFontSize")).SelectedItem = "20";
			((CheckBox)Find(dlg, "chkBold")).Checked = true;
			((CheckBox)Find(dlg, "chkAlignCenter")).Checked = true;
			dlg.m_FontColor = Color.Red;
			Click(dlg, "btnOK");
		}, delegate { panel.editImageText(); });
		Assert.True(page.m_bPageChanged);

		// On screen the 20 points are scaled by the page's 60 pixels per inch: two lines of 12 point.
		Control pbx = panel.Controls[0];
		Bitmap screen = new Bitmap(pbx.Width, pbx.Height);
		pbx.DrawToBitmap(screen, new Rectangle(0, 0, pbx.Width, pbx.Height));
		int[] onScreen = RedRowsAndMeanX(screen, new Rectangle(0, 0, pbx.Width, pbx.Height));
		Assert.True(onScreen[0] > 18, "text rows on screen: " + onScreen[0]);

		// Opened again, the dialog shows the same settings.
		poprtpnl.TextEditDialog again = new poprtpnl.TextEditDialog();
		again.setTextForEdit(panel.m_popText);
		Assert.Equal("Hello\nSummer", again.rtbText.Text);
		Assert.Equal("20", Find(again, "cboFontSize").Text);
		Assert.True(((CheckBox)Find(again, "chkBold")).Checked && ((CheckBox)Find(again, "chkAlignCenter")).Checked);
		again.Dispose();

		// On paper (hundredths of an inch) the caption panel spans x 74..773, y 849..974.
		int[] onPaper = RedRowsAndMeanX(PrintedPaper(page), new Rectangle(74, 849, 699, 125));
		Assert.True(onPaper[0] > 30, "text rows on paper: " + onPaper[0]);
		Assert.InRange(onPaper[1], 400, 446);
		page.Dispose();
	}
}
