using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class MainWindowTests : IDisposable
{
	// Shown windows left to the finalizer crash Mono's X11 driver at exit.
	System.Collections.Generic.List<Form> m_windows = new System.Collections.Generic.List<Form>();

	public void Dispose()
	{
		foreach (DranoRenPrint.MainForm f in m_windows)
		{
			if (f.m_poExplorer != null)
				f.m_poExplorer.Dispose();
			f.Dispose();
		}
	}

	static string Folder()
	{
		string strFolder = Path.Combine(Path.GetTempPath(), "mainwindow" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(strFolder);
		return strFolder;
	}

	static string RedPicture()
	{
		string strFile = Path.Combine(Folder(), "red.jpg");
		using (Bitmap bmp = new Bitmap(400, 300))
		{
			using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
			bmp.Save(strFile, ImageFormat.Jpeg);
		}
		return strFile;
	}

	// The window as it starts, with a page added by double-clicking each named template's tile.
	DranoRenPrint.MainForm Window(params string[] templates)
	{
		DranoRenPrint.MainForm f = new DranoRenPrint.MainForm();
		m_windows.Add(f);
		f.Show();
		foreach (string strName in templates)
			foreach (Control tile in f.tplList.Controls[0].Controls)
				if (tile.Text.EndsWith(strName + ".xml"))
					f.tplList.DoubleClickTemplate(tile, EventArgs.Empty);
		return f;
	}

	static int PanelIndex(poprtpage.poprtpage page, string strType)
	{
		for (int i = 0; ; i++)
			if (((poprtpnl.poprtpnl)page.pnlMain.Controls[i]).m_Type == strType)
				return i;
	}

	static void FillPanels(poprtpage.poprtpage page, string strPicture, string strText)
	{
		page.iSelectedPanel = PanelIndex(page, "Image");
		page.addImageToSelectedPanel(strPicture);
		((poprtpnl.poprtpnl)page.pnlMain.Controls[PanelIndex(page, "Text")]).m_popText.m_strText = strText;
	}

	// Runs act while a timer hands each dialog that opens to answer, once.
	static void WithDialog(Action<Form> answer, Action act)
	{
		Timer timer = new Timer();
		timer.Interval = 300;
		timer.Tick += delegate {
			foreach (Form dlg in Application.OpenForms)
				if (dlg.Modal) { timer.Stop(); answer(dlg); return; }
		};
		timer.Start();
		act();
		timer.Stop();
	}

	[Fact]
	public void TemplatesInTheGalleryBecomePagesThatCanEachBeShownAgain()
	{
		DranoRenPrint.MainForm f = Window("letter-portrait-photo-caption", "letter-landscape-title-two-photos");
		Assert.Equal(Directory.GetFiles(Path.Combine(Application.StartupPath, "templates")).Length, f.tplList.Controls[0].Controls.Count);
		poprtpage.poprtpage first = (poprtpage.poprtpage)f.m_alPages[0], second = (poprtpage.poprtpage)f.m_alPages[1];
		Assert.Equal(2, first.pnlMain.Controls.Count);
		Assert.Equal(3, second.pnlMain.Controls.Count);
		Assert.True(second.Width > second.Height && second.Visible && !first.Visible);
		f.cboPages.SelectedIndex = 0;
		Assert.True(first.Visible && !second.Visible);
		Assert.True(first.Height > first.Width && first.Parent is Panel);
	}

	[Fact]
	public void AddImageLinkShowsTheKeptExplorerAndPutsThePickedPictureInThePanel()
	{
		DranoRenPrint.MainForm f = Window("letter-portrait-photo-caption");
		poprtpage.poprtpage page = f.CurrentPage;
		page.iSelectedPanel = PanelIndex(page, "Image");
		WithDialog(delegate(Form dlg) { dlg.DialogResult = DialogResult.Cancel; }, delegate { f.page_OnclickAddImage(page); });
		Assert.False(page.ExistingSelectedPanelImage());
		DranoRenPrint.poExplorer explorer = f.m_poExplorer;
		string strPicture = RedPicture();
		WithDialog(delegate(Form dlg) {
			poImageUtils.polstvw list = (poImageUtils.polstvw)dlg.Controls.Find("polstvw1", true)[0];
			list.addImage("red.jpg", strPicture);
			((poImageUtils.potnvw)list.Controls[0].Controls[0]).m_bSelected = true;
			dlg.DialogResult = DialogResult.OK;
		}, delegate { f.page_OnclickAddImage(page); });
		Assert.Same(explorer, f.m_poExplorer);
		Assert.True(page.ExistingSelectedPanelImage());
		Assert.False(f.btnEdit.Disabled);
	}

	[Fact]
	public void ExplorerTreeLeadsFromTheDriveDownToAPictureFolder()
	{
		string strFolder = Folder();
		DranoRenPrint.poExplorer explorer = new DranoRenPrint.poExplorer();
		TreeNode node = new TreeNode("/");
		node.Tag = "/";
		foreach (string strPart in strFolder.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
		{
			explorer.FillFoldersInTree(node);
			node = node.Nodes.Cast<TreeNode>().First(n => n.Text == strPart);
		}
		Assert.Equal(strFolder, node.Tag);
		explorer.Dispose();
	}

	[Fact]
	public void PanelCommandsAddPanelsAndDeleteKeyRemovesTheSelectedOne()
	{
		DranoRenPrint.MainForm f = Window("letter-portrait-two-photos");
		poprtpage.poprtpage page = f.CurrentPage;
		f.btnCommand_Click(f.btnAddTextPanel, EventArgs.Empty);
		f.btnCommand_Click(f.btnAddImagePanel, EventArgs.Empty);
		Assert.Equal(4, page.pnlMain.Controls.Count);
		page.iSelectedPanel = PanelIndex(page, "Text");
		typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(page.pnlMain.Controls[page.iSelectedPanel], new object[] { new KeyEventArgs(Keys.Delete) });
		Assert.Equal(3, page.pnlMain.Controls.Count);
		Assert.True(f.btnEdit.Disabled);
	}

	[Fact]
	public void PrintDrawsTheCurrentPageOnItsPaperWithTheEvaluationNotice()
	{
		DranoRenPrint.MainForm f = Window("letter-landscape-title-two-photos");
		FillPanels(f.CurrentPage, RedPicture(), "Title");
		PrintDocument pd = f.getPrintDocument();
		Assert.True(pd.DefaultPageSettings.Landscape);
		Assert.Equal(850, pd.DefaultPageSettings.PaperSize.Width);
		PreviewPrintController preview = new PreviewPrintController();
		pd.PrintController = preview;
		pd.Print();
		// Mono's preview keeps the paper upright, so the landscape page's left part is on it.
		Bitmap paper = (Bitmap)preview.GetPreviewPageInfo()[0].Image;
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
		FillPanels((poprtpage.poprtpage)f.m_alPages[0], RedPicture(), "First");
		FillPanels((poprtpage.poprtpage)f.m_alPages[1], RedPicture(), "Second");
		Assert.True(f.isProjectChanged());
		string strProject = Path.Combine(Folder(), "album.xml");
		f.saveProjectFile(strProject);
		Assert.False(f.isProjectChanged());

		DranoRenPrint.MainForm g = Window();
		g.openProjectFile(strProject);
		Assert.Equal(2, g.m_alPages.Count);
		poprtpage.poprtpage page = (poprtpage.poprtpage)g.m_alPages[1];
		Assert.Equal(3, page.pnlMain.Controls.Count);
		Assert.Equal("Second", ((poprtpnl.poprtpnl)page.pnlMain.Controls[PanelIndex(page, "Text")]).m_popText.m_strText);
		page.iSelectedPanel = PanelIndex(page, "Image");
		Assert.True(page.ExistingSelectedPanelImage());
	}

	[Fact]
	public void ClosingWithAnUnsavedChangeAsksAndCancelKeepsTheWindow()
	{
		DranoRenPrint.MainForm f = Window("letter-portrait-two-photos");
		f.btnCommand_Click(f.btnAddTextPanel, EventArgs.Empty);
		string strAsked = null;
		WithDialog(delegate(Form dlg) { strAsked = dlg.Text; dlg.DialogResult = DialogResult.Cancel; }, delegate { f.Close(); });
		Assert.Equal("DranoRen Print", strAsked);
		Assert.True(f.Visible);
	}
}
