using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Dialogs are answered by looking through Application.OpenForms, which all test classes share: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the test classes do alike: make pictures and folders, find and press controls, answer dialogs.
static class TestKit
{
	public static string Folder()
	{
		string strFolder = Path.Combine(Path.GetTempPath(), "drtest" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(strFolder);
		return strFolder;
	}

	// A 300x200 PNG picture in a new folder, its top left quarter in one colour and the rest in another.
	public static string Picture(Color topLeft, Color rest)
	{
		string strFile = Path.Combine(Folder(), "picture.png");
		using (Bitmap bmp = new Bitmap(300, 200))
		{
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(rest);
				using (Brush b = new SolidBrush(topLeft)) g.FillRectangle(b, 0, 0, 150, 100);
			}
			bmp.Save(strFile, ImageFormat.Png);
		}
		return strFile;
	}

	// That picture in an image panel, loaded the way the page loads one.
	public static poprtpnl.poprtpnl ImagePanel(Color topLeft, Color rest)
	{
		poprtpnl.poprtpnl panel = new poprtpnl.poprtpnl();
		panel.m_Type = "Image";
		panel.loadImage(Picture(topLeft, rest));
		return panel;
	}

	public static int PanelIndex(poprtpage.poprtpage page, string strType)
	{
		for (int i = 0; ; i++)
			if (((poprtpnl.poprtpnl)page.pnlMain.Controls[i]).m_Type == strType)
				return i;
	}

	// Letter paper (hundredths of an inch) with the page printed on it.
	public static Bitmap PrintedPaper(poprtpage.poprtpage page)
	{
		Bitmap paper = new Bitmap(850, 1100);
		using (Graphics g = Graphics.FromImage(paper)) page.DrawPrintPage(g, 1, 1, false);
		return paper;
	}

	public static Control Find(Control form, string strName)
	{
		return form.Controls.Find(strName, true)[0];
	}

	// What a mouse or key does to a control, raised through the control's own On... methods.
	public static void Raise(Control c, string strEvent, EventArgs e)
	{
		typeof(Control).GetMethod("On" + strEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
	}

	// A left-button press at (x1, y1), one move to (x2, y2) and the release there.
	public static void Drag(Control c, int x1, int y1, int x2, int y2)
	{
		Raise(c, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, x1, y1, 0));
		Raise(c, "MouseMove", new MouseEventArgs(MouseButtons.Left, 0, x2, y2, 0));
		Raise(c, "MouseUp", new MouseEventArgs(MouseButtons.Left, 1, x2, y2, 0));
	}

	public static void Click(Control form, string strButton)
	{
		Raise(Find(form, strButton), "Click", EventArgs.Empty);
	}

	// Runs act while a timer hands the first modal dialog of type T that opens to answer, once. (Mono runs
	// no timer's Tick again while it is in progress, so a dialog opened by an answer needs a WithDialog of its own.)
	public static void WithDialog<T>(Action<T> answer, Action act) where T : Form
	{
		Timer timer = new Timer();
		timer.Interval = 200;
		timer.Tick += delegate {
			foreach (Form f in Application.OpenForms)
				if (f is T && f.Modal) { timer.Stop(); answer((T)f); return; }
		};
		timer.Start();
		act();
		timer.Stop();
	}
}
