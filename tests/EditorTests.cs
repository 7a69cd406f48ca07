using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using static TestKit;

public class EditorTests
{
	// Shows the dialog on the panel's picture, lets set change its controls, then presses OK.
	static Bitmap AfterOK(Form dlg, poprtpnl.poprtpnl panel, Action<Form> set)
	{
		dlg.GetType().GetField("imgOriginal").SetValue(dlg, panel.leadimageCurrent);
		dlg.Show();
		set(dlg);
		Click(dlg, "btnOK");
		dlg.Dispose();
		return new Bitmap(panel.leadimageCurrent.ToImage());
	}

	[Fact]
	public void PanelTakesTheEditorsPictureAfterCropUndoAndFlip()
	{
		// In the editor: crop the top half, Undo, select the bottom half for a crop but mirror
		// the picture in the Flip dialog (its left-to-right button) instead, OK.
		poprtpnl.poprtpnl panel = ImagePanel(Color.Red, Color.Blue);
		Size cropped = Size.Empty;
		double dShapeAfterUndo = 0;
		WithDialog(delegate(poprtpnl.poeditor f) {
			Control pic = Find(f, "picMain");
			Click(f, "btnCrop");
			Drag(pic, 1, 1, pic.Width - 1, pic.Height / 2 - 3);
			Click(f, "btnCropImage");
			cropped = new Size(f.m_CurrentImage.Width, f.m_CurrentImage.Height);
			Click(f, "btnUndo");
			dShapeAfterUndo = (double)pic.Width / pic.Height;
			Click(f, "btnCrop");
			Drag(pic, 1, pic.Height / 2 + 3, pic.Width - 1, pic.Height - 1);
			WithDialog(delegate(poprtpnl.ImageEditDialogFlip flip) { Click(flip, "btnReverse"); Click(flip, "btnOK"); }, delegate { Click(f, "btnFlip"); });
			Click(f, "btnOK");
		}, delegate { panel.editImageText(); });

		Assert.True(cropped.Width > 290 && cropped.Height > 90 && cropped.Height < 100, cropped.ToString());
		Assert.InRange(dShapeAfterUndo, 1.45, 1.55);	// the whole undone picture is shown
		Bitmap result = new Bitmap(panel.leadimageCurrent.ToImage());
		Assert.Equal(new Size(300, 200), result.Size);
		Assert.Equal(Color.Red.ToArgb(), result.GetPixel(280, 20).ToArgb());
		Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(20, 20).ToArgb());
		Bitmap shown = new Bitmap(((LEAD.Windows.Forms.PictureBox)Find(panel, "pbxMain")).LEADImage.ToImage());
		Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(shown.Width - 5, 5).ToArgb());
	}

	[Fact]
	public void CropSelectionShowsTheRotatedPictureInGrayAlsoAfterCropAndUndo()
	{
		// In the editor: Rotate 90 degrees with "Resize Canvas to Fit", OK; Crop, select the bottom half;
		// crop it, Undo, select the bottom half again (Crop is still on).
		poprtpnl.poprtpnl panel = ImagePanel(Color.Red, Color.Blue);
		Bitmap shown = null, shownAfterUndo = null;
		WithDialog(delegate(poprtpnl.poeditor f) {
			Control pic = Find(f, "picMain");
			WithDialog(delegate(poprtpnl.ImageEditDialogRotate dlg) {
				((CheckBox)Find(dlg, "chkRotateResize")).Checked = true;
				Click(dlg, "rdoAngle90");
				Click(dlg, "btnOK");
			}, delegate { Click(f, "btnRotate"); });
			Click(f, "btnCrop");
			Drag(pic, 1, pic.Height / 2 + 3, pic.Width - 1, pic.Height - 1);
			shown = new Bitmap(((LEAD.Windows.Forms.PictureBox)pic).LEADImage.ToImage());
			Click(f, "btnCropImage");
			Click(f, "btnUndo");
			Drag(pic, 1, pic.Height / 2 + 3, pic.Width - 1, pic.Height - 1);
			shownAfterUndo = new Bitmap(((LEAD.Windows.Forms.PictureBox)pic).LEADImage.ToImage());
			Click(f, "btnCancel");
		}, delegate { panel.editImageText(); });

		foreach (Bitmap b in new Bitmap[] { shown, shownAfterUndo })
		{
			Assert.Equal(new Size(200, 300), b.Size);
			Color redGray = b.GetPixel(180, 20), blueGray = b.GetPixel(20, 20);	// red is now at the top right
			Assert.True(redGray.R == redGray.G && redGray.G == redGray.B && redGray.R > blueGray.R, redGray + " " + blueGray);
			Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(20, 280).ToArgb());	// the selection keeps its colour
		}
	}

	[Fact]
	public void SecondRedEyeFixChangesOnlyItsOwnSelection()
	{
		// In the editor on an all red picture: Red Eye, select round the top left corner, fix; the top right, fix.
		poprtpnl.poprtpnl panel = ImagePanel(Color.Red, Color.Red);
		Bitmap fixedTwice = null;
		WithDialog(delegate(poprtpnl.poeditor f) {
			Control pic = Find(f, "picMain");
			Click(f, "btnRedEye");
			Drag(pic, 1, 1, pic.Width / 5, pic.Height / 5);
			Click(f, "btnFixRedEye");
			Drag(pic, pic.Width * 4 / 5, 1, pic.Width - 1, pic.Height / 5);
			Click(f, "btnFixRedEye");
			fixedTwice = new Bitmap(f.m_CurrentImage.ToImage());
			Click(f, "btnCancel");
		}, delegate { panel.editImageText(); });

		Assert.Equal(Color.Black.ToArgb(), fixedTwice.GetPixel(30, 20).ToArgb());
		Assert.Equal(Color.Black.ToArgb(), fixedTwice.GetPixel(270, 20).ToArgb());
		Assert.Equal(Color.Red.ToArgb(), fixedTwice.GetPixel(150, 150).ToArgb());
	}

	// Its left-to-right button is pressed in the editor test above.
	[Fact]
	public void FlipDialogTurnsThePictureUpsideDownOnOK()
	{
		Bitmap b = AfterOK(new poprtpnl.ImageEditDialogFlip(), ImagePanel(Color.Red, Color.Blue), dlg => Click(dlg, "btnFlip"));
		Assert.Equal(Color.Red.ToArgb(), b.GetPixel(20, 180).ToArgb());	// the red quarter goes to the bottom left
		Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(20, 20).ToArgb());
	}

	[Fact]
	public void RotateDialogTurnsThePictureClockwiseOnOK()
	{
		// The 90 degree button with "Resize Canvas to Fit" ticked, then OK.
		Bitmap rotated = AfterOK(new poprtpnl.ImageEditDialogRotate(), ImagePanel(Color.Red, Color.Blue), dlg => {
			((CheckBox)Find(dlg, "chkRotateResize")).Checked = true;
			Click(dlg, "rdoAngle90");
		});
		Assert.Equal(new Size(200, 300), rotated.Size);
		Assert.Equal(Color.Red.ToArgb(), rotated.GetPixel(180, 20).ToArgb());	// the top left is now the top right
		Assert.Equal(Color.Blue.ToArgb(), rotated.GetPixel(20, 150).ToArgb());
		Assert.Equal(Color.Blue.ToArgb(), rotated.GetPixel(180, 280).ToArgb());
	}

	[Fact]
	public void ColourAndExposureDialogsChangeThePictureAsTheirSlidersSay()
	{
		Color gray = Color.FromArgb(100, 100, 100);
		Bitmap redder = AfterOK(new poprtpnl.ImageEditDialogColor(), ImagePanel(gray, gray), dlg => ((TrackBar)Find(dlg, "tbrRed")).Value = 100);
		Color c = redder.GetPixel(150, 100);
		Assert.True(c.R > c.G + 20 && c.R > c.B + 20, c.ToString());

		Bitmap brighter = AfterOK(new poprtpnl.ImageEditDialogExposure(), ImagePanel(gray, gray), dlg => ((TrackBar)Find(dlg, "tbrBrightness")).Value = 50);
		Assert.Equal(Color.FromArgb(150, 150, 150).ToArgb(), brighter.GetPixel(150, 100).ToArgb());
	}

	[Fact]
	public void EffectDialogAppliesTheChosenEffectOnOK()
	{
		Bitmap sepia = AfterOK(new poprtpnl.ImageEditDialogEffect(), ImagePanel(Color.Red, Color.Blue), dlg => ((ComboBox)Find(dlg, "cboEffectType")).SelectedItem = "Sepia");
		foreach (Point p in new Point[] { new Point(20, 20), new Point(280, 180) })
		{
			Color c = sepia.GetPixel(p.X, p.Y);
			Assert.True(c.R > c.G && c.G > c.B, c.ToString());
		}
		Bitmap embossed = AfterOK(new poprtpnl.ImageEditDialogEffect(), ImagePanel(Color.Red, Color.Blue), dlg => {
			((ComboBox)Find(dlg, "cboEffectType")).SelectedItem = "Emboss";
			((TrackBar)Find(dlg, "tbrChange")).Value = 500;
		});
		Color edge = embossed.GetPixel(150, 50), flat = embossed.GetPixel(20, 20);
		Assert.True(edge.R == edge.G && edge.G == edge.B && flat.R == flat.B && edge.R != flat.R, edge + " " + flat);
	}

	[Fact]
	public void EffectDialogPreviewShowsTheEffectJustChosen()
	{
		// Posterize, the first effect, keeps the slider at its 2 levels, which turn this gray black.
		Color gray = Color.FromArgb(100, 100, 100);
		poprtpnl.ImageEditDialogEffect dlg = new poprtpnl.ImageEditDialogEffect();
		dlg.imgOriginal = ImagePanel(gray, gray).leadimageCurrent;
		dlg.Show();
		((ComboBox)Find(dlg, "cboEffectType")).SelectedItem = "Posterize";
		Color c = new Bitmap(dlg.imgAfter.ToImage()).GetPixel(50, 50);
		dlg.Dispose();
		Assert.Equal(Color.Black.ToArgb(), c.ToArgb());
	}
}
