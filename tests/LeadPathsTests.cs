using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using Xunit;

public class LeadPathsTests
{
	// A 300x200 picture, red above and blue below, loaded into an image panel as the page does.
	static poprtpnl.poprtpnl RedOverBluePanel(string strName)
	{
		string strFile = Path.Combine(Path.GetTempPath(), strName + ".png");
		using (Bitmap bmp = new Bitmap(300, 200))
		{
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.Blue);
				g.FillRectangle(Brushes.Red, 0, 0, 300, 100);
			}
			bmp.Save(strFile, ImageFormat.Png);
		}
		poprtpnl.poprtpnl panel = new poprtpnl.poprtpnl();
		panel.m_Type = "Image";
		panel.loadImage(strFile);
		return panel;
	}

	[Fact]
	public void PrintedPanelPictureIsUprightWithOrWithoutShape()
	{
		poprtpnl.poprtpnl panel = RedOverBluePanel("leadupright");
		Bitmap plain = new Bitmap(panel.getPanelImageForPrint(150, 100, true));
		panel.m_PanelEffect.m_strPanelEffectStyle = "Oval";
		panel.m_PanelEffect.m_bPanelEffect = true;
		Bitmap shaped = new Bitmap(panel.getPanelImageForPrint(150, 100, true));

		foreach (Bitmap print in new Bitmap[] { plain, shaped })
		{
			Assert.Equal(Color.Red.ToArgb(), print.GetPixel(75, 30).ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), print.GetPixel(75, 70).ToArgb());
		}
	}

	[Fact]
	public void SavedPanelImageIsAJpegOfThePicture()
	{
		poprtpnl.poprtpnl panel = RedOverBluePanel("leadsaved");
		string strFolder = Path.Combine(Path.GetTempPath(), "leadsaved");
		Directory.CreateDirectory(strFolder);
		panel.savePanelImage(strFolder + "\\album.xml", "P1");

		Assert.Equal("album_images\\P1.jpg", panel.m_ImageEdit.m_strImageFile);
		using (Bitmap saved = new Bitmap(Path.Combine(strFolder, "album_images/P1.jpg")))
		{
			Assert.Equal(ImageFormat.Jpeg.Guid, saved.RawFormat.Guid);
			Assert.Equal(new Size(300, 200), saved.Size);
			Assert.True(saved.GetPixel(150, 20).R > 240 && saved.GetPixel(150, 180).B > 240);
		}
	}

	[Fact]
	public void RotateDialogTurnsThePictureClockwiseOnOK()
	{
		poprtpnl.poprtpnl panel = RedOverBluePanel("leadrotate");
		poprtpnl.ImageEditDialogRotate dlg = new poprtpnl.ImageEditDialogRotate();
		dlg.imgOriginal = panel.leadimageCurrent;
		dlg.Show();
		// The 90 degree button with "Resize Canvas to Fit" ticked, then OK.
		dlg.m_bRotateResize = true;
		typeof(poprtpnl.ImageEditDialogRotate).GetMethod("rdoAngle90_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { null, null });
		typeof(poprtpnl.ImageEditDialogRotate).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { null, null });

		Bitmap rotated = new Bitmap(dlg.imgOriginal.ToImage());
		dlg.Dispose();
		Assert.Equal(new Size(200, 300), rotated.Size);
		Assert.Equal(Color.Red.ToArgb(), rotated.GetPixel(180, 150).ToArgb());	// the top is now on the right
		Assert.Equal(Color.Blue.ToArgb(), rotated.GetPixel(20, 150).ToArgb());
	}
}
