using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static TestKit;

public class FrameAndShapeTests
{
	// The print image of a panel whose 300x200 picture is red in its top left quarter and blue elsewhere:
	// with neither frame nor shape, in the frame chosen for it, or cut by the shape chosen for it; also after a
	// file that is no picture was loaded over it.
	[Theory]
	[InlineData("Neither")]
	[InlineData("Unreadable")]
	[InlineData("Frame")]
	[InlineData("Shape")]
	public void PanelPrintImageShowsThePictureUprightInItsFrameOrShape(string strAround)
	{
		poprtpnl.poprtpnl panel = ImagePanel(Color.Red, Color.Blue);
		if (strAround == "Unreadable")
		{
			string strBroken = Path.Combine(Folder(), "broken.jpg");
			File.WriteAllText(strBroken, "no picture");
			panel.loadImage(strBroken);
		}
		if (strAround == "Frame")
		{
			// What addFrameFromTemplate stores after OK on a black frame 10 pixels wide.
			panel.m_Frame.m_strFrameColor = "-16777216";
			panel.m_Frame.m_strFrameHighlightColor = "-2302756";
			panel.m_Frame.m_strFrameStyle = "InnerBevel";
			panel.m_Frame.m_intFrameWidth = 10;
			panel.m_Frame.m_bFrame = true;
			panel.addFrame();
		}
		if (strAround == "Shape")
		{
			// What addPanelEffectFromTemplate stores after OK on the Oval shape.
			panel.m_PanelEffect.m_strPanelEffectStyle = "Oval";
			panel.m_PanelEffect.m_bPanelEffect = true;
			panel.addPanelEffect();
		}

		Bitmap print = new Bitmap(panel.getPanelImageForPrint(150, 100, true));
		Assert.Equal(new Size(150, 100), print.Size);
		if (strAround == "Frame")
			Assert.True(print.GetPixel(0, 50).GetBrightness() < 0.2);	// frame's dark outer edge
		if (strAround == "Shape")
			Assert.Equal(Color.FromArgb(254, 254, 254).ToArgb(), print.GetPixel(2, 2).ToArgb());	// corner cut away
		// The red quarter is still at the top left, inside the frame or shape.
		Assert.Equal(Color.Red.ToArgb(), print.GetPixel(40, 25).ToArgb());
		Assert.Equal(Color.Blue.ToArgb(), print.GetPixel(110, 25).ToArgb());
		Assert.Equal(Color.Blue.ToArgb(), print.GetPixel(40, 75).ToArgb());
	}

	// A frame with a main colour and no highlight colour, and a shape too small to be drawn.
	[Fact]
	public void FrameWithoutHighlightColourGetsAnImageAndAShapeThatCannotBeDrawnNone()
	{
		poFrames.Frame frame = new poFrames.Frame();
		frame.m_strFrameColor = "-16777216";
		frame.m_strFrameStyle = "InnerBevel";
		frame.m_intWidth = frame.m_intHeight = 100;
		frame.m_intFrameWidth = 10;
		frame.loadFrameImage(false);
		Assert.True(frame.m_bitmap.GetPixel(0, 50).GetBrightness() < 0.2);

		poPanelEffects.PanelEffect shape = new poPanelEffects.PanelEffect();
		shape.m_strPanelEffectStyle = "Oval";
		shape.loadPanelEffectImage();
		Assert.Null(shape.m_bitmap);
	}

	// The shapes list read from a copy of the shipped file, which is then free to be written again.
	[Fact]
	public void ShapesListLeavesItsFileFree()
	{
		string strFile = Path.Combine(Folder(), "paneleffects.xml");
		File.Copy(Path.Combine(Application.StartupPath, "paneleffects.xml"), strFile);
		poPanelEffects.PanelEffectCollection shapes = new poPanelEffects.PanelEffectCollection();
		shapes.loadPanelEffectTemplateFromXMLFile(strFile);
		Assert.Equal(7, shapes.Count);
		File.WriteAllText(strFile, "");
	}
}
