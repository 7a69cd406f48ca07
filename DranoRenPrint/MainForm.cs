/*
 * Runs the main window, which keeps a list of pages built from templates and sends every tool bar
 * command to the page selected in cboPages. Double-clicking a template and opening a project file
 * both go through addPage. addPage wires the page's events, adds the page to m_alPages and
 * cboPages together, and selects it; the selection change then shows only that page and resets the
 * panel buttons. Printing and exporting both render a page to a bitmap through getPageImage.
 * Saving writes each page's pictures and XML and clears its changed flag, and closing asks to save
 * while any page still has that flag set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace DranoRenPrint
{
	/// <summary>
	/// The main window: the template gallery at the left, the project's pages at the right, one
	/// page shown at a time and picked again from cboPages.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		#region Constant and Global member variables
		private System.Windows.Forms.Panel pnlToolbar;
		internal poUtils.poButton btnAddImagePanel;
		internal poUtils.poButton btnAddTextPanel;
		internal poUtils.poButton btnEdit;
		internal poUtils.poButton btnFrame;
		internal poUtils.poButton btnShape;
		internal poUtils.poButton btnBackground;
		internal poUtils.poButton btnPrint;
		internal poUtils.poButton btnExport;
		internal poUtils.poButton btnSave;
		internal poUtils.poButton btnOpen;
		internal poUtils.poButton btnBuyNow;
		internal System.Windows.Forms.ComboBox cboPages;
		internal poPrintUtils.poprttpllst tplList;
		internal System.Windows.Forms.Panel pnlPage;

		/// <summary>
		/// Supplies the background colour set on the form in MainForm_Load.
		/// </summary>
		private poUtils.poConstants m_poConstant = new poUtils.poConstants();
		private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
		/// <summary>
		/// Queried in addPage to set each new page's licence and trial flags.
		/// </summary>
		private ValidateKey m_ValidateKey = new ValidateKey();
		private BuyNowLink m_BuyNowLink = new BuyNowLink();
		/// <summary>
		/// Made on first use and kept: it hides itself on OK and Cancel and is shown again.
		/// </summary>
		internal poExplorer m_poExplorer = null;
		/// <summary>
		/// Every page of the project, in the order of cboPages.
		/// </summary>
		internal ArrayList m_alPages = new ArrayList();
		private System.ComponentModel.Container components = null;
		#endregion

		/// <summary>
		/// Windows Forms and its common dialogs need the main thread in a single-threaded
		/// apartment.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlToolbar = new System.Windows.Forms.Panel();
			this.btnAddImagePanel = new poUtils.poButton();
			this.btnAddTextPanel = new poUtils.poButton();
			this.btnEdit = new poUtils.poButton();
			this.btnFrame = new poUtils.poButton();
			this.btnShape = new poUtils.poButton();
			this.btnBackground = new poUtils.poButton();
			this.btnPrint = new poUtils.poButton();
			this.btnExport = new poUtils.poButton();
			this.btnSave = new poUtils.poButton();
			this.btnOpen = new poUtils.poButton();
			this.btnBuyNow = new poUtils.poButton();
			this.cboPages = new System.Windows.Forms.ComboBox();
			this.tplList = new poPrintUtils.poprttpllst();
			this.pnlPage = new System.Windows.Forms.Panel();
			this.pnlToolbar.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlToolbar
			// 
			this.pnlToolbar.Controls.Add(this.btnAddImagePanel);
			this.pnlToolbar.Controls.Add(this.btnAddTextPanel);
			this.pnlToolbar.Controls.Add(this.btnEdit);
			this.pnlToolbar.Controls.Add(this.btnFrame);
			this.pnlToolbar.Controls.Add(this.btnShape);
			this.pnlToolbar.Controls.Add(this.btnBackground);
			this.pnlToolbar.Controls.Add(this.btnPrint);
			this.pnlToolbar.Controls.Add(this.btnExport);
			this.pnlToolbar.Controls.Add(this.btnSave);
			this.pnlToolbar.Controls.Add(this.btnOpen);
			this.pnlToolbar.Controls.Add(this.btnBuyNow);
			this.pnlToolbar.Controls.Add(this.cboPages);
			this.pnlToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlToolbar.Name = "pnlToolbar";
			this.pnlToolbar.Size = new System.Drawing.Size(1180, 48);
			this.pnlToolbar.TabIndex = 0;
			// 
			// btnAddImagePanel
			// 
			this.btnAddImagePanel.ButtonText = "Add Image Panel";
			this.btnAddImagePanel.ButtonType = poUtils.enmButtonType.Text;
			this.btnAddImagePanel.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnAddImagePanel.Location = new System.Drawing.Point(8, 8);
			this.btnAddImagePanel.Name = "btnAddImagePanel";
			this.btnAddImagePanel.Size = new System.Drawing.Size(112, 33);
			this.btnAddImagePanel.TabIndex = 1;
			this.btnAddImagePanel.Click += new System.EventHandler(this.btnCommand_Click);
			// 
			// btnAddTextPanel
			// 
			this.btnAddTextPanel.ButtonText = "Add Text Panel";
			this.btnAddTextPanel.ButtonType = poUtils.enmButtonType.Text;
			this.btnAddTextPanel.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnAddTextPanel.Location = new System.Drawing.Point(124, 8);
			this.btnAddTextPanel.Name = "btnAddTextPanel";
			this.btnAddTextPanel.Size = new System.Drawing.Size(112, 33);
			this.btnAddTextPanel.TabIndex = 2;
			this.btnAddTextPanel.Click += new System.EventHandler(this.btnCommand_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.ButtonText = "Edit";
			this.btnEdit.ButtonType = poUtils.enmButtonType.Text;
			this.btnEdit.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnEdit.Disabled = true;
			this.btnEdit.Location = new System.Drawing.Point(240, 8);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(76, 33);
			this.btnEdit.TabIndex = 3;
			this.btnEdit.Click += new System.EventHandler(this.btnCommand_Click);
			// 
			// btnFrame
			// 
			this.btnFrame.ButtonText = "Frame";
			this.btnFrame.ButtonType = poUtils.enmButtonType.Text;
			this.btnFrame.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnFrame.Disabled = true;
			this.btnFrame.Location = new System.Drawing.Point(320, 8);
			this.btnFrame.Name = "btnFrame";
			this.btnFrame.Size = new System.Drawing.Size(76, 33);
			this.btnFrame.TabIndex = 4;
			this.btnFrame.Click += new System.EventHandler(this.btnCommand_Click);
			// 
			// btnShape
			// 
			this.btnShape.ButtonText = "Shape";
			this.btnShape.ButtonType = poUtils.enmButtonType.Text;
			this.btnShape.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnShape.Disabled = true;
			this.btnShape.Location = new System.Drawing.Point(400, 8);
			this.btnShape.Name = "btnShape";
			this.btnShape.Size = new System.Drawing.Size(76, 33);
			this.btnShape.TabIndex = 5;
			this.btnShape.Click += new System.EventHandler(this.btnCommand_Click);
			// 
			// btnBackground
			// 
			this.btnBackground.ButtonText = "Background";
			this.btnBackground.ButtonType = poUtils.enmButtonType.Text;
			this.btnBackground.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnBackground.Location = new System.Drawing.Point(480, 8);
			this.btnBackground.Name = "btnBackground";
			this.btnBackground.Size = new System.Drawing.Size(88, 33);
			this.btnBackground.TabIndex = 6;
			this.btnBackground.Click += new System.EventHandler(this.btnCommand_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.ButtonText = "Print";
			this.btnPrint.ButtonType = poUtils.enmButtonType.Text;
			this.btnPrint.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnPrint.Location = new System.Drawing.Point(584, 8);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(76, 33);
			this.btnPrint.TabIndex = 7;
			this.btnPrint.Click += new System.EventHandler(this.btnCommand_Click);
			// 
			// btnExport
			// 
			this.btnExport.ButtonText = "Export";
			this.btnExport.ButtonType = poUtils.enmButtonType.Text;
			this.btnExport.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnExport.Location = new System.Drawing.Point(664, 8);
			this.btnExport.Name = "btnExport";
			this.btnExport.Size = new System.Drawing.Size(76, 33);
			this.btnExport.TabIndex = 8;
			this.btnExport.Click += new System.EventHandler(this.btnCommand_Click);
			// 
			// btnSave
			// 
			this.btnSave.ButtonText = "Save";
			this.btnSave.ButtonType = poUtils.enmButtonType.Text;
			this.btnSave.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnSave.Location = new System.Drawing.Point(744, 8);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(76, 33);
			this.btnSave.TabIndex = 9;
			this.btnSave.Click += new System.EventHandler(this.btnCommand_Click);
			// 
			// btnOpen
			// 
			this.btnOpen.ButtonText = "Open";
			this.btnOpen.ButtonType = poUtils.enmButtonType.Text;
			this.btnOpen.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnOpen.Location = new System.Drawing.Point(824, 8);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(76, 33);
			this.btnOpen.TabIndex = 10;
			this.btnOpen.Click += new System.EventHandler(this.btnCommand_Click);
			// 
			// btnBuyNow
			// 
			this.btnBuyNow.ButtonText = "Buy Now";
			this.btnBuyNow.ButtonType = poUtils.enmButtonType.Text;
			this.btnBuyNow.Cursor = System.Windows.Forms.Cursors.Hand;
			this.btnBuyNow.Location = new System.Drawing.Point(916, 8);
			this.btnBuyNow.Name = "btnBuyNow";
			this.btnBuyNow.Size = new System.Drawing.Size(76, 33);
			this.btnBuyNow.TabIndex = 11;
			this.btnBuyNow.Click += new System.EventHandler(this.btnCommand_Click);
			// 
			// cboPages
			// 
			this.cboPages.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboPages.Location = new System.Drawing.Point(1008, 13);
			this.cboPages.Name = "cboPages";
			this.cboPages.Size = new System.Drawing.Size(160, 21);
			this.cboPages.TabIndex = 12;
			this.cboPages.SelectedIndexChanged += new System.EventHandler(this.cboPages_SelectedIndexChanged);
			// 
			// tplList
			// 
			this.tplList.Dock = System.Windows.Forms.DockStyle.Left;
			this.tplList.Name = "tplList";
			this.tplList.Size = new System.Drawing.Size(204, 712);
			this.tplList.TabIndex = 13;
			this.tplList.EvtDoubleClickTemplate += new poPrintUtils.poprttpllst.doubleClickTemplate(this.tplList_EvtDoubleClickTemplate);
			// 
			// pnlPage
			// 
			this.pnlPage.AutoScroll = true;
			this.pnlPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlPage.Name = "pnlPage";
			this.pnlPage.Size = new System.Drawing.Size(976, 712);
			this.pnlPage.TabIndex = 14;
			// 
			// MainForm
			// 
			this.ClientSize = new System.Drawing.Size(1180, 760);
			this.Controls.Add(this.pnlPage);
			this.Controls.Add(this.tplList);
			this.Controls.Add(this.pnlToolbar);
			this.Name = "MainForm";
			this.Text = "DranoRen Print";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.pnlToolbar.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The gallery got its size in InitializeComponent, so its Resize has set the thumbnails
		/// per row before the folder is loaded.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			this.BackColor = m_poConstant.FormBackgroundColor;
			tplList.loadTemplateInFolder(Application.StartupPath + "\\templates");
		}

		/// <summary>
		/// With no pages SelectedIndex is -1, and the ArrayList indexer throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal poprtpage.poprtpage CurrentPage
		{
			get { return (poprtpage.poprtpage)m_alPages[cboPages.SelectedIndex]; }
		}

		/// <summary>
		/// Adds an empty page to the project and shows it; the caller fills it with loadTemplateXML
		/// or setPagePropertyFromXML.
		/// </summary>
		internal poprtpage.poprtpage addPage()
		{
			poprtpage.poprtpage aPage = new poprtpage.poprtpage();
			// The licence and trial answers are taken once for each page, when it is made.
			aPage.m_bLicensedKey = m_ValidateKey.isLicensed();
			aPage.m_bInTrialPeriod = m_ValidateKey.DaysLeftInTPeriod() > 0;
			aPage.OnclickAddImage += new poprtpage.poprtpage.clickAddImage(this.page_OnclickAddImage);
			aPage.OnSelectPanel += new poprtpage.poprtpage.selectPanel(this.page_OnSelectPanel);
			aPage.OnDeletePanel += new poprtpage.poprtpage.deletePanel(this.page_OnDeletePanel);
			// Every page sits at the same spot in pnlPage, and only the one selected in cboPages
			// is made visible.
			aPage.Location = new Point(8, 8);
			this.pnlPage.Controls.Add(aPage);
			// Leaves a margin: a client area of 976 by 712 allows at most 952 by 688, with 8 of it
			// taken by Location at the left and top.
			aPage.setMaxSize(pnlPage.ClientSize.Width - 24, pnlPage.ClientSize.Height - 24);
			// The list and the combo box grow together, so an item's index is the page's index in
			// m_alPages. The page is added first so the handler fired below can already find it.
			m_alPages.Add(aPage);
			// Items are numbered from the new count, so the first page is Page 1.
			cboPages.Items.Add("Page " + m_alPages.Count);
			// The new last index always differs from the old one, so this raises
			// cboPages_SelectedIndexChanged, which hides the other pages and greys the panel
			// buttons.
			cboPages.SelectedIndex = m_alPages.Count - 1;
			return aPage;
		}

		private void cboPages_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Visible is set on every page, so exactly one page shows whenever the index is valid.
			for (int i = 0; i < m_alPages.Count; i++)
			{
				((poprtpage.poprtpage)m_alPages[i]).Visible = (i == cboPages.SelectedIndex);
			}
			// A panel selected on another page is not the one the commands would act on.
			page_OnSelectPanel(false, "");
		}

		internal void tplList_EvtDoubleClickTemplate(object sender, System.EventArgs e)
		{
			string strProc = "MainForm!tplList_EvtDoubleClickTemplate";
			try
			{
				// The page is added before the template loads, so if loading throws, the empty
				// page stays in the project and the error is only logged.
				addPage().loadTemplateXML(tplList.m_strTemplateFileSelected);
			}
			catch (Exception ex)
			{
				m_poErrLog.logError(strProc, ex);
			}
		}

		internal void page_OnclickAddImage(object sender)
		{
			string strProc = "MainForm!page_OnclickAddImage";
			try
			{
				if (m_poExplorer == null)
					m_poExplorer = new poExplorer();
				else
					m_poExplorer.resumeAddImageThread();
				if (m_poExplorer.ShowDialog() == DialogResult.OK)
				{
					string[] arrFileNames = m_poExplorer.getFileNames();
					// Only the first chosen file is used; a null or empty list leaves the panel
					// unchanged.
					if (arrFileNames != null && arrFileNames.Length > 0)
						CurrentPage.addImageToSelectedPanel(arrFileNames[0]);
				}
			}
			catch (Exception ex)
			{
				m_poErrLog.logError(strProc, ex);
			}
		}

		/// <summary>
		/// Edit needs a text panel or a picture; Frame and Shape fit image panels, and a frame is
		/// not drawn under a shape.
		/// </summary>
		private void page_OnSelectPanel(bool bSelected, string strPanelType)
		{
			string strProc = "MainForm!page_OnSelectPanel";
			try
			{
				// With bSelected false, short-circuiting skips both CurrentPage calls, so the
				// deselect calls from cboPages_SelectedIndexChanged and page_OnDeletePanel never
				// reach the page.
				btnEdit.Disabled = !(bSelected && (strPanelType == "Text" || CurrentPage.ExistingSelectedPanelImage()));
				btnShape.Disabled = !(bSelected && strPanelType == "Image");
				// Reads btnShape.Disabled as set just above, so these lines must stay in this
				// order. For example, a selected image panel that already has a shape gets Shape
				// enabled and Frame disabled.
				btnFrame.Disabled = btnShape.Disabled || CurrentPage.IsPanelEffectOnSelectedPanel();
			}
			catch (Exception ex)
			{
				m_poErrLog.logError(strProc, ex);
			}
		}

		private void page_OnDeletePanel()
		{
			CurrentPage.removeSelectedPanel();
			// Greys Edit, Shape and Frame, since the removed panel can no longer be acted on.
			page_OnSelectPanel(false, "");
		}

		/// <summary>
		/// Every tool bar button comes here; a Disabled poButton raises no Click.
		/// </summary>
		internal void btnCommand_Click(object sender, System.EventArgs e)
		{
			string strProc = "MainForm!btnCommand_Click";
			try
			{
				// Buttons are matched by reference; a sender that matches none does nothing.
				if (sender == btnAddImagePanel)
					CurrentPage.addNewPanel("Image");
				else if (sender == btnAddTextPanel)
					CurrentPage.addNewPanel("Text");
				else if (sender == btnEdit)
					CurrentPage.editImageTextOfSelectedPanel();
				else if (sender == btnFrame)
					CurrentPage.addFrameToSelectedPanel();
				else if (sender == btnShape)
				{
					CurrentPage.addPanelEffectToSelectedPanel();
					// Once a shape is on the panel, Frame is greyed at once rather than at the
					// next selection.
					btnFrame.Disabled = CurrentPage.IsPanelEffectOnSelectedPanel();
				}
				else if (sender == btnBackground)
					CurrentPage.addBackground();
				else if (sender == btnPrint)
					printPage();
				else if (sender == btnExport)
					exportPages();
				else if (sender == btnSave)
					saveProject();
				else if (sender == btnOpen)
					openProject();
				else if (sender == btnBuyNow)
					m_BuyNowLink.goBuyNow();
			}
			catch (Exception ex)
			{
				m_poErrLog.logError(strProc, ex);
			}
		}

		private void printPage()
		{
			// The handler leaves HasMorePages false, so Print raises PrintPage once and one sheet
			// comes out.
			PrintDialog dlg = new PrintDialog();
			dlg.Document = getPrintDocument();
			if (dlg.ShowDialog() == DialogResult.OK)
				dlg.Document.Print();
			dlg.Dispose();
		}

		/// <summary>
		/// The current page on paper of its own size, in hundredths of an inch; the paper is given
		/// upright and Landscape turns it.
		/// </summary>
		internal PrintDocument getPrintDocument()
		{
			PrintDocument pd = new PrintDocument();
			poprtpage.poprtpage aPage = CurrentPage;
			// PaperSize takes the short side as width, so a page of 1100 by 850 becomes 850 by
			// 1100, with Landscape true when its Orientation says so.
			pd.DefaultPageSettings.PaperSize = new PaperSize(aPage.aPrintPage.PaperName, Math.Min(aPage.OriginalWidth, aPage.OriginalHeight), Math.Max(aPage.OriginalWidth, aPage.OriginalHeight));
			pd.DefaultPageSettings.Landscape = (aPage.aPrintPage.Orientation == "Landscape");
			pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);
			return pd;
		}

		/// <summary>
		/// Mono's printer Graphics has empty visible bounds, so text laid out in a rectangle (text
		/// panels, the evaluation notice) would not print; the page goes to paper as a 300 dpi
		/// picture of it.
		/// </summary>
		private void pd_PrintPage(object sender, PrintPageEventArgs e)
		{
			Bitmap bmp = getPageImage(CurrentPage, 300);
			// Printer graphics measure in hundredths of an inch by default, so giving
			// OriginalWidth and OriginalHeight stretches the bitmap to the page's own size
			// whatever its pixel count.
			e.Graphics.DrawImage(bmp, 0, 0, CurrentPage.OriginalWidth, CurrentPage.OriginalHeight);
			bmp.Dispose();
		}

		/// <summary>
		/// The page as DrawPrintPage draws it in hundredths of an inch, on white, at iDpi. It is
		/// drawn at 100 dpi and scaled, as libgdiplus misplaces text under a page unit of inches.
		/// </summary>
		private Bitmap getPageImage(poprtpage.poprtpage aPage, int iDpi)
		{
			// Pixel size scales with iDpi by integer division: a page of 850 by 1100 is 2550 by
			// 3300 at 300 dpi and 1275 by 1650 at 150 dpi.
			Bitmap bmp = new Bitmap(aPage.OriginalWidth * iDpi / 100, aPage.OriginalHeight * iDpi / 100);
			// The Graphics made next takes its dpi from the bitmap, so it works at 100 dpi while
			// drawing.
			bmp.SetResolution(100, 100);
			Graphics g = Graphics.FromImage(bmp);
			g.Clear(Color.White);
			// At 300 dpi the scale is 3, so one drawing unit, a hundredth of an inch, covers three
			// pixels.
			g.ScaleTransform(iDpi / 100f, iDpi / 100f);
			aPage.DrawPrintPage(g, 1, 1, false);
			g.Dispose();
			// The true resolution is set only after drawing, so a saved JPEG records iDpi.
			bmp.SetResolution(iDpi, iDpi);
			return bmp;
		}

		private void exportPages()
		{
			Export dlg = new Export();
			if (dlg.ShowDialog() == DialogResult.OK)
				exportPages(dlg.m_strExportFileName, dlg.m_ImageQuality, dlg.m_bExportCurrentPage);
			dlg.Dispose();
		}

		/// <summary>
		/// Good, Better and Best are 100, 150 and 300 dpi. The first page takes the name given, the
		/// next ones the name with _2, _3 ... before the extension.
		/// </summary>
		internal void exportPages(string strFileName, string strQuality, bool bCurrentPageOnly)
		{
			InProgressDialog dlgProgress = new InProgressDialog();
			dlgProgress.Show();
			// Paints the progress window now, since the loop keeps the UI thread busy until it
			// ends.
			dlgProgress.Refresh();
			try
			{
				// Any quality other than Good or Better, null included, gives 300 dpi.
				int iDpi = (strQuality == "Good") ? 100 : (strQuality == "Better") ? 150 : 300;
				int iCount = 0;
				for (int i = 0; i < m_alPages.Count; i++)
				{
					if (bCurrentPageOnly && i != cboPages.SelectedIndex)
						continue;
					Bitmap bmp = getPageImage((poprtpage.poprtpage)m_alPages[i], iDpi);
					// The count, not i, names the files. A current-page export therefore uses the
					// given name even when the current page is page 3.
					iCount++;
					// With three pages and card.jpg, the files are card.jpg, card_2.jpg and
					// card_3.jpg in the same folder. JPEG is written whatever the extension.
					bmp.Save((iCount == 1) ? strFileName : Path.Combine(Path.GetDirectoryName(strFileName), Path.GetFileNameWithoutExtension(strFileName) + "_" + iCount + Path.GetExtension(strFileName)), ImageFormat.Jpeg);
					bmp.Dispose();
				}
			}
			finally
			{
				// Closes the progress window even when a page fails; the exception still reaches
				// btnCommand_Click.
				dlgProgress.Close();
			}
		}

		/// <summary>
		/// Returns false when the file dialog is cancelled.
		/// </summary>
		private bool saveProject()
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "DranoRen Print project (*.xml)|*.xml";
			dlg.DefaultExt = "xml";
			// The result is returned so MainForm_Closing can keep the window open when the save is
			// cancelled.
			bool bSave = (dlg.ShowDialog() == DialogResult.OK);
			if (bSave)
				saveProjectFile(dlg.FileName);
			dlg.Dispose();
			return bSave;
		}

		/// <summary>
		/// The pictures go to a folder beside the file; each page's Page element goes into it.
		/// </summary>
		internal void saveProjectFile(string strFileName)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// One Project root holds one Page element for each page, in page order.
			xmlDoc.LoadXml("<Project></Project>");
			for (int i = 0; i < m_alPages.Count; i++)
			{
				poprtpage.poprtpage aPage = (poprtpage.poprtpage)m_alPages[i];
				// Each page is given a tag from its position, p1, p2 ..., together with the
				// project file name.
				aPage.savePageBackgroundImage(strFileName, "p" + (i + 1));
				aPage.savePanelImage(strFileName, "p" + (i + 1));
				// ImportNode is needed because a node from the page's own XmlDocument cannot be
				// appended to this document directly.
				xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(aPage.getXMLFromPageProperty().DocumentElement, true));
				// Clearing the flag here lets isProjectChanged report false after a save.
				aPage.m_bPageChanged = false;
			}
			xmlDoc.Save(strFileName);
		}

		private void openProject()
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "DranoRen Print project (*.xml)|*.xml";
			if (dlg.ShowDialog() == DialogResult.OK)
				openProjectFile(dlg.FileName);
			dlg.Dispose();
		}

		internal void openProjectFile(string strFileName)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, DTDs and external entities named in the file are not fetched.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(strFileName);
			// Page elements are found at any depth, in document order. Each is added after the
			// pages already open, and nothing is cleared first.
			foreach (XmlElement xmlPage in xmlDoc.GetElementsByTagName("Page"))
			{
				// Each addPage selects its own page, so the last page read ends up shown.
				addPage().setPagePropertyFromXML(xmlPage, strFileName);
			}
		}

		internal bool isProjectChanged()
		{
			// True as soon as any page has unsaved changes; an empty project counts as unchanged.
			foreach (poprtpage.poprtpage aPage in m_alPages)
			{
				if (aPage.m_bPageChanged)
					return true;
			}
			return false;
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			string strProc = "MainForm!MainForm_Closing";
			try
			{
				if (!isProjectChanged())
					return;
				// Yes saves, but stays open if the file dialog is cancelled. No closes without
				// saving, and Cancel keeps the window open.
				DialogResult dr = MessageBox.Show("Save the changes to the project?", "DranoRen Print", MessageBoxButtons.YesNoCancel);
				if (dr == DialogResult.Yes)
					e.Cancel = !saveProject();
				else if (dr == DialogResult.Cancel)
					e.Cancel = true;
			}
			catch (Exception ex)
			{
				// An exception leaves e.Cancel as it was, so the window closes unless it had
				// already been set to stay open.
				m_poErrLog.logError(strProc, ex);
			}
		}
	}
}
