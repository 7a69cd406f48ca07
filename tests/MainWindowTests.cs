/*
 * Drives the main window end to end: pages made from gallery templates, panel commands, the
 * picture explorer, printing, export, project save and open, and closing with unsaved changes.
 * Window creates and shows a MainForm, records it in m_windows and double-clicks named template
 * tiles to add pages, each new page becoming the one shown. FillPanels then puts a picture and a
 * caption into a page. Dialogs are answered through WithDialog, which takes the answering delegate
 * first and the action that opens the dialog second.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static TestKit;

public class MainWindowTests : IDisposable
{
	// Shown windows left to the finalizer crash Mono's X11 driver at exit.
	System.Collections.Generic.List<Form> m_windows = new System.Collections.Generic.List<Form>();

	/// <summary>
	/// xUnit makes a new instance of this class for each test and calls Dispose after it, so only
	/// that test's windows are here. The explorer a window keeps is disposed explicitly before the
	/// window itself; the foreach cast holds because Window adds only MainForm instances.
	/// </summary>
	public void Dispose()
	{
		foreach (DranoRenPrint.MainForm f in m_windows)
		{
			if (f.m_poExplorer != null)
				f.m_poExplorer.Dispose();
			f.Dispose();
		}
	}

	// The window as it starts, with a page added by double-clicking each named template's tile.
	DranoRenPrint.MainForm Window(params string[] templates)
	{
		DranoRenPrint.MainForm f = new DranoRenPrint.MainForm();
		m_windows.Add(f);
		f.Show();
		// Tiles are matched by the end of their text, the template name plus .xml, and each match
		// is double-clicked in the order of the arguments; with no names the window gets no added
		// pages.
		foreach (string strName in templates)
			foreach (Control tile in f.tplList.Controls[0].Controls)
				if (tile.Text.EndsWith(strName + ".xml"))
					f.tplList.DoubleClickTemplate(tile, EventArgs.Empty);
		return f;
	}

	/// <summary>
	/// The image goes in through the page's selection, so iSelectedPanel must name the image panel
	/// before addImageToSelectedPanel; the caption is written straight into the text panel's field.
	/// </summary>
	static void FillPanels(poprtpage.poprtpage page, string strPicture, string strText)
	{
		page.iSelectedPanel = PanelIndex(page, "Image");
		page.addImageToSelectedPanel(strPicture);
		((poprtpnl.poprtpnl)page.pnlMain.Controls[PanelIndex(page, "Text")]).m_popText.m_strText = strText;
	}

	[Fact]
	public void TemplatesInTheGalleryBecomePagesThatCanEachBeShownAgain()
	{
		DranoRenPrint.MainForm f = Window("letter-portrait-photo-caption", "letter-landscape-title-two-photos");
		// The gallery shows one tile per file in the templates folder beside the program.
		Assert.Equal(Directory.GetFiles(Path.Combine(Application.StartupPath, "templates")).Length, f.tplList.Controls[0].Controls.Count);
		poprtpage.poprtpage first = (poprtpage.poprtpage)f.m_alPages[0], second = (poprtpage.poprtpage)f.m_alPages[1];
		Assert.Equal(2, first.pnlMain.Controls.Count);
		Assert.Equal(3, second.pnlMain.Controls.Count);
		// The page added last is the one shown; choosing index 0 in cboPages shows the first page
		// and hides the second.
		Assert.True(second.Width > second.Height && second.Visible && !first.Visible);
		f.cboPages.SelectedIndex = 0;
		Assert.True(first.Visible && !second.Visible);
		Assert.True(first.Height > first.Width && first.Parent is Panel);
	}

	[Fact]
	public void TemplateListNotYetSizedGetsItsTilesAndAFrameEntryReportsItsImage()
	{
		// The list is made without being shown or laid out, so its tiles must be placed even
		// before it is sized; the second tile is expected at (2, 184), under the first.
		poPrintUtils.poprttpllst list = new poPrintUtils.poprttpllst();
		list.loadTemplateInFolder(Application.StartupPath + "\\templates");
		Control.ControlCollection tiles = list.Controls[0].Controls;
		Assert.Equal(3, tiles.Count);
		Assert.Equal(new Point(2, 184), tiles[1].Location);

		string strFrames = Path.Combine(Folder(), "frames.xml"), strImage = "backgrounds\\Letter\\Portrait\\1_Cream.jpg";
		File.WriteAllText(strFrames, "<Frames><Frame Name=\"Cream\" ImageFile=\"" + strImage + "\"/></Frames>");
		// tiles is the list's live collection, so after clearControl and loading the frames file,
		// tiles[0] is the frame entry's tile. Its relative ImageFile is reported joined to the
		// startup path with a backslash.
		list.clearControl();
		list.loadTemplateFromXMLFile(strFrames);
		list.OnSelectTemplate(tiles[0], EventArgs.Empty);
		Assert.Equal(Application.StartupPath + "\\" + strImage, list.m_strTemplateFileSelected);
		list.Dispose();
	}

	[Fact]
	public void UnderACommaCultureTemplatesAndProjectsKeepTheirPointDecimals()
	{
		string strTemplate = Path.Combine(Application.StartupPath, "templates", "letter-portrait-photo-caption.xml");
		// The expected bounds are read under the test's own culture before switching to one whose
		// decimal separator is a comma, which would misread stored decimal values parsed with the
		// current culture.
		Rectangle expected = Window("letter-portrait-photo-caption").CurrentPage.pnlMain.Controls[0].Bounds;
		System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
		System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			// The page made from the gallery's tile, the same template opened as a project, and that saved and opened again.
			DranoRenPrint.MainForm f = Window("letter-portrait-photo-caption");
			f.openProjectFile(strTemplate);
			string strProject = Path.Combine(Folder(), "album.xml");
			f.saveProjectFile(strProject);
			f.openProjectFile(strProject);
			foreach (poprtpage.poprtpage page in f.m_alPages)
				Assert.Equal(expected, page.pnlMain.Controls[0].Bounds);
			Control tile = f.tplList.Controls[0].Controls.Cast<Control>().First(t => t.Text.EndsWith("letter-portrait-photo-caption.xml"));
			// Painting the tile under the comma culture must still size it from the template's
			// page, taller than wide for this portrait layout.
			using (Bitmap bmp = new Bitmap(200, 200))
			using (Graphics g = Graphics.FromImage(bmp))
				Raise(tile, "Paint", new PaintEventArgs(g, new Rectangle(0, 0, 200, 200)));
			Assert.True(tile.Height > tile.Width, tile.Size.ToString());
		}
		finally
		{
			// Restored in finally so that a failing assertion does not leave later tests on this
			// thread under the comma culture.
			System.Threading.Thread.CurrentThread.CurrentCulture = culture;
		}
	}

	[Fact]
	public void AddImageLinkShowsTheKeptExplorerAndPutsThePickedPictureInThePanel()
	{
		DranoRenPrint.MainForm f = Window("letter-portrait-photo-caption");
		poprtpage.poprtpage page = f.CurrentPage;
		page.iSelectedPanel = PanelIndex(page, "Image");
		// The first pick is cancelled, leaving the image panel empty. The second goes through the
		// same explorer object the window kept, adds a picture file to its list and marks its only
		// thumbnail selected before answering OK.
		WithDialog(delegate(Form dlg) { dlg.DialogResult = DialogResult.Cancel; }, delegate { f.page_OnclickAddImage(page); });
		Assert.False(page.ExistingSelectedPanelImage());
		DranoRenPrint.poExplorer explorer = f.m_poExplorer;
		string strPicture = Picture(Color.Red, Color.Red);
		WithDialog(delegate(Form dlg) {
			poImageUtils.polstvw list = (poImageUtils.polstvw)Find(dlg, "polstvw1");
			list.addImage("picture.png", strPicture);
			((poImageUtils.potnvw)list.Controls[0].Controls[0]).m_bSelected = true;
			dlg.DialogResult = DialogResult.OK;
		}, delegate { f.page_OnclickAddImage(page); });
		Assert.Same(explorer, f.m_poExplorer);
		Assert.True(page.ExistingSelectedPanelImage());
		// With a picture in the selected panel, the Edit button is enabled.
		Assert.False(f.btnEdit.Disabled);
	}

	[Fact]
	public void ExplorerTreeLeadsFromTheDriveDownToAPictureFolder()
	{
		string strFolder = Path.GetDirectoryName(Picture(Color.Red, Color.Red));
		DranoRenPrint.poExplorer explorer = new DranoRenPrint.poExplorer();
		// The tree is walked from a root node whose Tag is "/", filling each level's folders and
		// stepping into the child named by the next part of the path, so the last node's Tag must
		// equal the whole folder path.
		TreeNode drive = new TreeNode("/"), node = drive;
		drive.Tag = "/";
		foreach (string strPart in strFolder.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
		{
			explorer.FillFoldersInTree(node);
			node = node.Nodes.Cast<TreeNode>().First(n => n.Text == strPart);
		}
		Assert.Equal(strFolder, node.Tag);

		// The folder, opened before any click, keeps its empty placeholder child. After a click that child, then
		// the folder and at once Local Computer are selected: the folder's picture fills the list, with controls
		// touched on their own thread only.
		explorer.Show();
		TreeView tvw = (TreeView)Find(explorer, "tvw");
		tvw.Nodes.Add(drive);
		node.Nodes[0].EnsureVisible();
		Raise(tvw, "Click", EventArgs.Empty);
		// With this set, Windows Forms throws when a control is touched from a thread other than
		// its own, so any background filling of the list must go through the UI thread.
		Control.CheckForIllegalCrossThreadCalls = true;
		foreach (TreeNode selected in new TreeNode[] { node.Nodes[0], node, tvw.Nodes[0].Nodes.Cast<TreeNode>().Last() })
			tvw.SelectedNode = selected;
		Control list = Find(explorer, "polstvw1").Controls[0];
		// Waits up to 40 × 50 ms, two seconds, for the list to fill, pumping messages so that work
		// posted to the UI thread can run.
		for (int i = 0; i < 40 && list.Controls.Count == 0; i++)
		{
			System.Threading.Thread.Sleep(50);
			Application.DoEvents();
		}
		// Turned off again before the assert so that the setting does not carry over to other
		// tests.
		Control.CheckForIllegalCrossThreadCalls = false;
		Assert.Equal(1, list.Controls.Count);
		explorer.Dispose();
	}

	[Fact]
	public void ExplorersImageListAtItsFirstSizeShowsAPictureByItsFileNameAndFreesWhatItDrops()
	{
		string strPicture = Picture(Color.Red, Color.Red);
		poImageUtils.polstvw list = new poImageUtils.polstvw();
		// The name label shows only the last part of the backslashed path.
		list.addImage(@"pictures\picture.png", strPicture);
		poImageUtils.potnvw thumb = (poImageUtils.potnvw)list.Controls[0].Controls[0];
		Assert.Equal("picture.png", Find(thumb, "lblImageName").Text);

		// Loading the picture again drops the thumbnail shown before; emptying the list drops the thumb.
		Image shown = ((PictureBox)Find(thumb, "pbxThumbnail")).Image;
		thumb.loadImage(strPicture);
		// A disposed System.Drawing image throws ArgumentException from Width, so this shows the
		// first thumbnail was freed.
		Assert.Throws<ArgumentException>(() => shown.Width);
		list.removeAllImages();
		Assert.True(thumb.IsDisposed);
		list.Dispose();
	}

	[Fact]
	public void PanelCommandsAddPanelsAndDeleteKeyRemovesTheSelectedOne()
	{
		DranoRenPrint.MainForm f = Window("letter-portrait-two-photos");
		poprtpage.poprtpage page = f.CurrentPage;
		// Adding a text panel and an image panel to the two-photo template's page brings it to
		// four panels.
		f.btnCommand_Click(f.btnAddTextPanel, EventArgs.Empty);
		f.btnCommand_Click(f.btnAddImagePanel, EventArgs.Empty);
		Assert.Equal(4, page.pnlMain.Controls.Count);
		page.iSelectedPanel = PanelIndex(page, "Text");
		// Delete pressed on the selected text panel removes it, and Edit is disabled afterwards.
		Raise(page.pnlMain.Controls[page.iSelectedPanel], "KeyDown", new KeyEventArgs(Keys.Delete));
		Assert.Equal(3, page.pnlMain.Controls.Count);
		Assert.True(f.btnEdit.Disabled);
	}

	[Fact]
	public void DraggingASelectedPanelMovesItAndDraggingItsFramesHandleResizesIt()
	{
		DranoRenPrint.MainForm f = Window("letter-portrait-photo-caption");
		poprtpage.poprtpage page = f.CurrentPage;
		Control panel = page.pnlMain.Controls[PanelIndex(page, "Image")], picture = Find(panel, "pbxMain");
		// The click selects the panel; a drag of (20, 30) inside its picture must move the panel
		// by the same amount.
		Raise(picture, "Click", EventArgs.Empty);
		Point start = panel.Location;
		Drag(picture, 50, 50, 70, 80);
		Assert.Equal(new Point(start.X + 20, start.Y + 30), panel.Location);

		// The lower handle of the frame's right piece, pressed (a real press captures the mouse) and dragged in two steps;
		// the mouse stays captured, so the drag goes on.
		poPrintUtils.poselfra right = page.Controls.OfType<poPrintUtils.poselfra>().First(s => s.FrameType == "Right");
		Size size = panel.Size;
		// The press is 2 pixels in from the right piece's left edge and 6 up from its bottom; the
		// event coordinates are made relative to the piece.
		Point press = new Point(right.Left + 2, right.Bottom - 6);
		Raise(right, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, press.X - right.Left, press.Y - right.Top, 0));
		right.Capture = true;
		// Each step is measured from the press, not from the last move, so after steps of 3 and 13
		// the panel must have grown by 13 in each direction, not 16.
		foreach (int iStep in new int[] { 3, 13 })
		{
			Raise(right, "MouseMove", new MouseEventArgs(MouseButtons.Left, 0, press.X + iStep - right.Left, press.Y + iStep - right.Top, 0));
			Application.DoEvents();
		}
		Assert.Equal(new Size(size.Width + 13, size.Height + 13), panel.Size);
		Assert.True(right.Capture && right.Visible);
	}

	[Fact]
	public void BuyNowHandsThePurchaseAddressToTheDesktopsOpener()
	{
		DranoRenPrint.MainForm f = Window();
		string strFolder = Folder(), strHandedOn = Path.Combine(strFolder, "address"), strPath = Environment.GetEnvironmentVariable("PATH");
		// A small xdg-open script placed first on PATH records its first argument in a file,
		// followed by the newline echo adds.
		File.WriteAllText(Path.Combine(strFolder, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + strHandedOn + "\n");
		System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(strFolder, "xdg-open")).WaitForExit();
		Environment.SetEnvironmentVariable("PATH", strFolder + ":" + strPath);
		// PATH is restored in finally. The opener runs as its own process, so the file is polled
		// for up to 100 × 100 ms.
		try { f.btnCommand_Click(f.btnBuyNow, EventArgs.Empty); }
		finally { Environment.SetEnvironmentVariable("PATH", strPath); }
		for (int i = 0; i < 100 && !File.Exists(strHandedOn); i++)
			System.Threading.Thread.Sleep(100);
		Assert.Equal("http://www.shop.example/purchase.asp\n", File.ReadAllText(strHandedOn));
	}

	[Fact]
	public void PrintDrawsTheCurrentPageOnItsPaperWithTheEvaluationNotice()
	{
		DranoRenPrint.MainForm f = Window("letter-landscape-title-two-photos");
		FillPanels(f.CurrentPage, Picture(Color.Red, Color.Red), "Title");
		PrintDocument pd = f.getPrintDocument();
		Assert.True(pd.DefaultPageSettings.Landscape);
		// PaperSize is in hundredths of an inch, so 850 is the 8.5 inch width of Letter paper,
		// even though the page is landscape.
		Assert.Equal(850, pd.DefaultPageSettings.PaperSize.Width);
		PreviewPrintController preview = new PreviewPrintController();
		pd.PrintController = preview;
		pd.Print();
		// Mono's preview keeps the paper upright, so the landscape page's left part is on it.
		Bitmap paper = (Bitmap)preview.GetPreviewPageInfo()[0].Image;
		// The image panel holds an all-red picture, so a point inside it must be strongly red.
		Color inPanel = paper.GetPixel(700, 450);
		Assert.True(inPanel.R > 200 && inPanel.G < 80, inPanel.ToString());
		// The evaluation notice in the band at the foot of the page.
		Assert.True(Enumerable.Range(745, 45).Any(y => Enumerable.Range(300, 500).Any(x => paper.GetPixel(x, y).GetBrightness() < 0.3)));
	}

	[Fact]
	public void ExportWritesJpegsWhosePixelSizesFollowTheQuality()
	{
		DranoRenPrint.MainForm f = Window("letter-portrait-photo-caption", "letter-landscape-title-two-photos");
		string strFolder = Folder();
		// With true only one file is written, from the page shown, the landscape second page: 3300
		// × 2550 is 11 × 8.5 inches at 300 pixels per inch. Good with false writes every page at
		// 100 pixels per inch, the second under a _2 suffix, so three files in all.
		f.exportPages(Path.Combine(strFolder, "best.jpg"), "Best", true);
		f.exportPages(Path.Combine(strFolder, "good.jpg"), "Good", false);
		Assert.Equal(new Size(3300, 2550), Image.FromFile(Path.Combine(strFolder, "best.jpg")).Size);
		Assert.Equal(new Size(850, 1100), Image.FromFile(Path.Combine(strFolder, "good.jpg")).Size);
		Assert.Equal(new Size(1100, 850), Image.FromFile(Path.Combine(strFolder, "good_2.jpg")).Size);
		Assert.Equal(3, Directory.GetFiles(strFolder).Length);
	}

	[Fact]
	public void SavedProjectOpensWithTheSamePagesPicturesAndText()
	{
		DranoRenPrint.MainForm f = Window("letter-portrait-photo-caption", "letter-landscape-title-two-photos");
		string strPicture = Picture(Color.Red, Color.Blue);
		FillPanels((poprtpage.poprtpage)f.m_alPages[0], strPicture, "First");
		FillPanels((poprtpage.poprtpage)f.m_alPages[1], strPicture, "Second");
		// Filling panels marks the project changed; a completed save clears it.
		Assert.True(f.isProjectChanged());
		string strProject = Path.Combine(Folder(), "album.xml");
		// A folder where the first page's picture would go, so that picture cannot be written and its name is not kept.
		poprtpage.poprtpage first = (poprtpage.poprtpage)f.m_alPages[0];
		int iFirstImage = PanelIndex(first, "Image");
		// The directory takes the name the save uses for the first page's image, p1_ plus the
		// panel's 1-based place.
		Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(strProject), "album_images", "p1_" + (iFirstImage + 1) + ".jpg"));
		f.saveProjectFile(strProject);
		Assert.False(f.isProjectChanged());
		// The save still completes, and the panel whose picture could not be written is left with
		// an empty file name.
		Assert.Equal("", ((poprtpnl.poprtpnl)first.pnlMain.Controls[iFirstImage]).m_ImageEdit.m_strImageFile);

		// Each panel's picture is kept upright as a JPEG beside the project, named for its page and place.
		poprtpage.poprtpage page = (poprtpage.poprtpage)f.m_alPages[1];
		int iImage = PanelIndex(page, "Image");
		string strSaved = ((poprtpnl.poprtpnl)page.pnlMain.Controls[iImage]).m_ImageEdit.m_strImageFile;
		Assert.EndsWith("album_images\\p2_" + (iImage + 1) + ".jpg", strSaved);
		// The stored path uses backslashes, so they are turned into slashes before the file is
		// opened here.
		using (Bitmap saved = new Bitmap(strSaved.Replace('\\', '/')))
		{
			Assert.Equal(ImageFormat.Jpeg.Guid, saved.RawFormat.Guid);
			Assert.Equal(new Size(300, 200), saved.Size);
			// Red at the top left and blue at the bottom right show that the picture was saved the
			// way it was made, not turned or mirrored.
			Assert.True(saved.GetPixel(20, 20).R > 240 && saved.GetPixel(280, 180).B > 240);
		}

		// A fresh window opening the project must give back both pages, the second with its three
		// panels, its caption and a picture in its image panel.
		DranoRenPrint.MainForm g = Window();
		g.openProjectFile(strProject);
		Assert.Equal(2, g.m_alPages.Count);
		page = (poprtpage.poprtpage)g.m_alPages[1];
		Assert.Equal(3, page.pnlMain.Controls.Count);
		Assert.Equal("Second", ((poprtpnl.poprtpnl)page.pnlMain.Controls[PanelIndex(page, "Text")]).m_popText.m_strText);
		page.iSelectedPanel = PanelIndex(page, "Image");
		Assert.True(page.ExistingSelectedPanelImage());
	}

	[Fact]
	public void ClosingWithAnUnsavedChangeAsksAndCancelKeepsTheWindow()
	{
		DranoRenPrint.MainForm f = Window("letter-portrait-two-photos");
		// Adding a panel leaves an unsaved change, so Close asks first; the question's title is
		// checked, and Cancel must keep the window open.
		f.btnCommand_Click(f.btnAddTextPanel, EventArgs.Empty);
		string strAsked = null;
		WithDialog(delegate(Form dlg) { strAsked = dlg.Text; dlg.DialogResult = DialogResult.Cancel; }, delegate { f.Close(); });
		Assert.Equal("DranoRen Print", strAsked);
		Assert.True(f.Visible);
	}
}
