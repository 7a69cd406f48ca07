using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

public class FrameAndShapeTests
{
	// An image panel holding a plain blue 200x150 picture, loaded the way the page loads one.
	static poprtpnl.poprtpnl BluePanel()
	{
		string strFile = Path.Combine(Path.GetTempPath(), "frameandshape.png");
		using (Bitmap bmp = new Bitmap(200, 150))
		{
			using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Blue);
			bmp.Save(strFile, ImageFormat.Png);
		}
		poprtpnl.poprtpnl panel = new poprtpnl.poprtpnl();
		panel.m_Type = "Image";
		panel.loadImage(strFile);
		return panel;
	}

	[Fact]
	public void FrameChosenForPanelIsDrawnInItsPrintImage()
	{
		poprtpnl.poprtpnl panel = BluePanel();
		// What addFrameFromTemplate stores after OK on a black frame 10 pixels wide.
		panel.m_Frame.m_strFrameColor = "-16777216";
		panel.m_Frame.m_strFrameHighlightColor = "-2302756";
		panel.m_Frame.m_strFrameStyle = "InnerBevel";
		panel.m_Frame.m_intFrameWidth = 10;
		panel.m_Frame.m_bFrame = true;
		panel.addFrame();

		Bitmap print = new Bitmap(panel.getPanelImageForPrint(200, 150, true));
		Assert.Equal(new Size(200, 150), print.Size);
		Assert.True(print.GetPixel(0, 75).GetBrightness() < 0.2);	// frame's dark outer edge
		Assert.Equal(Color.Blue.ToArgb(), print.GetPixel(100, 75).ToArgb());	// picture inside
	}

	[Fact]
	public void ShapeChosenForPanelCutsItsPrintImage()
	{
		poprtpnl.poprtpnl panel = BluePanel();
		// What addPanelEffectFromTemplate stores after OK on the Oval shape.
		panel.m_PanelEffect.m_strPanelEffectStyle = "Oval";
		panel.m_PanelEffect.m_bPanelEffect = true;
		panel.addPanelEffect();

		Bitmap print = new Bitmap(panel.getPanelImageForPrint(200, 150, true));
		Assert.Equal(Color.FromArgb(254, 254, 254).ToArgb(), print.GetPixel(2, 2).ToArgb());	// corner cut away
		Assert.Equal(Color.Blue.ToArgb(), print.GetPixel(100, 75).ToArgb());
	}
}
