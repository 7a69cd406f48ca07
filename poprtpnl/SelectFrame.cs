/*
 * Shows a modal dialog for picking a picture frame. It loads frame templates from frames.xml into
 * a paged grid of thumbnails and previews the chosen frame over a background image. The caller
 * sets m_backgroundImage and then calls initSelectFrameLayout. That call loads the collection,
 * builds the grid once, and fills the first page. Clicking a thumbnail copies that template's
 * colours and style into frameSelected, and the width combo sets its width; both redraw the
 * preview. OK and Cancel only set DialogResult, and the public frameSelected keeps the chosen
 * settings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace poprtpnl
{
	/// <summary>
	/// The list thumbnails and the preview are all poTmplTn controls that show a bitmap built by a
	/// poFrames.Frame.
	/// </summary>
	public class SelectFrame : System.Windows.Forms.Form
	{
      		/// <summary>
      		/// The grid shows 3 by 3, so each page holds 9 frames and paging steps by 9.
      		/// </summary>
      		private const int LISTITEMCOUNTPERROW		= 3;
		private const int LISTITEMCOUNTPERCOL		= 3;
		/// <summary>
		/// Thumbnail size, used both for the grid cells and for the bitmaps the collection builds.
		/// </summary>
		private const int LISTITEMWIDTH				= 124;
		private const int LISTITEMHEIGHT			= 104;
		private const int LISTITEMMARGIN			= 10;
		/// <summary>
		/// Default border width in pixels; it is also one of the combo's choices, so setting the
		/// combo text to it selects an item.
		/// </summary>
		private const int FRAMEWIDTH				= 15;

      		/// <summary>
      		/// Must be set before initSelectFrameLayout so the preview can draw on it; this form
      		/// disposes it when it closes.
      		/// </summary>
      		public System.Drawing.Image m_backgroundImage;

      		private System.Windows.Forms.Panel pnlList;
      		private System.Windows.Forms.Panel pnlListFooter;
      		private System.Windows.Forms.Panel pnlListFooterRight;
      		private poUtils.poTmplTn frameSelectedView;
      		private poUtils.poButton btnOK;
      		private poUtils.poButton btnCancel;
      		private poUtils.poButton btnNext;
      		private poUtils.poButton btnPrevious;

      		private poUtils.poConstants m_poConstant = new poUtils.poConstants();
      		private poUtils.poErrLog m_poErrLog	= new poUtils.poErrLog();
      		private poFrames.FrameCollection m_frameCol = new poFrames.FrameCollection();
      		/// <summary>
      		/// Collection index shown in the first grid slot. It starts at 0 and changes only in
      		/// steps of LISTITEMCOUNT.
      		/// </summary>
      		private int m_intCurrentIndexBegin		= 0;
      		private int LISTITEMCOUNT				= LISTITEMCOUNTPERROW * LISTITEMCOUNTPERCOL;


      		/// <summary>
      		/// Working frame behind the preview; its colour, style and width are what the dialog
      		/// leaves for the caller.
      		/// </summary>
      		public poFrames.Frame frameSelected = new poFrames.Frame();
      		private System.Windows.Forms.ComboBox cboFrameWidth;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel pnlEditText;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;

		public SelectFrame()
		{
			InitializeComponent();
		}

		/// <summary>
		/// initFrameCol must run first, because initListItems reads the loaded collection to fill
		/// the first page.
		/// </summary>
		public void initSelectFrameLayout()
		{
			initFrameCol();
			initListItems();

			// Turns off highlight and mouseover on the preview only; the grid thumbnails keep
			// their defaults.
			frameSelectedView.m_bAllowHightlight		= false;
			frameSelectedView.m_bAllowMouseover			= false;
		}

		protected override void Dispose( bool disposing )
		{
			// Only when disposing: on the finalizer path the frame list and background image may
			// already be finalized.
			if (disposing) m_frameCol.Clear();
			if (disposing && m_backgroundImage != null) m_backgroundImage.Dispose();

			if( disposing )
			{
				if(components != null)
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
		private void InitializeComponent() {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectFrame));
            this.pnlList = new System.Windows.Forms.Panel();
            this.pnlListFooter = new System.Windows.Forms.Panel();
            this.pnlListFooterRight = new System.Windows.Forms.Panel();
            this.btnNext = new poUtils.poButton();
            this.btnPrevious = new poUtils.poButton();
            this.frameSelectedView = new poUtils.poTmplTn();
            this.btnOK = new poUtils.poButton();
            this.btnCancel = new poUtils.poButton();
            this.cboFrameWidth = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.pnlEditText = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlListFooter.SuspendLayout();
            this.pnlListFooterRight.SuspendLayout();
            this.pnlEditText.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlList
            // 
            this.pnlList.BackColor = System.Drawing.Color.White;
            this.pnlList.Location = new System.Drawing.Point(280, 16);
            this.pnlList.Name = "pnlList";
            this.pnlList.Size = new System.Drawing.Size(448, 312);
            this.pnlList.TabIndex = 0;
            // 
            // pnlListFooter
            // 
            this.pnlListFooter.BackColor = System.Drawing.Color.Transparent;
            this.pnlListFooter.Controls.Add(this.pnlListFooterRight);
            this.pnlListFooter.Location = new System.Drawing.Point(344, 336);
            this.pnlListFooter.Name = "pnlListFooter";
            this.pnlListFooter.Size = new System.Drawing.Size(344, 32);
            this.pnlListFooter.TabIndex = 0;
            // 
            // pnlListFooterRight
            // 
            this.pnlListFooterRight.BackColor = System.Drawing.Color.Transparent;
            this.pnlListFooterRight.Controls.Add(this.btnNext);
            this.pnlListFooterRight.Controls.Add(this.btnPrevious);
            this.pnlListFooterRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlListFooterRight.Location = new System.Drawing.Point(248, 0);
            this.pnlListFooterRight.Name = "pnlListFooterRight";
            this.pnlListFooterRight.Size = new System.Drawing.Size(96, 32);
            this.pnlListFooterRight.TabIndex = 5;
            // 
            // btnNext
            // 
            this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
            this.btnNext.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnNext.ButtonImage")));
            this.btnNext.ButtonImageDisabled = ((System.Drawing.Image)(resources.GetObject("btnNext.ButtonImageDisabled")));
            this.btnNext.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
            this.btnNext.ButtonText = "";
            this.btnNext.ButtonType = poUtils.enmButtonType.Picture;
            this.btnNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNext.DefaultHighlight = false;
            this.btnNext.Disabled = false;
            this.btnNext.Location = new System.Drawing.Point(56, 2);
            this.btnNext.Name = "btnNext";
            this.btnNext.Pushed = false;
            this.btnNext.Size = new System.Drawing.Size(28, 28);
            this.btnNext.TabIndex = 22;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnPrevious
            // 
            this.btnPrevious.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrevious.BackgroundImage")));
            this.btnPrevious.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnPrevious.ButtonImage")));
            this.btnPrevious.ButtonImageDisabled = ((System.Drawing.Image)(resources.GetObject("btnPrevious.ButtonImageDisabled")));
            this.btnPrevious.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
            this.btnPrevious.ButtonText = "";
            this.btnPrevious.ButtonType = poUtils.enmButtonType.Picture;
            this.btnPrevious.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrevious.DefaultHighlight = false;
            this.btnPrevious.Disabled = false;
            this.btnPrevious.Location = new System.Drawing.Point(16, 2);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Pushed = false;
            this.btnPrevious.Size = new System.Drawing.Size(28, 28);
            this.btnPrevious.TabIndex = 21;
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // frameSelectedView
            // 
            this.frameSelectedView.BackColor = System.Drawing.Color.White;
            this.frameSelectedView.Cursor = System.Windows.Forms.Cursors.Hand;
            this.frameSelectedView.Location = new System.Drawing.Point(8, 64);
            this.frameSelectedView.Name = "frameSelectedView";
            this.frameSelectedView.Size = new System.Drawing.Size(256, 192);
            this.frameSelectedView.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOK.BackgroundImage")));
            this.btnOK.ButtonImage = null;
            this.btnOK.ButtonImageDisabled = null;
            this.btnOK.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
            this.btnOK.ButtonText = "OK";
            this.btnOK.ButtonType = poUtils.enmButtonType.Text;
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOK.DefaultHighlight = true;
            this.btnOK.Disabled = false;
            this.btnOK.Location = new System.Drawing.Point(432, 392);
            this.btnOK.Name = "btnOK";
            this.btnOK.Pushed = false;
            this.btnOK.Size = new System.Drawing.Size(76, 33);
            this.btnOK.TabIndex = 7;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCancel.BackgroundImage")));
            this.btnCancel.ButtonImage = null;
            this.btnCancel.ButtonImageDisabled = null;
            this.btnCancel.ButtonMouseStatus = poUtils.enmButtonMouseStatus.Normal;
            this.btnCancel.ButtonText = "Cancel";
            this.btnCancel.ButtonType = poUtils.enmButtonType.Text;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.DefaultHighlight = false;
            this.btnCancel.Disabled = false;
            this.btnCancel.Location = new System.Drawing.Point(520, 392);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Pushed = false;
            this.btnCancel.Size = new System.Drawing.Size(76, 33);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // cboFrameWidth
            // 
            this.cboFrameWidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboFrameWidth.Items.AddRange(new object[] {
            "5",
            "10",
            "15",
            "20",
            "25",
            "30"});
            this.cboFrameWidth.Location = new System.Drawing.Point(120, 16);
            this.cboFrameWidth.Name = "cboFrameWidth";
            this.cboFrameWidth.Size = new System.Drawing.Size(40, 21);
            this.cboFrameWidth.TabIndex = 8;
            this.cboFrameWidth.SelectedValueChanged += new System.EventHandler(this.cboFrameWidth_SelectedValueChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(176, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 16);
            this.label2.TabIndex = 10;
            this.label2.Text = "(pixels)";
            // 
            // pnlEditText
            // 
            this.pnlEditText.Controls.Add(this.label4);
            this.pnlEditText.Controls.Add(this.groupBox3);
            this.pnlEditText.Location = new System.Drawing.Point(8, 272);
            this.pnlEditText.Name = "pnlEditText";
            this.pnlEditText.Size = new System.Drawing.Size(256, 64);
            this.pnlEditText.TabIndex = 11;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(168)), ((System.Byte)(147)), ((System.Byte)(168)));
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label4.ForeColor = System.Drawing.Color.White;
            this.label4.Location = new System.Drawing.Point(8, -60);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(159, 48);
            this.label4.TabIndex = 25;
            this.label4.Text = "Image Options";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.cboFrameWidth);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Location = new System.Drawing.Point(8, 8);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(240, 48);
            this.groupBox3.TabIndex = 26;
            this.groupBox3.TabStop = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(24, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 11;
            this.label1.Text = "Frame Width:";
            // 
            // SelectFrame
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(736, 434);
            this.Controls.Add(this.pnlEditText);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.frameSelectedView);
            this.Controls.Add(this.pnlList);
            this.Controls.Add(this.pnlListFooter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "SelectFrame";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select Frame";
            this.Load += new System.EventHandler(this.SelectFrame_Load);
            this.pnlListFooter.ResumeLayout(false);
            this.pnlListFooterRight.ResumeLayout(false);
            this.pnlEditText.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		private void initFrameCol()
		{
			// Tag passed to the error log so a logged exception names this method; the other
			// handlers follow the same pattern.
			string strPgmName	= "SelectFrame!initFrameCol" ;
			// Any exception is logged and swallowed, so the dialog still opens, possibly with an
			// empty list or preview.
			try
			{
				//Load Frame Info from XML files
				string strFileName				= System.Windows.Forms.Application.StartupPath + "\\frames.xml";

				// The collection's thumbnail size and border width are set before the XML is
				// loaded.
				m_frameCol.m_intWidth			= LISTITEMWIDTH;
				m_frameCol.m_intHeight			= LISTITEMHEIGHT; 
				m_frameCol.m_intFrameWidth		= FRAMEWIDTH; 
				// The preview bitmap is sized to the view's client area, not to the list thumbnail
				// size.
				frameSelected.m_intWidth		= frameSelectedView.ClientSize.Width;
				frameSelected.m_intHeight		= frameSelectedView.ClientSize.Height;

				m_frameCol.loadFrameTemplateFromXMLFile(strFileName);
				// Every load starts on the first page.
				m_intCurrentIndexBegin			= 0;

				frameSelected.BackgroundImage	= m_backgroundImage;
				// The frame is built with the background only when one was supplied.
				if (m_backgroundImage != null)	frameSelected.loadFrameImage(true);
				else							frameSelected.loadFrameImage(false);

				// The preview takes the bitmap just built by loadFrameImage.
				frameSelectedView.m_Bitmap = frameSelected.m_bitmap;
				frameSelectedView.m_Text = "";
			
				// A width of zero counts as unset and falls back to 15; setting the combo text
				// raises the width handler, which redraws the preview.
				if (frameSelected.m_intFrameWidth == 0)
				{
					cboFrameWidth.Text	= FRAMEWIDTH.ToString(); 
				}
				else
				{
					cboFrameWidth.Text = frameSelected.m_intFrameWidth.ToString();
				}

				// Gives the two labels beside the width combo a grey text colour.
				label1.ForeColor	= Color.FromArgb(90,89,90); 
				label2.ForeColor	= Color.FromArgb(90,89,90); 
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strPgmName, ex);
			}
		}


		private void loadListItems()
		{
			string strPgmName	= "SelectFrame!loadListItems" ;
			try
			{
				// Relies on pnlList holding exactly LISTITEMCOUNT thumbnails, added before any
				// other child; slots past the end of the collection are hidden.
				for (int i=0; i< LISTITEMCOUNT; i++)
				{
					// Example: with 20 frames on the page starting at 18, slots 0 and 1 show
					// frames 18 and 19, and slots 2 to 8 are hidden.
					if ((m_intCurrentIndexBegin + i) < m_frameCol.Count)
					{
						// The thumbnail image is rebuilt each time a page loads, so it uses the
						// collection's current border width.
						m_frameCol.Item(m_intCurrentIndexBegin + i).loadFrameImage(false);
						Bitmap tmpBitmap = m_frameCol.Item(m_intCurrentIndexBegin + i).m_bitmap;
						((poUtils.poTmplTn)pnlList.Controls[i]).m_Bitmap = tmpBitmap;
						// A template that yields no bitmap is labelled "No Frame" instead of being
						// hidden.
						if (tmpBitmap == null)
						{
							((poUtils.poTmplTn)pnlList.Controls[i]).m_Text = "No Frame";
						}
						else
						{
							((poUtils.poTmplTn)pnlList.Controls[i]).m_Text = "";
						}

						((poUtils.poTmplTn)pnlList.Controls[i]).Name = Convert.ToString(m_intCurrentIndexBegin + i);
						((poUtils.poTmplTn)pnlList.Controls[i]).Refresh();
						// A slot hidden on an earlier page is shown again here.
						pnlList.Controls[i].Visible = true;
					}
					else
					{
						pnlList.Controls[i].Visible = false;
					}
				}

				// Previous is disabled only on the first page.
				if (m_intCurrentIndexBegin == 0)
				{
					btnPrevious.Disabled = true;
				}
				else
				{
					btnPrevious.Disabled = false;
				}
				// With 20 frames Next turns off once the first index reaches 11 or more, so pages
				// start at 0, 9 and 18. With 9 or fewer frames the bound is zero or negative and
				// Next is always off.
				if (m_intCurrentIndexBegin >= m_frameCol.Count - LISTITEMCOUNT)
				{
					btnNext.Disabled = true;
				}
				else
				{
					btnNext.Disabled = false;
				}
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strPgmName, ex);
			}
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			// Uses the same bound as loadListItems, so a disabled Next click changes nothing.
			if (m_intCurrentIndexBegin >= m_frameCol.Count - LISTITEMCOUNT) return;
			// Moves to the next page of nine and redraws every slot.
			m_intCurrentIndexBegin = m_intCurrentIndexBegin + LISTITEMCOUNT;
			loadListItems();
		}

		private void btnPrevious_Click(object sender, System.EventArgs e)
		{
			// Pages always start at multiples of 9, so stepping back from any page other than the
			// first never goes below zero.
			if (m_intCurrentIndexBegin < LISTITEMCOUNT) return;
			// Moves back one page and refills the slots.
			m_intCurrentIndexBegin = m_intCurrentIndexBegin - LISTITEMCOUNT;
			loadListItems();
		}

		private void initListItems()
		{
			string strPgmName	= "SelectFrame!initListItems" ;
			try
			{
				//Resize List panel 
				pnlList.Width		= 412;
				// This size replaces the designer size before the footer is aligned to it.
				pnlList.Height		= 352;


				//Align Bottom Panel
				pnlListFooter.Left	= pnlList.Left;
				// The footer sits directly under the resized list panel and has the same width.
				pnlListFooter.Top	= pnlList.Top + pnlList.Height;
				pnlListFooter.Width	= pnlList.Width;
				// The footer takes the list height and not its own 32 pixels.
				pnlListFooter.Height= pnlList.Height;

				// Rows are the outer loop and columns the inner one, so slot k is row k/3, column
				// k%3. For example, slot 5 is row 1, column 2.
				for (int i=0; i < LISTITEMCOUNTPERCOL; i++)
				{
					for (int j=0; j < LISTITEMCOUNTPERROW; j++)
					{
						poUtils.poTmplTn poTmplTn = new poUtils.poTmplTn();
						// Each cell is the item size plus a 10 pixel gap, with the margin added
						// once. For column 2 that is 2*134+10 = 278.
						poTmplTn.Left		= j*(LISTITEMWIDTH+10) +LISTITEMMARGIN;
						poTmplTn.Top		= (LISTITEMHEIGHT+10) * i + LISTITEMMARGIN;
						poTmplTn.Width		= LISTITEMWIDTH;
						poTmplTn.Height		= LISTITEMHEIGHT;
						// Handlers are attached once here; paging only changes each thumbnail's
						// Name and bitmap.
						poTmplTn.Click += new EventHandler(this.OnClickPanelItem);
						poTmplTn.DoubleClick += new EventHandler(this.OnDoubleClickPanelItem);
						this.pnlList.Controls.Add(poTmplTn);
					}
				}
				// Fills the freshly added slots with the first page.
				loadListItems();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strPgmName, ex);
			}
		}

		private void OnClickPanelItem(object sender, System.EventArgs e)
		{
			// Only grid thumbnails are wired to this handler, so the cast matches the controls it
			// receives.
			poUtils.poTmplTn poptTn = (poUtils.poTmplTn) sender;
			// Name holds the collection index that loadListItems wrote.
			int tmpIndex	= Convert.ToInt32(poptTn.Name);
			selectFrame(tmpIndex);
		}

		private void OnDoubleClickPanelItem(object sender, System.EventArgs e)
		{
			OnClickPanelItem(sender, e);
			// Applies the clicked frame first, so the OK result always carries that choice.
			btnOK_Click(sender, e);	
		}

		/// <summary>
		/// The index is an absolute position in the collection, not a slot number.
		/// </summary>
		private void selectFrame(int intItemIndex)
		{
			string strPgmName	= "SelectFrame!selectFrame" ;
			try
			{
				// Copies only colour and style; the width chosen in the combo stays on
				// frameSelected.
				frameSelected.m_strFrameColor			= m_frameCol.Item(intItemIndex).m_strFrameColor;
				frameSelected.m_strFrameHighlightColor	= m_frameCol.Item(intItemIndex).m_strFrameHighlightColor;
				frameSelected.m_strFrameStyle			= m_frameCol.Item(intItemIndex).m_strFrameStyle;
				frameSelected.BackgroundImage			= m_backgroundImage;
				// The preview is rebuilt with the background image after the new colours are
				// copied in.
				frameSelected.loadFrameImage(true);
				frameSelectedView.m_Bitmap = frameSelected.m_bitmap;
				frameSelectedView.m_Text = "";
				frameSelectedView.Refresh();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strPgmName, ex);
			}
		}

		private void initSelectedViewFrame()
		{
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult on a form shown with ShowDialog closes it with that result.
			this.DialogResult = DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Closes the dialog with OK; frameSelected keeps the settings last applied.
			this.DialogResult = DialogResult.OK;
		}

		private void SelectFrame_Load(object sender, System.EventArgs e)
		{
			// The form background comes from the shared constants object when the form loads.
			this.BackColor	= m_poConstant.FormBackgroundColor;
		}

		private void cboFrameWidth_SelectedValueChanged(object sender, System.EventArgs e)
		{
			string strPgmName	= "SelectFrame!cboFrameWidth_SelectedValueChanged" ;
			try
			{
				// Combo items are all whole numbers, so Convert.ToInt32 always gets one of them.
				// The list width changes here but the thumbnails are not redrawn until the page is
				// loaded again.
				m_frameCol.m_intFrameWidth		= Convert.ToInt32(cboFrameWidth.Text); 
				// Sets the width on both the collection and the preview frame, and then redraws
				// only the preview.
				frameSelected.m_intFrameWidth	= Convert.ToInt32(cboFrameWidth.Text); 
				frameSelected.BackgroundImage	= m_backgroundImage;
				// Rebuilds the preview so the new border width shows at once.
				frameSelected.loadFrameImage(true);
				frameSelectedView.m_Bitmap = frameSelected.m_bitmap;
				frameSelectedView.Refresh();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strPgmName, ex);
			}
		}
	}
}
