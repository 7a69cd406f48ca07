/*
 * Shows print templates as a scrolling grid of thumbnail tiles inside a white auto-scrolling
 * panel, which the resize handler stretches over the whole control. The load methods walk a folder
 * or an XML list, set m_strPrintPageTemplateFile to each path found, then call addImage. addImage
 * builds a poprttpltn tile, places it after the tiles already in the panel and appends it through
 * addControl. addControl stamps each tile's Tag with its index in the panel, and the click
 * handlers use that index to copy the tile's Text (the path) into m_strTemplateFileSelected before
 * raising the list's own events. clearControl empties the panel so the numbering starts again at
 * zero.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace poPrintUtils
{
	/// <summary>
	/// Summary description for poPrintttpllst.
	/// </summary>
	/// 
	public class poprttpllst : System.Windows.Forms.UserControl
	{
		//Private Constant
		const Int32 m_iPicPadding = 2;
		/// <summary>
		/// Used as the minimum auto-scroll height of both the control and the panel.
		/// </summary>
		const Int32 m_iScrollBarHeight = 15;
		poUtils.poErrLog m_poErrLog = new  poUtils.poErrLog();
		private Int32 m_lngTNCount;
		/// <summary>
		/// Path of the last clicked or double-clicked tile; handlers of the two events read it from
		/// here, since the events carry no path.
		/// </summary>
		public string m_strTemplateFileSelected;
		//The size of each pic in the list
		public		Int32 m_iFixedTNWidth = 180;
		/// <summary>
		/// Tile pitch for the grid: positions step by these sizes plus padding, not by the tile's
		/// real size, which the tile's own Paint later changes.
		/// </summary>
		public		Int32 m_iFixedTNHeight = 180;
		private		Int32 m_iImageCountPerRow;
		private		Int32 m_iCurrentFocusedTNIndex;
		public		String m_Type = "PrintPage";
		public	string m_strTemplateType="Standard";
		public	string m_strFrameColor;
		public string	m_strPrintPageTemplateFile;

		//Events
		public delegate void ClickTemplate(object sender, System.EventArgs e);
		public event ClickTemplate EvtClickTemplate;

		public delegate void doubleClickTemplate(object sender, System.EventArgs e);
		public event doubleClickTemplate EvtDoubleClickTemplate;

		// control panel
		private System.Windows.Forms.Panel pnlListView;

		private System.ComponentModel.Container components = null;
    
		public poprttpllst()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// With UserPaint and AllPaintingInWmPaint also set, DoubleBuffer makes painting go to
			// an off-screen buffer first, which avoids flicker.
			this.SetStyle(ControlStyles.DoubleBuffer,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.pnlListView = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// pnlListView
			// 
			this.pnlListView.AutoScroll = true;
			this.pnlListView.AutoScrollMinSize = new System.Drawing.Size(1, m_iScrollBarHeight);
			this.pnlListView.BackColor = System.Drawing.Color.White;
			this.pnlListView.Location = new System.Drawing.Point(40, 40);
			this.pnlListView.Name = "pnlListView";
			this.pnlListView.Size = new System.Drawing.Size(248, 168);
			this.pnlListView.TabIndex = 3;
			// 
			// poprttpllst
			// 
			this.AutoScrollMinSize = new System.Drawing.Size(1, m_iScrollBarHeight);
			this.Controls.Add(this.pnlListView);
			this.Name = "poprttpllst";
			this.Size = new System.Drawing.Size(416, 280);
			this.Resize += new System.EventHandler(this.poprttpllst_Resize);
			this.Load += new System.EventHandler(this.poprttpllst_Load);
			this.ResumeLayout(false);

		}
		#endregion
		private void poprttpllst_Load(object sender, System.EventArgs e) {
			m_lngTNCount = 0;
			// -1 marks that no tile has focus yet.
			m_iCurrentFocusedTNIndex = -1;
		}
		/// <summary>
		/// Sets placement, text and name on a control and appends it to pnl; a failure is only
		/// logged, and the control may then be left out of the panel.
		/// </summary>
		public void addControl(Panel pnl, Control aControl, Point Location, Size Size, String strText, Int32 TabIndex, String strName) {
			string sSubName = "poprttpllst!addControl";
			try {
				aControl.Location = Location;
				aControl.Size = Size;
				aControl.Text = strText;
				aControl.Name = strName;
				// The child count before the Add is the new control's index in pnl. The click
				// handlers rely on Tag matching that index, so removing a single tile would leave
				// every later Tag pointing one place too far.
				aControl.Tag = pnl.Controls.Count;
				pnl.Controls.Add(aControl);
			} catch (Exception e) {
				m_poErrLog.logError(sSubName, e);
			}
		}
		/// <summary>
		/// Builds one tile for the path held in m_strPrintPageTemplateFile and places it in the
		/// grid. Only strType "PrintPage" makes the tile load that file; for other values the path
		/// only becomes the tile's Text. The tile's own type is copied from the list's m_Type, not
		/// from strType.
		/// </summary>
		public void addImage(string strType) {
			string sSubName = "poprttpllst!addImage";
			try {
				System.Drawing.Point pLoca = new Point();
				Int32 viewableHeight;
				poprttpltn tempPrintTemplate=new poprttpltn();	
				viewableHeight = pnlListView.Height - 4 - m_iScrollBarHeight;
				tempPrintTemplate.m_Type = m_Type;
				tempPrintTemplate.m_strTemplateType = m_strTemplateType;

				tempPrintTemplate.Height = m_iFixedTNHeight;
				tempPrintTemplate.Width = m_iFixedTNWidth;
				tempPrintTemplate.Click += new System.EventHandler(OnSelectTemplate);
				tempPrintTemplate.DoubleClick += new System.EventHandler(DoubleClickTemplate);
				if(strType == "PrintPage") {
					tempPrintTemplate.loadTemplateFile(m_strPrintPageTemplateFile);
				}
				
				m_lngTNCount = pnlListView.Controls.Count;
				// m_iImageCountPerRow is set only in the Resize handler. Before the first resize,
				// or when the panel is narrower than one thumbnail, it is zero; one per row is
				// taken then.
				m_iImageCountPerRow = Math.Max(m_iImageCountPerRow, 1);
				// The column comes from the count of existing tiles. With two per row, tile 0 gets
				// X 2, tile 1 gets X 2 + 180 + 2 = 184, and tile 2 starts a new row at X 2.
				if (m_lngTNCount % m_iImageCountPerRow == 0) {
					pLoca.X = m_iPicPadding;
				} else {
					pLoca.X = pnlListView.Controls[m_lngTNCount - 1].Left + m_iFixedTNWidth + m_iPicPadding;
				}
				// The row comes from the tile one row up: with two per row, tile 2 takes tile 0's
				// Top of 2 plus 182, so Y 184; the first row sits at Y 2.
				if (m_lngTNCount < m_iImageCountPerRow) {
					pLoca.Y = m_iPicPadding;
				} else {
					pLoca.Y = pnlListView.Controls[m_lngTNCount - m_iImageCountPerRow].Top + m_iFixedTNHeight + m_iPicPadding;
				}
				// The path passed as the text is what the click handlers later return as the
				// selection; every tile gets the same name.
				this.addControl(pnlListView, tempPrintTemplate, pLoca, new Size(this.m_iFixedTNWidth, this.m_iFixedTNHeight), m_strPrintPageTemplateFile, 0, "test1");
				m_lngTNCount += 1;
				return;
			} catch (Exception e) {
				m_poErrLog.logError(sSubName, e);
			}
		}
		/// <summary>
		/// Stretches the panel over the control and recomputes the column count; tiles already
		/// placed keep their positions. A width of 416 gives (416 - 2) / 182 = 2 per row, and any
		/// width below 184 gives 0.
		/// </summary>
		private void poprttpllst_Resize(object sender, System.EventArgs e) {
			this.pnlListView.Top = 0;
			this.pnlListView.Left = 0;
			this.pnlListView.Height = this.Height;
			this.pnlListView.Width = this.Width;
			this.m_iImageCountPerRow = (this.pnlListView.Width - m_iPicPadding) / (m_iFixedTNWidth + m_iPicPadding);
		}
		//selected the current focused view when dialog get focus
		public	void EnterTNView(object sender, System.EventArgs e) {
			// The index comes from the Tag set by addControl; a sender that isn't a poprttpltn
			// throws here, with no catch.
			m_iCurrentFocusedTNIndex = System.Int32.Parse(((poprttpltn)sender).Tag.ToString()) ;
		}
			//load templates into the listview
		public void loadTemplateInFolder(String strFolderPath) {
			string sSubName = "poprttpllst!loadTemplateInFolder";
			try {
				// Only the folder's top-level files are listed, and each one gets a tile whatever
				// its extension. A missing folder throws here; that is only logged, and no tile is
				// added.
				DirectoryInfo fldr = new DirectoryInfo(strFolderPath);
				FileInfo[] files = fldr.GetFiles();
				foreach (FileInfo Indivifile in files) {
					//Load tne Templates got saved as file in print folder
					// addImage reads this field instead of taking the path, so it has to be set
					// before each call.
					m_strPrintPageTemplateFile = strFolderPath + @"\" + Indivifile.Name;
					if (File.Exists(m_strPrintPageTemplateFile)) {
						addImage("PrintPage");
					}
				}
			} catch (Exception e) {
				m_poErrLog.logError(sSubName, e);
			}
		}
		/// <summary>
		/// Adds a tile for each Frame element whose ImageFile attribute names an existing file
		/// under the application's startup folder; that image path becomes the tile's Text. Reading
		/// stops at the first XML error, keeping the tiles already added, and the reader is closed
		/// in every case.
		/// </summary>
		public void loadTemplateFromXMLFile(string strXMLFile) {
			string sSubName="poprttpllst!loadTemplateFromXMLFile";
			XmlTextReader reader = null;
			try {
				string strFileFullPath = "";
				reader = new XmlTextReader (strXMLFile);
				// With no resolver, external DTDs or entities named in the file are not fetched.
				reader.XmlResolver = null;
				reader.MoveToContent();
				while (reader.Read()) {
					if (reader.NodeType == XmlNodeType.Element
						&&reader.Name == "Frame") {
						// A Frame with no ImageFile attribute has no path and gets no thumbnail.
						strFileFullPath = "";
						// Attribute names are matched in any case.
						while (reader.MoveToNextAttribute()) {
							if(reader.Name.ToUpper() == "NAME") {
								string sName = reader.Value;
							}else if(reader.Name.ToUpper() == "IMAGEFILE") {
								if(reader.Value == "") {
									strFileFullPath = "";
								}else {
									strFileFullPath = Application.StartupPath + @"\" + reader.Value;
								}
							}
						}
						if(File.Exists(strFileFullPath)) {
							m_strPrintPageTemplateFile = strFileFullPath;
							this.addImage("Frame");
						}
					}
				}  
			} catch(Exception e) {
				m_poErrLog.logError(sSubName, e);
			} finally {
				if (reader != null) {
					reader.Close();
				}
			}
		}
		/// <summary>
		/// Adds one tile per Frame element, with no check on any file, and stores its MainColor
		/// attribute in m_strFrameColor. The field isn't reset for each element, so a Frame without
		/// MainColor keeps the previous frame's color, and after the loop the field holds the last
		/// one. The tiles' Text is whatever m_strPrintPageTemplateFile already holds.
		/// </summary>
		public void loadFrameTemplateFromXMLFile(string strXMLFile) {
			string sSubName="poprttpllst!loadFrameTemplateFromXMLFile";
			XmlTextReader reader = null;
			try {
				reader = new XmlTextReader (strXMLFile);
				reader.XmlResolver = null;
				reader.MoveToContent();
				while (reader.Read()) {
					if (reader.NodeType == XmlNodeType.Element
						&&reader.Name == "Frame") {
						while (reader.MoveToNextAttribute()) {
							if(reader.Name.ToUpper() == "NAME") {
								string sName = reader.Value;
							}else if(reader.Name.ToUpper() == "MAINCOLOR") {
								if(reader.Value == "") {
									m_strFrameColor = "";
								}else {
									m_strFrameColor = reader.Value;
								}
							}
						}
						this.addImage("Frame");
					}
				}  
			} catch(Exception e) {
				m_poErrLog.logError(sSubName, e);
			} finally {
				if (reader != null) {
					reader.Close();
				}
			}
		}
		public void clearControl() {
			// Walks from the last index down, so removals during disposal don't shift the indices
			// still to visit; after Clear the next addImage starts again at the top-left with Tag
			// 0.
			for (int i = pnlListView.Controls.Count - 1; i >= 0; i--) {
				pnlListView.Controls[i].Dispose();
			}
			pnlListView.Controls.Clear();
		}
		/// <summary>
		/// Raises the event with the list as sender, so handlers read the path from
		/// m_strTemplateFileSelected; a failed lookup is logged and the event is not raised.
		/// </summary>
		public void OnSelectTemplate(object sender, System.EventArgs e) {
			string sSubName="poprttpllst!OnSelectTemplate";
			try {
				int iCurrentTemplateIndex = System.Int32.Parse(((poprttpltn)sender).Tag.ToString()) ;
				this.m_strTemplateFileSelected=  pnlListView.Controls[iCurrentTemplateIndex].Text;
				if (EvtClickTemplate != null) {
					EvtClickTemplate(this, e);
				}
			} catch (Exception ex) {
				m_poErrLog.logError(sSubName, ex);
			}
		}
		/// <summary>
		/// Works like OnSelectTemplate but raises EvtDoubleClickTemplate.
		/// </summary>
		public void DoubleClickTemplate(object sender, System.EventArgs e) {
			string sSubName="poprttpllst!DoubleClickTemplate";
			try {
				int iCurrentTemplateIndex = System.Int32.Parse(((poprttpltn)sender).Tag.ToString()) ;
				this.m_strTemplateFileSelected=  pnlListView.Controls[iCurrentTemplateIndex].Text;
				if (EvtDoubleClickTemplate != null) {
					EvtDoubleClickTemplate(this, e);
				}
			} catch (Exception ex) {
				m_poErrLog.logError(sSubName, ex);
			}
	   }
	}
}
