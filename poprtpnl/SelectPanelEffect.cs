/*
 * Shows a modal picker that pages through the shape effects loaded from paneleffects.xml in the
 * application folder, nine thumbnails at a time in a 3 by 3 grid, and previews the one clicked in
 * a larger view. The caller sets BackgroundImage, then calls initSelectPanelEffectLayout, which
 * loads the effect collection, builds the grid, fills the first page and selects item 0. Each
 * thumbnail's Name holds its collection index, so a click maps straight to selectPanelEffect.
 * After OK the caller reads panelEffectSelected, whose style was copied from the chosen item.
 * Errors in each step are logged under the procedure name rather than thrown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using LEAD.Drawing;
using Image = System.Drawing.Image;
using Bitmap = System.Drawing.Bitmap;


namespace poprtpnl
{
	/// <summary>
	/// Summary description for SelectPanelEffect.
	/// </summary>
	public class SelectPanelEffect : System.Windows.Forms.Form
	{
		#region property declaration
        private poUtils.poConstants m_poConstant = new poUtils.poConstants();

        /// <summary>
        /// Grid geometry: 3 columns by 3 rows of 124 by 104 thumbnails, spaced by a 10 pixel
        /// margin.
        /// </summary>
        private const int LISTITEMCOUNTPERROW = 3;
        private const int LISTITEMCOUNTPERCOL = 3;
        private const int LISTITEMWIDTH = 124;
        private const int LISTITEMHEIGHT = 104;
		private const int LISTITEMMARGIN =10;
        /// <summary>
        /// Page size; loadListItems indexes pnlList.Controls[0..8], so it must match the nine
        /// thumbnails that initListItems adds.
        /// </summary>
        private int LISTITEMCOUNT = 9;

        private const int FRAMEWIDTH = 15;

        private Image m_backgroundImage = null;
		public Image BackgroundImage
		{
			get {return m_backgroundImage;}
			// The assigned image is replaced by the result of resizeImage with limits of 500 by
			// 300, and that result is what is shared with the collection, the thumbnails and the
			// preview.
			set
			{
				int intMaxWidth =  500;
				int intMaxHeight =  300;
				m_backgroundImage = value;
                if (m_backgroundImage != null)
				{
					
					m_backgroundImage = m_PanelEffectCol.m_PanelEffectProcessing.resizeImage(m_backgroundImage, intMaxWidth, intMaxHeight);
				}
			}
		}

		private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
		/// <summary>
		/// Holds every effect read from the XML file; the visible page is the slice starting at
		/// m_intCurrentIndexBegin.
		/// </summary>
		private poPanelEffects.PanelEffectCollection m_PanelEffectCol = new poPanelEffects.PanelEffectCollection();
		/// <summary>
		/// Collection index shown in the top-left thumbnail; it stays a multiple of LISTITEMCOUNT
		/// because the paging buttons move it by whole pages.
		/// </summary>
		private int m_intCurrentIndexBegin = 0;
		/// <summary>
		/// Public result read by the caller once the dialog returns OK; it holds the style of the
		/// last clicked item.
		/// </summary>
		public poPanelEffects.PanelEffect panelEffectSelected = new poPanelEffects.PanelEffect();
		
		#endregion

		private System.Windows.Forms.Panel pnlList;
		private System.Windows.Forms.Panel pnlListFooter;
		private System.Windows.Forms.Panel pnlListFooterRight;
		private poUtils.poButton btnOK;
		private poUtils.poButton btnCancel;
		private poUtils.poTmplTn panelEffectSelectedView;
		private poUtils.poButton btnNext;
		private poUtils.poButton btnPrevious;
        private System.ComponentModel.Container components = null;

		#region constructor
		public SelectPanelEffect()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion
		#region public method
		/// <summary>
		/// Set BackgroundImage before calling this, because initPanelEffectCol hands it to the
		/// collection; the collection must be loaded before initListItems fills the grid from it.
		/// </summary>
		public void initSelectPanelEffectLayout()
		{
			initPanelEffectCol();
			initListItems();

			this.panelEffectSelectedView.m_bAllowHightlight = false;
			this.panelEffectSelectedView.m_bAllowMouseover = false;

        }
		#endregion

		#region dispose
		/// <summary>
		/// The form disposes the background image it holds, so the caller should not dispose the
		/// image it assigned to BackgroundImage.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			//remove the selected collection object.
			m_PanelEffectCol.Clear();
			if (m_backgroundImage != null)
				m_backgroundImage.Dispose();
			if( disposing )
				if(components != null)
					components.Dispose();
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectPanelEffect));
            this.pnlList = new System.Windows.Forms.Panel();
            this.pnlListFooter = new System.Windows.Forms.Panel();
            this.pnlListFooterRight = new System.Windows.Forms.Panel();
            this.btnNext = new poUtils.poButton();
            this.btnPrevious = new poUtils.poButton();
            this.btnOK = new poUtils.poButton();
            this.btnCancel = new poUtils.poButton();
            this.panelEffectSelectedView = new poUtils.poTmplTn();
            this.pnlListFooter.SuspendLayout();
            this.pnlListFooterRight.SuspendLayout();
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
            this.pnlListFooter.Location = new System.Drawing.Point(352, 344);
            this.pnlListFooter.Name = "pnlListFooter";
            this.pnlListFooter.Size = new System.Drawing.Size(352, 32);
            this.pnlListFooter.TabIndex = 0;
            // 
            // pnlListFooterRight
            // 
            this.pnlListFooterRight.BackColor = System.Drawing.Color.Transparent;
            this.pnlListFooterRight.Controls.Add(this.btnNext);
            this.pnlListFooterRight.Controls.Add(this.btnPrevious);
            this.pnlListFooterRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlListFooterRight.Location = new System.Drawing.Point(256, 0);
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
            this.btnNext.Location = new System.Drawing.Point(56, 0);
            this.btnNext.Name = "btnNext";
            this.btnNext.Pushed = false;
            this.btnNext.Size = new System.Drawing.Size(28, 28);
            this.btnNext.TabIndex = 24;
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
            this.btnPrevious.Location = new System.Drawing.Point(16, 0);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Pushed = false;
            this.btnPrevious.Size = new System.Drawing.Size(28, 28);
            this.btnPrevious.TabIndex = 23;
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // btnOK
            // 
            this.btnOK.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOK.BackgroundImage")));
            this.btnOK.ButtonImage = ((System.Drawing.Image)(null));
            this.btnOK.ButtonImageDisabled = ((System.Drawing.Image)(null));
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
            this.btnCancel.ButtonImage = ((System.Drawing.Image)(null));
            this.btnCancel.ButtonImageDisabled = ((System.Drawing.Image)(null));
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
            // panelEffectSelectedView
            // 
            this.panelEffectSelectedView.BackColor = System.Drawing.Color.White;
            this.panelEffectSelectedView.Cursor = System.Windows.Forms.Cursors.Hand;
            this.panelEffectSelectedView.Location = new System.Drawing.Point(16, 48);
            this.panelEffectSelectedView.Name = "panelEffectSelectedView";
            this.panelEffectSelectedView.Size = new System.Drawing.Size(240, 200);
            this.panelEffectSelectedView.TabIndex = 8;
            // 
            // SelectPanelEffect
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(736, 434);
            this.Controls.Add(this.panelEffectSelectedView);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.pnlList);
            this.Controls.Add(this.pnlListFooter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "SelectPanelEffect";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Shape Effect";
            this.Load += new System.EventHandler(this.SelectPanelEffect_Load);
            this.pnlListFooter.ResumeLayout(false);
            this.pnlListFooterRight.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region private method
		/*initialize procedure*/
		private void initPanelEffectCol()
		{
			// Sizes the collection's images to the thumbnail size and the preview's images to the
			// preview control's client area, then loads the templates from the XML file.
			string strProcedureName = "SelectPanelEffect!initPanelEffectCol";
			try
			{
				string strFileName = System.Windows.Forms.Application.StartupPath + "\\paneleffects.xml";

				m_PanelEffectCol.m_intWidth = LISTITEMWIDTH;
				m_PanelEffectCol.m_intHeight = LISTITEMHEIGHT;
				m_PanelEffectCol.m_intFrameWidth = FRAMEWIDTH;
				m_PanelEffectCol.BackgroundImage =m_backgroundImage;

				panelEffectSelected.m_intWidth = panelEffectSelectedView.ClientSize.Width;
				panelEffectSelected.m_intHeight = panelEffectSelectedView.ClientSize.Height;
				
				m_PanelEffectCol.loadPanelEffectTemplateFromXMLFile (strFileName);
				
				// Resets paging to the first page.
				m_intCurrentIndexBegin = 0;
				
				
			}
			catch (Exception e)
			{
				m_poErrLog.logError (strProcedureName , e);
			}
		
	
		}

		/*load procedure*/
		private void loadListItems()
		{
			// Fills the nine slots from m_intCurrentIndexBegin onward and then sets which paging
			// buttons are enabled.
			string strProcedureName = "SelectPanelEffect!loadListItems";
			try
			{
				for (int i = 0; i < LISTITEMCOUNT; i++)
				{
					// Slots past the end of the collection are hidden; for example, with 20
					// effects and a page starting at 18, only slots 0 and 1 are shown.
					if (m_intCurrentIndexBegin +i < m_PanelEffectCol.Count)
					{
						m_PanelEffectCol.Item(m_intCurrentIndexBegin+i).loadPanelEffectImage();
						Bitmap bmpTemp = m_PanelEffectCol.Item(m_intCurrentIndexBegin+i).m_bitmap;


						((poUtils.poTmplTn)pnlList.Controls[i]).m_Bitmap = bmpTemp;
						((poUtils.poTmplTn)pnlList.Controls[i]).BackgroundImage = m_backgroundImage;
						// An item whose image failed to load or is absent shows the text "No
						// Effect" instead.
						if (bmpTemp == null)
							((poUtils.poTmplTn)pnlList.Controls[i]).m_Text = "No Effect";
						else
							((poUtils.poTmplTn)pnlList.Controls[i]).m_Text = "";

						// Without a background image the thumbnail gets a fixed fill color in its
						// place.
						if (m_backgroundImage == null)
							((poUtils.poTmplTn)pnlList.Controls[i]).BackColor = Color.FromArgb(157,204,246);

						((poUtils.poTmplTn)pnlList.Controls[i]).Name = Convert.ToString(m_intCurrentIndexBegin+i);
						((poUtils.poTmplTn)pnlList.Controls[i]).Refresh();
						// Name holds the collection index as a string so that OnClickPanelItem can
						// parse it back.
						pnlList.Controls[i].Visible = true;
					}
					else
						pnlList.Controls[i].Visible = false;
				}

				if (m_intCurrentIndexBegin == 0)
					btnPrevious.Disabled = true;
				else
					btnPrevious.Disabled = false;

				// With 20 effects, a page at 9 keeps Next enabled because 9 < 11, while at 18 it
				// is disabled; with 9 or fewer, 0 >= Count - 9 disables it at once.
				if (m_intCurrentIndexBegin >= m_PanelEffectCol.Count -LISTITEMCOUNT)
					btnNext.Disabled = true;
				else
					btnNext.Disabled = false;

			}
			catch (Exception e)
			{
				m_poErrLog.logError (strProcedureName , e);
			}
		}

		/*load procedure*/
		private void btnNext_Click(object sender, System.EventArgs e)
		{
			// Uses the same bound as loadListItems, so a click on a disabled button still cannot
			// page past the last page.
			if (m_intCurrentIndexBegin >= m_PanelEffectCol.Count -LISTITEMCOUNT)
				return;
			m_intCurrentIndexBegin = m_intCurrentIndexBegin +LISTITEMCOUNT;
			loadListItems();
		}

		/*load procedure*/
		private void btnPrevious_Click(object sender, System.EventArgs e)
		{
			if (m_intCurrentIndexBegin < LISTITEMCOUNT)
				return;
			m_intCurrentIndexBegin = m_intCurrentIndexBegin -LISTITEMCOUNT;
			loadListItems();
		}

		/*initialize procedure*/
		private void initListItems()
		{
			string strProcedureName = "SelectPanelEffect!initListItems";
			try
			{
				// 3 * (124 + 10) + 10 = 412 wide and 3 * (114) + 10 = 352 high, leaving a margin
				// on every side.
				pnlList.Width = LISTITEMCOUNTPERROW * (LISTITEMWIDTH + LISTITEMMARGIN) + LISTITEMMARGIN; 
				pnlList.Height = LISTITEMCOUNTPERCOL * (LISTITEMHEIGHT + LISTITEMMARGIN) +LISTITEMMARGIN;
				
				pnlListFooter.Left = pnlList.Left;
				pnlListFooter.Top = pnlList.Top+pnlList.Height;
				pnlListFooter.Width = pnlList.Width;
				pnlListFooter.Height = pnlList.Height;



				// Thumbnails are added row by row, so Controls[i] sits at row i / 3 and column i %
				// 3.
				for (int r = 0; r < LISTITEMCOUNTPERCOL; r++)
					for (int c = 0; c < LISTITEMCOUNTPERROW; c++)
					{
						poUtils.poTmplTn ctrlPanelEffects = new poUtils.poTmplTn();
						ctrlPanelEffects.Left = c * (LISTITEMWIDTH+LISTITEMMARGIN) +LISTITEMMARGIN;
						ctrlPanelEffects.Top = r * (LISTITEMHEIGHT +LISTITEMMARGIN) + LISTITEMMARGIN;
						ctrlPanelEffects.Width = LISTITEMWIDTH;
						ctrlPanelEffects.Height = LISTITEMHEIGHT;

						ctrlPanelEffects.Click +=new EventHandler(OnClickPanelItem);
						ctrlPanelEffects.DoubleClick +=new EventHandler(OnDoubleClickPanelItem);
						pnlList.Controls.Add(ctrlPanelEffects);
					}


				// Selects index 0 even when it is not a visible slot's item; an empty collection
				// makes Item fail, and that failure is logged by selectPanelEffect.
				loadListItems();
				selectPanelEffect(0);
				


			}
			catch (Exception e)
			{
				m_poErrLog.logError (strProcedureName , e);
			}
		}

		/*Event*/
		private void OnClickPanelItem(object sender, System.EventArgs e )
		{
			poUtils.poTmplTn ctrl = (poUtils.poTmplTn) sender;
			int intIndex = Convert.ToInt32(ctrl.Name);
			selectPanelEffect(intIndex);
			
		}

		/*Event*/
		private void OnDoubleClickPanelItem(object sender, System.EventArgs e )
		{
			// A double click selects the item and then accepts the dialog, which closes it when
			// shown modally.
			OnClickPanelItem(sender, e);
			btnOK_Click( sender,  e);
		}

		/*view procedure*/
		private void selectPanelEffect(int intItemIndex)
		{
			string strProcedureName = "SelectPanelEffect!selectPanelEffect";
			try 
			{
				// Only the style is copied from the collection item; the preview keeps its own
				// size and renders its own image.
				panelEffectSelected.m_strPanelEffectStyle  = m_PanelEffectCol.Item(intItemIndex).m_strPanelEffectStyle;
				panelEffectSelected.BackgroundImage = m_backgroundImage;


				panelEffectSelected.loadPanelEffectImage();
				panelEffectSelectedView.m_Bitmap = panelEffectSelected.m_bitmap;
				panelEffectSelectedView.m_Text ="";
				panelEffectSelectedView.Refresh();
				
            }
			catch (Exception e)
			{
				m_poErrLog.logError (strProcedureName , e);
			}
		}
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void SelectPanelEffect_Load(object sender, System.EventArgs e)
		{
			// The form's back color comes from the shared constants when the form loads.
			this.BackColor = m_poConstant.FormBackgroundColor;
		}
		#endregion



	}
}
