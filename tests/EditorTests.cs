using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Tests that answer dialogs look through Application.OpenForms, which all test classes share: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EditorTests
{
	// A 300x200 picture in an image panel, its top left quarter in one colour and the rest in another.
	static poprtpnl.poprtpnl Panel(Color topLeft, Color rest)
	{
		string strFile = Path.Combine(Path.GetTempPath(), "editor" + Guid.NewGuid().ToString("N") + ".png");
		using (Bitmap bmp = new Bitmap(300, 200))
		{
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(rest);
				using (Brush b = new SolidBrush(topLeft)) g.FillRectangle(b, 0, 0, 150, 100);
			}
			bmp.Save(strFile, ImageFormat.Png);
		}
		poprtpnl.poprtpnl panel = new poprtpnl.poprtpnl();
		panel.m_Type = "Image";
		panel.loadImage(strFile);
		return panel;
	}

	static Control Find(Control form, string strName)
	{
		return form.Controls.Find(strName, true)[0];
	}

	// What a mouse does to a control, raised through the control's own On... methods.
	static void Raise(Control c, string strEvent, EventArgs e)
	{
		typeof(Control).GetMethod("On" + strEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
	}

	static void Click(Control form, string strButton)
	{
		Raise(Find(form, strButton), "Click", EventArgs.Empty);
	}

	static void Drag(Control c, int x1, int y1, int x2, int y2)
	{
		Raise(c, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, x1, y1, 0));
		Raise(c, "MouseMove", new MouseEventArgs(MouseButtons.Left, 0, x2, y2, 0));
		Raise(c, "MouseUp", new MouseEventArgs(MouseButtons.Left, 1, x2, y2, 0));
	}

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

	// A timer that hands the first dialog of type T to answer, once. (Mono runs no timer's Tick
	// again while it is in progress, so a dialog opened by an answer needs a timer of its own.)
	static Timer Answer<T>(Action<Form> answer)
	{
		Timer timer = new Timer();
		timer.Interval = 200;
		timer.Tick += delegate {
			foreach (Form f in Application.OpenForms)
				if (f is T) { timer.Stop(); answer(f); return; }
		};
		timer.Start();
		return timer;
	}

	[Fact]
	public void PanelTakesTheEditorsPictureAfterCropUndoAndFlip()
	{
		// In the editor: crop the top half, Undo, select the bottom half for a crop but mirror
		// the picture in the Flip dialog instead, OK.
		poprtpnl.poprtpnl panel = Panel(Color.Red, Color.Blue);
		Size cropped = Size.Empty;
		double dShapeAfterUndo = 0;
		Timer flip = Answer<poprtpnl.ImageEditDialogFlip>(dlg => { Click(dlg, "btnReverse"); Click(dlg, "btnOK"); });
		Timer edit = Answer<poprtpnl.poeditor>(f => {
			Control pic = Find(f, "picMain");
			Click(f, "btnCrop");
			Drag(pic, 1, 1, pic.Width - 1, pic.Height / 2 - 3);
			Click(f, "btnCropImage");
			cropped = new Size(((poprtpnl.poeditor)f).m_CurrentImage.Width, ((poprtpnl.poeditor)f).m_CurrentImage.Height);
			Click(f, "btnUndo");
			dShapeAfterUndo = (double)pic.Width / pic.Height;
			Click(f, "btnCrop");
			Drag(pic, 1, pic.Height / 2 + 3, pic.Width - 1, pic.Height - 1);
			Click(f, "btnFlip");
			Click(f, "btnOK");
		});
		panel.editImageText();
		flip.Stop();
		edit.Stop();

		Assert.True(cropped.Width > 290 && cropped.Height > 90 && cropped.Height < 100, cropped.ToString());
		Assert.InRange(dShapeAfterUndo, 1.45, 1.55);	// the whole undone picture is shown
		Bitmap result = new Bitmap(panel.leadimageCurrent.ToImage());
		Assert.Equal(new Size(300, 200), result.Size);
		Assert.Equal(Color.Red.ToArgb(), result.GetPixel(280, 20).ToArgb());
		Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(20, 20).ToArgb());
		Bitmap shown = new Bitmap(((LEAD.Windows.Forms.PictureBox)Find(panel, "pbxMain")).LEADImage.ToImage());
		Assert.Equal(Color.Red.ToArgb(), shown.GetPixel(shown.Width - 5, 5).ToArgb());
	}

	[Theory]
	[InlineData("btnFlip", 20, 180)]	// top to bottom: the red quarter goes to the bottom left
	[InlineData("btnReverse", 280, 20)]	// left to right: it goes to the top right
	public void FlipDialogTurnsThePictureOverOnOK(string strButton, int x, int y)
	{
		Bitmap b = AfterOK(new poprtpnl.ImageEditDialogFlip(), Panel(Color.Red, Color.Blue), dlg => Click(dlg, strButton));
		Assert.Equal(Color.Red.ToArgb(), b.GetPixel(x, y).ToArgb());
		Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(20, 20).ToArgb());
	}

	[Fact]
	public void ColourAndExposureDialogsChangeThePictureAsTheirSlidersSay()
	{
		Color gray = Color.FromArgb(100, 100, 100);
		Bitmap redder = AfterOK(new poprtpnl.ImageEditDialogColor(), Panel(gray, gray), dlg => ((TrackBar)Find(dlg, "tbrRed")).Value = 100);
		Color c = redder.GetPixel(150, 100);
		Assert.True(c.R > c.G + 20 && c.R > c.B + 20, c.ToString());

		Bitmap brighter = AfterOK(new poprtpnl.ImageEditDialogExposure(), Panel(gray, gray), dlg => ((TrackBar)Find(dlg, "tbrBrightness")).Value = 50);
		Assert.Equal(Color.FromArgb(150, 150, 150).ToArgb(), brighter.GetPixel(150, 100).ToArgb());
	}

	[Fact]
	public void EffectDialogAppliesTheChosenEffectOnOK()
	{
		Bitmap sepia = AfterOK(new poprtpnl.ImageEditDialogEffect(), Panel(Color.Red, Color.Blue), dlg => ((ComboBox)Find(dlg, "cboEffectType")).SelectedItem = "Sepia");
		foreach (Point p in new Point[] { new Point(20, 20), new Point(280, 180) })
		{
			Color c = sepia.GetPixel(p.X, p.Y);
			Assert.True(c.R > c.G && c.G > c.B, c.ToString());
		}
		Bitmap embossed = AfterOK(new poprtpnl.ImageEditDialogEffect(), Panel(Color.Red, Color.Blue), dlg => {
			((ComboBox)Find(dlg, "cboEffectType")).SelectedItem = "Emboss";
			((TrackBar)Find(dlg, "tbrChange")).Value = 500;
		});
		Color edge = embossed.GetPixel(150, 50), flat = embossed.GetPixel(20, 20);
		Assert.True(edge.R == edge.G && edge.G == edge.B && flat.R == flat.B && edge.R != flat.R, edge + " " + flat);
	}
}
