/*
 * Provides a scaled, editable on-screen preview of one print page, holding its data in aPrintPage
 * in page units. Loading from template XML or project XML fills aPrintPage, then DrawTemplatePanel
 * fits the page into the available area and creates or repositions one child panel control in
 * pnlMain per PrintPanel. Each child control is linked to its PrintPanel by Name, which holds the
 * panel identity as a string. Clicking a child selects it by index and shows four border pieces,
 * and drags on the child or those pieces move and resize both the control and its PrintPanel,
 * converting pixels back to page units. DrawPrintPage renders the background and panels onto a
 * Graphics for printing, and getXMLFromPageProperty and setPagePropertyFromXML serialize the page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using poPrintUtils;
using poUtils;
using System.Xml;
namespace poprtpage
{
	public class poprtpage : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// ResizePanel refuses any resize that would leave the selected panel narrower or shorter
		/// than this many pixels.
		/// </summary>
		private const int MINIMUMPANELSIZE = 10;
		/// <summary>
		/// DrawPrintPage prints the footer message only when both this flag and m_bInTrialPeriod
		/// are false.
		/// </summary>
		public bool m_bLicensedKey = false;
		public bool m_bInTrialPeriod = false;
		/// <summary>
		/// Set to true by every editing operation in this control and never cleared here, so the
		/// host must reset it after saving.
		/// </summary>
		public bool m_bPageChanged = false;
		/// <summary>
		/// Printed centred in a 100-unit-high band along the bottom of the printed page when the
		/// footer condition in DrawPrintPage holds.
		/// </summary>
		private string m_TrialMessage = "This evaluation version of DranoRen Print is expired. \n Purchase a license from http://www.DranoRen.com to remove this message.";
		poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();

		/// <summary>
		/// Page width times 100, truncated to int, set on each load; for example, a width of 8.5
		/// gives 850. OriginalHeight is derived the same way.
		/// </summary>
		public int OriginalWidth;
		public int OriginalHeight;

		/// <summary>
		/// Panel images whose panel carries an effect have pixels of exactly this colour made
		/// transparent before printing.
		/// </summary>
		private Color TRANSPARENTCOLOR = Color.FromArgb(254,254,254);

		/// <summary>
		/// The page model: page size, paper, orientation, background and the panel collection
		/// aPrintPanelCol, all in page units rather than pixels.
		/// </summary>
		public poPrintUtils.PrintPage aPrintPage = new poPrintUtils.PrintPage();

		/// <summary>
		/// Index into pnlMain.Controls, with -1 meaning no selection. It is an index rather than a
		/// name, so anything that reorders or removes controls can change which control it points
		/// at.
		/// </summary>
		public int iSelectedPanel;
		public Rectangle selectedReac = new Rectangle();

		/// <summary>
		/// Raised by ClickAddImage after the clicked child has been selected, with that child as
		/// the sender.
		/// </summary>
		public delegate void clickAddImage(Object sender);
		public event clickAddImage OnclickAddImage ;

		/// <summary>
		/// Raised with true and the panel type when a child is selected, and with false and an
		/// empty string when the empty page area is clicked.
		/// </summary>
		public delegate void selectPanel(bool bSelected, string strPanelType);
		public event selectPanel OnSelectPanel ;

		/// <summary>
		/// Forwarded from a child's delete request. This control removes nothing itself when it
		/// raises the event.
		/// </summary>
		public delegate void deletePanel();
		public event deletePanel OnDeletePanel ;

		/// <summary>
		/// Page width divided by page height; DrawTemplatePanel and addNewPanel use it to fit the
		/// page into the available area.
		/// </summary>
		public float fPageRatio;
		/// <summary>
		/// Pixels per page unit horizontally; each panel's pixel X position and width are its
		/// page-unit values multiplied by this.
		/// </summary>
		public float fWidthPixelPerIn;
		public float fHeightPixelPerIn;
		/// <summary>
		/// fWidthPixelPerIn divided by 100, passed to every child panel as its zoom factor.
		/// </summary>
		private double dblZoom;

		/// <summary>
		/// The area the page may occupy in pixels. Load and Resize reset it to the control size,
		/// and the fitting step shrinks one side to match the page aspect ratio.
		/// </summary>
		private int m_iMaxWidth;
		private int m_iMaxHeight;
		private Color m_ControlBorderColor;
		private Color m_PanelBorderColor;
		private Color m_PanelBGColor;

		/// <summary>
		/// Color.Empty means no background colour has been chosen; DrawPrintPage fills with the
		/// colour only when it is set and UseBackgroundColor is true.
		/// </summary>
		private Color m_BackgroundColor = Color.Empty;
		/// <summary>
		/// Owned by this control: it is disposed when replaced in addBackground and in Dispose.
		/// </summary>
		private Image m_BackgroundImage = null;

		public System.Windows.Forms.Panel pnlMain;

		/// <summary>
		/// Four separate border pieces form the selection frame around the selected child. Their
		/// resize drags drive ResizePanel.
		/// </summary>
		private poselfra selTop = null;
		private poselfra selBottom = null;
		private poselfra selLeft = null;
		private poselfra selRight = null;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Enables double-buffered user painting, sets the selection to none, and creates the
		/// selection border pieces hidden.
		/// </summary>
		public poprtpage()
		{	
			InitializeComponent();
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);

			iSelectedPanel = -1;
			initActiveBoder();
		}

   /// <summary>
   /// Each pass selects index 0 and removes it through removeSelectedPanel, so the child control
   /// and its PrintPanel entry go together; the background image is then released.
   /// </summary>
   protected override void Dispose( bool disposing )
   {
    for (int i = 0; i < this.pnlMain.Controls.Count; i++) {
     this.iSelectedPanel = 0;
     this.removeSelectedPanel();
    }

    if (this.m_BackgroundImage != null) {
     this.m_BackgroundImage.Dispose();
    }


    if (disposing && components != null)
    {
     components.Dispose();
    }
    base.Dispose(disposing);
   }

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.pnlMain = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.White;
            this.pnlMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlMain.Location = new System.Drawing.Point(24, 24);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(176, 168);
            this.pnlMain.TabIndex = 0;
            this.pnlMain.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlMain_Paint);
            this.pnlMain.Click += new System.EventHandler(this.pnlMain_Click);
            // 
            // poprtpage
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pnlMain);
            this.Name = "poprtpage";
            this.Size = new System.Drawing.Size(240, 224);
            this.Resize += new System.EventHandler(this.poprtpage_Resize);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.poprtpage_Paint);
            this.Load += new System.EventHandler(this.poprtpage_Load);
            this.ResumeLayout(false);

		}

		/// <summary>
		/// Sets the default border and panel colours and takes the current control size as the
		/// available page area until setMaxSize or a resize changes it.
		/// </summary>
		private void poprtpage_Load(object sender, System.EventArgs e)
		{
			m_ControlBorderColor = Color.FromArgb(124,124,124);
			m_PanelBorderColor  = Color.FromArgb(124,124,124);
			m_PanelBGColor = Color.FromArgb(200,200,200);
			m_iMaxWidth = this.Width;
			m_iMaxHeight = this.Height;
		}

		/// <summary>
		/// Only stores the area; it takes effect on the next DrawTemplatePanel or addNewPanel,
		/// which shrink one side to the page aspect ratio.
		/// </summary>
		public void setMaxSize(int MaxPageWidth, int MaxPageHeight)
		{
			m_iMaxWidth = MaxPageWidth;
			m_iMaxHeight = MaxPageHeight;
		}

		/// <summary>
		/// Reads page fields from every Page element and one PrintPanel from every Panel element,
		/// then lays the panels out. A parse error stops the load at that point and is only logged,
		/// leaving whatever was already read.
		/// </summary>
		public void loadTemplateXML(string sXMLFile)
		{
			string strFunction = "poprtpage!loadTemplateXML";

			try
			{
				Graphics g = this.CreateGraphics();
				g.Dispose();
				string sValue;

				XmlDocument xDoc = new XmlDocument();
				// With no resolver set, external DTDs and entities referenced by the file are not
				// fetched.
				xDoc.XmlResolver = null;
				xDoc.Load(sXMLFile);
				// GetElementsByTagName matches at any depth, and element names below are compared
				// upper-cased, so "width" and "Width" are both read. If the file has several Page
				// elements, later values overwrite earlier ones.
				XmlNodeList xNodeList = xDoc.GetElementsByTagName("Page");
				XmlNode xNode;
				for(int i=0; i<xNodeList.Count; i++)
				{
					xNode = xNodeList[i];
					if(xNode.HasChildNodes)
					{
						foreach (XmlNode xN in xNode.ChildNodes)
						{
							sValue = xN.InnerText;
							if(xN.Name.ToUpper() == "NAME")
							{
								aPrintPage.Name = sValue;
							}
							else if(xN.Name.ToUpper() == "PAPERNAME")
							{
								aPrintPage.PaperName = sValue;
							}
							else if(xN.Name.ToUpper() == "UNIT")
							{
								aPrintPage.Unit = sValue;
							}
							else if(xN.Name.ToUpper() == "ORIENTATION")
							{
								aPrintPage.Orientation = sValue;
							}
							else if(xN.Name.ToUpper() == "WIDTH")
							{
								// Invariant culture makes "8.5" parse the same on any locale. The
								// scaled copy gives, for example, OriginalWidth 850.
								aPrintPage.Width = Single.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
								OriginalWidth = (int)(aPrintPage.Width*100);
							}
							else if(xN.Name.ToUpper() == "HEIGHT")
							{
								aPrintPage.Height = Single.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
								OriginalHeight = (int)(aPrintPage.Height*100);
							}
							else if(xN.Name.ToUpper() == "USEBGCOLOR")
							{
								// Boolean.Parse accepts only "True" or "False" in any case; any
								// other text throws and ends the load.
								aPrintPage.UseBackgroundColor = Boolean.Parse(sValue);
							}
							else if(xN.Name.ToUpper() == "BACKGROUNDCOLOR")
							{
								// The colour is stored as a signed ARGB integer.
								aPrintPage.BackgroundColor = Color.FromArgb(int.Parse(sValue));
							}
						}
					}
				}


				xNodeList = xDoc.GetElementsByTagName("Panel");
				for(int i=0; i<xNodeList.Count; i++)
				{
					xNode = xNodeList[i];

					// A Panel element with no children still adds a PrintPanel with that type's
					// default values.
					PrintPanel aPrintPanel = new PrintPanel();
					if (xNode.HasChildNodes)
					{
						foreach (XmlNode xN in xNode.ChildNodes)
						{
							sValue = xN.InnerText;
							if(xN.Name.ToUpper() == "TYPE")
							{
								aPrintPanel.Type = sValue;
							}
							else if(xN.Name.ToUpper() == "XPOS")
							{
								aPrintPanel.XPos = Single.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
							}
							else if(xN.Name.ToUpper() == "YPOS")
							{
								aPrintPanel.YPos = Single.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
							}
							else if(xN.Name.ToUpper() == "WIDTH")
							{
								// Width starts equal to the template default, so a loaded panel
								// first appears at its template size.
								aPrintPanel.DefaultWidth = Single.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
								aPrintPanel.Width = aPrintPanel.DefaultWidth;
							}
							else if(xN.Name.ToUpper() == "HEIGHT")
							{
								aPrintPanel.DefaultHeight = Single.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);	
								aPrintPanel.Height = aPrintPanel.DefaultHeight;
						
							}
						}
					}
					aPrintPage.aPrintPanelCol.Add(aPrintPanel);
				}
				// Builds or updates the child controls for everything now in aPrintPanelCol,
				// including panels that were already present.
				DrawTemplatePanel();				
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Fits the page into the available area, derives the pixel-per-unit scale, then for each
		/// PrintPanel either updates the child control with its identity as Name or creates a new
		/// one. Example: area 400x400 and page 8.5x11 give ratio 0.7727; the area is wider, so the
		/// width becomes 309, the scale becomes 36.35 by 36.36, and the zoom becomes 0.3635.
		/// </summary>
		public void DrawTemplatePanel()
		{			
			string strFunction = "poprtpage!DrawTemplatePanel";

			try
			{				
				int x, y, Width, Height;
				int ix, iy;
				float fDefaultPageRatio;
				string strIdentity = "";
				int iIndex;
				Point aPoint = new Point();
				fPageRatio = aPrintPage.Width / aPrintPage.Height;

				fDefaultPageRatio = (float)m_iMaxWidth/ (float)m_iMaxHeight;
				// When the area is relatively wider than the page, the width is cut to match the
				// height; otherwise the height is cut to match the width.
				if(fDefaultPageRatio > fPageRatio)
				{
					m_iMaxWidth = (int)(m_iMaxHeight * fPageRatio);
				}
				else
				{
					m_iMaxHeight = (int)(m_iMaxWidth / fPageRatio);
				}    

				ix = m_iMaxWidth;
				iy = m_iMaxHeight;

				// Setting the size raises Resize, which copies the new size back into m_iMaxWidth
				// and m_iMaxHeight and stretches pnlMain to fill the control.
				this.Height = iy;
				this.Width = ix;

				fWidthPixelPerIn =  (float)this.Width / aPrintPage.Width;
				fHeightPixelPerIn = (float)this.Height / aPrintPage.Height;

				dblZoom = (double)(fWidthPixelPerIn/100);

				for(int i=0; i<aPrintPage.aPrintPanelCol.Count; i++)
				{   
					// The identity string is the link between the control and its PrintPanel; it
					// is used both as the control Name and as the Tag.
					strIdentity = aPrintPage.aPrintPanelCol.Item(i).intPanelIdentity.ToString();
					x = (int)(fWidthPixelPerIn * aPrintPage.aPrintPanelCol.Item(i).XPos);
					Width = (int)(fWidthPixelPerIn * aPrintPage.aPrintPanelCol.Item(i).Width);
					y = (int)(fHeightPixelPerIn * aPrintPage.aPrintPanelCol.Item(i).YPos);
					Height = (int)(fHeightPixelPerIn * aPrintPage.aPrintPanelCol.Item(i).Height);
					aPoint.X = x;
					aPoint.Y = y;

					iIndex = getPanelIndexByName(strIdentity);
					// For an existing child, only the zoom and geometry are refreshed.
					// fitPanelSizeToImage may then change the size that was just set.
					if(iIndex >= 0)
					{

						((poprtpnl.poprtpnl)this.pnlMain.Controls[iIndex]).dblZoom =  dblZoom;
						this.pnlMain.Controls[iIndex].Location = aPoint;
						this.pnlMain.Controls[iIndex].Size = new Size(Width, Height);
						((poprtpnl.poprtpnl)this.pnlMain.Controls[iIndex]).fitPanelSizeToImage();
					}
					else
					{
						// A new child has all of its events wired to this page, so selection,
						// moves, add-image and delete requests all come back through this control.
						poprtpnl.poprtpnl tempPanel = new poprtpnl.poprtpnl();
						tempPanel.OnPanelMoved +=new poprtpnl.poprtpnl.PanelMoved(this.OnMyPanelMoved);
						tempPanel.OnDoubleClickImage +=new poprtpnl.poprtpnl.doubleClickImage(this.OnMyPanelDoubleClicked);
						tempPanel.OnClickPanel += new poprtpnl.poprtpnl.clickPanel(ClickControl);
						tempPanel.OnMoveChange += new poprtpnl.poprtpnl.moveChange(MovePanel);
						tempPanel.OnclickAddImage += new poprtpnl.poprtpnl.clickAddImage(ClickAddImage);
						tempPanel.OnDeletePanel += new poprtpnl.poprtpnl.deletePanel(DeletePanel);
						tempPanel.Tag = strIdentity;
						tempPanel.dblZoom =  dblZoom;
						tempPanel.m_Type = aPrintPage.aPrintPanelCol.Item(i).Type;
						tempPanel.Size = new System.Drawing.Size(Width, Height);
						// Only "Text" panels get a text editor and only "Image" panels get an
						// image editor, which loads its stored file; any other type gets neither.
						if(tempPanel.m_Type =="Text")
						{
							tempPanel.m_popText = aPrintPage.aPrintPanelCol.Item(i).textEdit;
						}
						else if(tempPanel.m_Type =="Image")
						{
							tempPanel.m_ImageEdit = aPrintPage.aPrintPanelCol.Item(i).imageEdit;
							tempPanel.loadImage(tempPanel.m_ImageEdit.m_strImageFile);
						}
						tempPanel.m_Frame.m_strFrameColor	 = aPrintPage.aPrintPanelCol.Item(i).panelFrame.m_strFrameColor;
						tempPanel.m_Frame.m_strFrameHighlightColor	 = aPrintPage.aPrintPanelCol.Item(i).panelFrame.m_strFrameHighlightColor;
						tempPanel.m_Frame.m_strFrameStyle = aPrintPage.aPrintPanelCol.Item(i).panelFrame.m_strFrameStyle;
						tempPanel.m_Frame.m_intFrameWidth = aPrintPage.aPrintPanelCol.Item(i).panelFrame.m_intFrameWidth;

						// An empty frame style means no frame, so addFrame runs only when a style
						// is present. The panel effect below follows the same rule.
						if(tempPanel.m_Frame.m_strFrameStyle !="")
						{
							tempPanel.m_Frame.m_bFrame = true;
							tempPanel.addFrame();
						}
						else
						{
							tempPanel.m_Frame.m_bFrame = false;
						}


						tempPanel.m_PanelEffect.m_strPanelEffectStyle = aPrintPage.aPrintPanelCol.Item(i).panelEffect.m_strPanelEffectStyle;
						if(tempPanel.m_PanelEffect.m_strPanelEffectStyle !="")
						{
							tempPanel.m_PanelEffect.m_bPanelEffect = true;
							tempPanel.addPanelEffect();
						}
						else
						{
							tempPanel.m_PanelEffect.m_bPanelEffect = false;
						}

						// Name and Tag are both set to the identity here, so getPanelIndexByName
						// can find the control afterwards.
						addControl(tempPanel, aPoint, new System.Drawing.Size(Width, Height),strIdentity, strIdentity);						
					}
					
					// Looked up again so both branches reach the same control to set its scale,
					// because adding a control brings it to the front and changes indices.
					iIndex = getPanelIndexByName(strIdentity);
					((poprtpnl.poprtpnl)this.pnlMain.Controls[iIndex]).fHeightPixelPerIn = fHeightPixelPerIn;
					((poprtpnl.poprtpnl)this.pnlMain.Controls[iIndex]).fWidthPixelPerIn = fWidthPixelPerIn;


				}			
				// Redraws the selection border around the selected child at its new pixel
				// geometry, if a child is selected.
				resetActiveBorder();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Sets the geometry and identifiers of a control, then adds it to pnlMain. BringToFront
		/// moves it to index 0 of Controls, which is the topmost position, so indices of earlier
		/// controls shift up by one.
		/// </summary>
		public void addControl(System.Windows.Forms.Control aControl, System.Drawing.Point Location, System.Drawing.Size Size, string strName, string strTag )
		{
			string strFunction = "poprtpage!addControl";

			try
			{
				aControl.Location = Location;
				aControl.Size = Size;
				aControl.Name = strName;
				aControl.Tag = strTag;
				this.pnlMain.Controls.Add(aControl);
				aControl.BringToFront();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Linear search by Name that returns the first match, or -1 when no control has that name.
		/// </summary>
		private int getPanelIndexByName(string strName)
		{
           	for(int i=0; i<this.pnlMain.Controls.Count; i++)
			{
				if(this.pnlMain.Controls[i].Name==strName)
				{
					return i;
				}

			}
			return -1;
		}


		/// <summary>
		/// Creates a PrintPanel centred on the page, half the page width wide; image panels are
		/// half the page height tall and other types are 1 unit tall. Example: on an 8.5x11 page,
		/// an image panel is 4.25x5.5 at (2.125, 2.75), and a text panel is 4.25x1 at (2.125, 5).
		/// </summary>
		public void addNewPanel(string strPanelType)
		{
			string strFunction = "poprtpage!addNewPanel";

			try
			{
				string strIdentity = "";
				poPrintUtils.PrintPanel aPrintPanel = new poPrintUtils.PrintPanel();
				aPrintPanel.Type = strPanelType;
				if(strPanelType =="Image")
				{
					aPrintPanel.DefaultHeight = aPrintPage.Height / 2;
				}
				else
				{
					aPrintPanel.DefaultHeight = 1;
				}
                aPrintPanel.DefaultWidth = aPrintPage.Width / 2;
				aPrintPanel.Width = aPrintPanel.DefaultWidth;
				aPrintPanel.Height =  aPrintPanel.DefaultHeight;
				aPrintPanel.XPos = (aPrintPage.Width - aPrintPanel.Width) / 2;
				aPrintPanel.YPos = (aPrintPage.Height - aPrintPanel.Height) / 2;
				aPrintPage.aPrintPanelCol.Add(aPrintPanel);
				strIdentity = aPrintPanel.intPanelIdentity.ToString();

				int x, y, Width, Height;
				float fDefaultPageRatio;
				Point aPoint = new Point();
				// Same fitting as DrawTemplatePanel, but the control is not resized here. The
				// scale is taken from the fitted area instead of the control size.
				fPageRatio = aPrintPage.Width / aPrintPage.Height;

				fDefaultPageRatio = (float)m_iMaxWidth/ (float)m_iMaxHeight;
				if(fDefaultPageRatio > fPageRatio)
				{
					m_iMaxWidth = (int)(m_iMaxHeight * fPageRatio);
				}
				else
				{
					m_iMaxHeight = (int)(m_iMaxWidth / fPageRatio);
				}    

				fWidthPixelPerIn =  (float)m_iMaxWidth / aPrintPage.Width;
				fHeightPixelPerIn = (float)m_iMaxHeight / aPrintPage.Height;

				x = (int)(fWidthPixelPerIn * aPrintPanel.XPos);
				Width = (int)(fWidthPixelPerIn * aPrintPanel.Width);
				y = (int)(fHeightPixelPerIn * aPrintPanel.YPos);
				Height = (int)(fHeightPixelPerIn * aPrintPanel.Height);
				aPoint.X = x;
				aPoint.Y = y;
				poprtpnl.poprtpnl tempPanel = new poprtpnl.poprtpnl();
				tempPanel.OnPanelMoved +=new poprtpnl.poprtpnl.PanelMoved(this.OnMyPanelMoved);
				tempPanel.OnDoubleClickImage +=new poprtpnl.poprtpnl.doubleClickImage(this.OnMyPanelDoubleClicked);
				tempPanel.OnClickPanel += new poprtpnl.poprtpnl.clickPanel(this.ClickControl);
				tempPanel.OnMoveChange += new poprtpnl.poprtpnl.moveChange(MovePanel);
				tempPanel.OnclickAddImage += new poprtpnl.poprtpnl.clickAddImage(this.ClickAddImage);
				tempPanel.OnDeletePanel += new poprtpnl.poprtpnl.deletePanel(DeletePanel);
				tempPanel.Tag = this.pnlMain.Controls.Count;
				tempPanel.m_Type = strPanelType;
				dblZoom = (double)(fWidthPixelPerIn/100);
				tempPanel.dblZoom =  dblZoom;

				tempPanel.fHeightPixelPerIn = fHeightPixelPerIn;
				tempPanel.fWidthPixelPerIn = fWidthPixelPerIn;

				// The identity given here replaces the numeric Tag set above, matching the Name
				// and Tag used by DrawTemplatePanel.
				addControl(tempPanel, aPoint, new System.Drawing.Size(Width, Height),strIdentity, strIdentity);
				m_bPageChanged = true;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Does nothing when no valid panel is selected. Otherwise the control Name is converted
		/// back to the identity to remove the PrintPanel, and the control is disposed, which also
		/// removes it from pnlMain.
		/// </summary>
		public void removeSelectedPanel()
		{
			string strFunction = "poprtpage!removeSelectedPanel";

			try
			{
				if(iSelectedPanel < 0 || iSelectedPanel >= this.pnlMain.Controls.Count)
					return;

				// Convert.ToInt32 throws if the Name is not numeric; the error is logged and
				// nothing is removed.
				int iIdentity = Convert.ToInt32(this.pnlMain.Controls[iSelectedPanel].Name);
				aPrintPage.aPrintPanelCol.Remove(iIdentity);
				this.pnlMain.Controls[iSelectedPanel].Dispose();
				iSelectedPanel = -1;
				ActiveBorderVisible(false);
				m_bPageChanged = true;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		public void OnMyPanelMoved()
		{
		}

		/// <summary>
		/// A double-click on a child only marks the page as changed.
		/// </summary>
		public void OnMyPanelDoubleClicked(object sender)
		{
			m_bPageChanged = true;
		}


		/// <summary>
		/// Moves the selected control, not necessarily the sender, by the pixel deltas, shifts the
		/// border with it, and stores the new position in page units. Example: Left 73 at 36.35
		/// pixels per unit gives XPos of about 2.008.
		/// </summary>
		public void MovePanel(object sender, poprtpnl.MoveEventArgs e)
		{
			string strFunction = "poprtpage!MovePanel";

			try
			{
				if(iSelectedPanel < 0 || iSelectedPanel >= this.pnlMain.Controls.Count)
					return;

				moveActiveBorder(e.XChange, e.YChange);

				this.pnlMain.Controls[iSelectedPanel].Left += e.XChange;
				this.pnlMain.Controls[iSelectedPanel].Top += e.YChange;
				int iIdentity = Convert.ToInt32(this.pnlMain.Controls[iSelectedPanel].Name);
				aPrintPage.aPrintPanelCol.ItemByIdentity(iIdentity).XPos = this.pnlMain.Controls[iSelectedPanel].Left / fWidthPixelPerIn;
				aPrintPage.aPrintPanelCol.ItemByIdentity(iIdentity).YPos = this.pnlMain.Controls[iSelectedPanel].Top / fHeightPixelPerIn;
				m_bPageChanged = true;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Acts only when the child reports itself as selected. It records that child's index,
		/// clears the selected flag on every other child, frames the child with the border and
		/// raises OnSelectPanel.
		/// </summary>
		private void ClickControl(object sender, System.EventArgs e)
		{
			string strFunction = "poprtpage!ClickControl";

			try
			{
				poprtpnl.poprtpnl selectedPanel = (poprtpnl.poprtpnl)sender;
				if(!selectedPanel.isSelected)
					return;

				iSelectedPanel = getPanelIndexByName(selectedPanel.Name);
				
				for(int i=0; i<this.pnlMain.Controls.Count; i++)
				{
					if(i == iSelectedPanel)
					{
						((poprtpnl.poprtpnl)this.pnlMain.Controls[i]).isSelected = true;
					}
					else
					{
						((poprtpnl.poprtpnl)this.pnlMain.Controls[i]).isSelected = false;						
					}
				}
				Graphics g = CreateGraphics();
				g.Dispose();

				Rectangle selectRect = new Rectangle();
				// Child locations are in pnlMain coordinates. Resize places pnlMain at (0,0), so
				// they are also correct positions for the border pieces, which belong to this
				// control.
				selectRect.Location = selectedPanel.Location;
				selectRect.Size = selectedPanel.Size;
				showActiveBorder(selectRect);

				if(OnSelectPanel != null)
				{
					OnSelectPanel(true, selectedPanel.m_Type);
				}
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// This method and the other selected-panel operations below index Controls directly, so
		/// without a valid selection the cast or index throws and is only logged.
		/// </summary>
		public void addFrameToSelectedPanel()
		{
			string strFunction = "poprtpage!addFrameToSelectedPanel";

			try
			{
				((poprtpnl.poprtpnl)this.pnlMain.Controls[iSelectedPanel]).addFrameFromTemplate();
				m_bPageChanged = true;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Returns false both when the selected panel has no effect and when the lookup throws.
		/// </summary>
		public bool IsPanelEffectOnSelectedPanel()
		{
			string strFunction = "poprtpage!IsPanelEffectOnSelectedPanel";

			try
			{
				return ((poprtpnl.poprtpnl)this.pnlMain.Controls[iSelectedPanel]).m_PanelEffect.m_bPanelEffect;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
			return false;
		}

		public void addPanelEffectToSelectedPanel()
		{
			string strFunction = "poprtpage!addPanelEffectToSelectedPanel";

			try
			{
			((poprtpnl.poprtpnl)this.pnlMain.Controls[iSelectedPanel]).addPanelEffectFromTemplate();
				m_bPageChanged = true;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		public void editImageTextOfSelectedPanel()
		{
			string strFunction = "poprtpage!editImageTextOfSelectedPanel";

			try
			{
				((poprtpnl.poprtpnl)this.pnlMain.Controls[iSelectedPanel]).editImageText();
				m_bPageChanged = true;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// After the image loads, OnSelectPanel is raised again so the host can refresh its state
		/// for the panel.
		/// </summary>
		public void addImageToSelectedPanel(string strImageFilename)
		{
			string strFunction = "poprtpage!addImageToSelectedPanel";

			try
			{
				((poprtpnl.poprtpnl)this.pnlMain.Controls[iSelectedPanel]).loadImage(strImageFilename);
				if(OnSelectPanel != null)
				{
					OnSelectPanel(true, ((poprtpnl.poprtpnl)this.pnlMain.Controls[iSelectedPanel]).m_Type );
				}
				m_bPageChanged = true;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Selects the clicked child first, so iSelectedPanel points at it before the host handles
		/// OnclickAddImage. If the child does not report itself as selected, the selection is left
		/// unchanged.
		/// </summary>
		private void ClickAddImage(Object sender, System.EventArgs e)
		{
			string strFunction = "poprtpage!ClickAddImage";

			try
			{
				ClickControl(sender, e);
				if(OnclickAddImage != null)
				{
					OnclickAddImage(sender);
				}

			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
			
		}

		private void DeletePanel(Object sender, System.EventArgs e)
		{
			if(OnDeletePanel != null)
			{
				OnDeletePanel();
			}

		}

		private void poprtpage_Paint(object sender, PaintEventArgs e)
		{
		}

		/// <summary>
		/// Runs on every size change, including the ones DrawTemplatePanel makes. It takes the new
		/// size as the available area and stretches pnlMain over the whole control from (0,0).
		/// </summary>
		private void poprtpage_Resize(object sender, System.EventArgs e)
		{
			m_iMaxWidth = this.Width;
			m_iMaxHeight = this.Height;
			pnlMain.Top = 0;
			pnlMain.Left = 0;
			pnlMain.Height = this.Height;
			pnlMain.Width = this.Width;
			pnlMain.Refresh();
		}

		/// <summary>
		/// The border pieces are added to this control rather than to pnlMain, and then brought to
		/// the front, so they draw above pnlMain and its children. ResizeChange drives live
		/// resizing, and MouseUp ends it.
		/// </summary>
		private void initActiveBoder()
		{
			string strFunction = "poprtpage!initActiveBoder";

			try
			{
				selTop = new poselfra();
				selBottom = new poselfra();
				selLeft = new poselfra();
				selRight = new poselfra();
				ActiveBorderVisible(false);
				this.Controls.Add(selTop);
				this.Controls.Add(this.selBottom);
				this.Controls.Add(this.selLeft);
				this.Controls.Add(this.selRight);

				selTop.OnResizeChange +=new poselfra.resizeChange(ResizePanel);
				selBottom.OnResizeChange +=new poselfra.resizeChange(ResizePanel);
				selLeft.OnResizeChange +=new poselfra.resizeChange(ResizePanel);
				selRight.OnResizeChange +=new poselfra.resizeChange(ResizePanel);

				selTop.MouseUp +=new MouseEventHandler(FinishResize);
				selBottom.MouseUp +=new MouseEventHandler(FinishResize);
				selLeft.MouseUp +=new MouseEventHandler(FinishResize);
				selRight.MouseUp +=new MouseEventHandler(FinishResize);

				selTop.BringToFront();
				selBottom.BringToFront();
				selLeft.BringToFront();
				selRight.BringToFront();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}

		}

		/// <summary>
		/// Each piece is sized with drawFrame and then placed around rect. Example: with rect
		/// (50,60,100,80) and an m_iFrameBorderFixed of 5, the left piece goes to (45,55), the
		/// right to (150,55), the top to (50,55) and the bottom to (50,140).
		/// </summary>
		private void showActiveBorder(Rectangle rect)
		{
			// The border pieces are redrawn and moved, then shown together. They are not hidden first:
			// under Mono, hiding the piece being dragged ends the drag.
			selLeft.FrameType = "Left";
			selLeft.drawFrame(rect.Height);
			selLeft.Left = rect.Left - selLeft.m_iFrameBorderFixed;
			selLeft.Top = rect.Top - selLeft.m_iFrameBorderFixed;

			selRight.FrameType = "Right";
			selRight.drawFrame(rect.Height);
			selRight.Left = rect.Left + rect.Width;
			selRight.Top = rect.Top - selRight.m_iFrameBorderFixed;

			selTop.FrameType = "Top"; 
			selTop.drawFrame(rect.Width);
			selTop.Left = rect.Left;
			selTop.Top = rect.Top - selTop.m_iFrameBorderFixed;

			selBottom.FrameType = "Bottom"; 
			selBottom.drawFrame(rect.Width);
			selBottom.Left = rect.Left;
			selBottom.Top = rect.Top + rect.Height;

			ActiveBorderVisible(true);
		}

		/// <summary>
		/// Shifts all four pieces by the same pixel deltas so the frame follows a dragged panel
		/// without being redrawn.
		/// </summary>
		private void moveActiveBorder(int XChange, int YChange)
		{
			selLeft.Left += XChange;
			selLeft.Top += YChange;
			selRight.Left += XChange;
			selRight.Top += YChange;
			selTop.Left += XChange;
			selTop.Top += YChange;
			selBottom.Left += XChange;
			selBottom.Top += YChange;
		}

		/// <summary>
		/// When a valid panel is selected, focus goes to it so that it receives keyboard input.
		/// </summary>
		private void ActiveBorderVisible(bool bVisible)
		{
			selLeft.Visible = bVisible;
			selRight.Visible = bVisible;
			selTop.Visible = bVisible;
			selBottom.Visible = bVisible;
			if(iSelectedPanel < 0 || iSelectedPanel >= this.pnlMain.Controls.Count)
				return;

			((poprtpnl.poprtpnl)this.pnlMain.Controls[iSelectedPanel]).Focus();


		}

		/// <summary>
		/// A click on the empty page area clears the selection, hides the border, clears every
		/// child's selected flag and tells the host that nothing is selected.
		/// </summary>
		private void pnlMain_Click(object sender, System.EventArgs e)
		{
			string strFunction = "poprtpage!pnlMain_Click";

			try
			{
				ActiveBorderVisible(false);
				iSelectedPanel = -1;
				for(int i=0; i<this.pnlMain.Controls.Count; i++)
				{
					((poprtpnl.poprtpnl)this.pnlMain.Controls[i]).isSelected = false;
				}
				if(OnSelectPanel != null)
				{
					OnSelectPanel(false, "");
				}
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Applies a border-piece drag to the selected panel. The direction string chooses which
		/// edges move: "SE" moves the left edge and the bottom; "NW" moves the top and the width;
		/// "N", "NE" and "E" move the left and top edges; "S", "SW" and "W" grow or shrink the
		/// width and height from the fixed top-left. Example: with "N", deltas (0,-10) and rect
		/// (50,60,100,80), the rect becomes (50,50,100,90).
		/// </summary>
		private void ResizePanel(object sender, ResizeEventArgs e)
		{
			string strFunction = "poprtpage!ResizePanel";

			try
			{
				if(iSelectedPanel < 0 || iSelectedPanel >= this.pnlMain.Controls.Count)
					return;

				int iXChange = e.XChange;
				int iYChange = e.YChange;


				// A zero delta only ends the sender's resize state.
				if(iXChange == 0 && iYChange == 0)
				{
					((poselfra)sender).isInResizing = false;
					return;
				}
				Rectangle rctPanel = new Rectangle();
				rctPanel.Size = this.pnlMain.Controls[iSelectedPanel].Size;
				rctPanel.Location = this.pnlMain.Controls[iSelectedPanel].Location;

				poselfra selectedFrame = (poselfra)sender;
				string strResizeDirection = selectedFrame.ResizeDirection;
				if(strResizeDirection == "SE")
				{
					rctPanel.X = rctPanel.X + iXChange;
					rctPanel.Width = rctPanel.Width - iXChange;
					rctPanel.Height = rctPanel.Height + iYChange;
				}
				else if(strResizeDirection == "NW")
				{
					rctPanel.Y = rctPanel.Y + iYChange;
					rctPanel.Width = rctPanel.Width + iXChange;
					rctPanel.Height = rctPanel.Height - iYChange;
				}
				else if(strResizeDirection == "N" || strResizeDirection == "NE" || strResizeDirection == "E" )
				{
					rctPanel.X = rctPanel.X + iXChange;
					rctPanel.Y = rctPanel.Y + iYChange;
					rctPanel.Width = rctPanel.Width - iXChange;
					rctPanel.Height = rctPanel.Height - iYChange;
				}
				else if(strResizeDirection == "S" || strResizeDirection == "SW" || strResizeDirection == "W" )
				{
					rctPanel.Width = rctPanel.Width + iXChange;
					rctPanel.Height = rctPanel.Height + iYChange;
				}

				// Results under the minimum size are dropped, leaving the panel unchanged. The
				// resize state is still cleared and the page is still marked changed.
				if(rctPanel.Width >= MINIMUMPANELSIZE && rctPanel.Height >= MINIMUMPANELSIZE)
				{
					this.pnlMain.Controls[iSelectedPanel].Location = rctPanel.Location;
					this.pnlMain.Controls[iSelectedPanel].Size = rctPanel.Size;
						
					int iIdentity = Convert.ToInt32(this.pnlMain.Controls[iSelectedPanel].Name);
					// Converts the accepted pixel rectangle back to page units so the model
					// matches what is on screen.
					aPrintPage.aPrintPanelCol.ItemByIdentity(iIdentity).XPos = rctPanel.Left / fWidthPixelPerIn;
					aPrintPage.aPrintPanelCol.ItemByIdentity(iIdentity).YPos = rctPanel.Top / fHeightPixelPerIn;
					aPrintPage.aPrintPanelCol.ItemByIdentity(iIdentity).Width = rctPanel.Width / fWidthPixelPerIn;
					aPrintPage.aPrintPanelCol.ItemByIdentity(iIdentity).Height = rctPanel.Height / fHeightPixelPerIn;
					showActiveBorder(rctPanel);
				}
				selectedFrame.isInResizing = false;
				m_bPageChanged = true;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}


		/// <summary>
		/// On mouse-up, the selected panel may adjust its size to its image through
		/// fitPanelSizeToImage, and the border is then redrawn around the final size.
		/// </summary>
		public void FinishResize(object sender, MouseEventArgs e)
		{
			string strFunction = "poprtpage!FinishResize";

			try
			{
				if(iSelectedPanel < 0 || iSelectedPanel >= this.pnlMain.Controls.Count)
					return;

				((poprtpnl.poprtpnl)this.pnlMain.Controls[iSelectedPanel]).fitPanelSizeToImage();
				resetActiveBorder();
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		public void resetActiveBorder()
		{
			string strFunction = "poprtpage!resetActiveBorder";

			try
			{
				if(iSelectedPanel < 0 || iSelectedPanel >= this.pnlMain.Controls.Count)
					return;
				Rectangle rctPanel = new Rectangle();
				rctPanel.Size = this.pnlMain.Controls[iSelectedPanel].Size;
				rctPanel.Location = this.pnlMain.Controls[iSelectedPanel].Location;
				showActiveBorder(rctPanel);
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}

		}

		/// <summary>
		/// Prints the page: every pixel value is multiplied by the printable-area ratio and by 100,
		/// then divided by the pixel-per-unit scale. Example: a width of 309 pixels at 36.35 pixels
		/// per unit with ratio 1 gives 850. The background is drawn first, then the panels, then
		/// the footer message if it applies.
		/// </summary>
		public void DrawPrintPage(System.Drawing.Graphics g, double dblPrintableAreaRatioX, double dblPrintableAreaRatioY, bool bShrinkImageSize)
		{
			string strFunction = "poprtpage!DrawPrintPage";

			try
			{								
				int x, y, Width, Height;
				Width = this.Width;
				Height = this.Height;
				x = 0;
				y =0;
				Width = (int)(dblPrintableAreaRatioX * Width * 100 / fWidthPixelPerIn);
				Height = (int)(dblPrintableAreaRatioY * Height * 100 / fHeightPixelPerIn);
				x = (int)(dblPrintableAreaRatioX * x * 100 / fWidthPixelPerIn);
				y = (int)(dblPrintableAreaRatioY * y * 100 / fHeightPixelPerIn);
				bool bPanelEffect = false;
				Image oPanelImage;
				Rectangle rect = new Rectangle(0,0,Width, Height);
				RectangleF srcRect;

				// A set background colour takes precedence; otherwise a background image, if
				// present, is stretched over the whole page.
				if(aPrintPage.UseBackgroundColor && m_BackgroundColor != Color.Empty)
				{
					SolidBrush aSolidBrush = new SolidBrush(m_BackgroundColor);
					g.FillRectangle(aSolidBrush, rect);
					aSolidBrush.Dispose();
				}
				else if(m_BackgroundImage != null)
				{
					srcRect = new Rectangle(0,0,m_BackgroundImage.Width, m_BackgroundImage.Height);            
					g.DrawImage(m_BackgroundImage, rect, srcRect, GraphicsUnit.Pixel);
				}

				// Index 0 is the topmost control, so panels are drawn from the last index down to
				// 0 to reproduce the on-screen stacking.
				int iStartPanelIndex = this.pnlMain.Controls.Count-1;
				for(int i=iStartPanelIndex; i>=0; i--)
				{
					Width = this.pnlMain.Controls[i].Width;
					Height = this.pnlMain.Controls[i].Height;
					x = this.pnlMain.Controls[i].Left;
					y = this.pnlMain.Controls[i].Top;
					Width = (int)(dblPrintableAreaRatioX * Width * 100 / fWidthPixelPerIn);
					Height = (int)(dblPrintableAreaRatioY * Height * 100 / fHeightPixelPerIn);
					x = (int)(dblPrintableAreaRatioX * x * 100 / fWidthPixelPerIn);
					y = (int)(dblPrintableAreaRatioY * y * 100 / fHeightPixelPerIn);
					rect = new Rectangle(x,y,Width, Height); 
					if(((poprtpnl.poprtpnl)this.pnlMain.Controls[i]).m_Type =="Text")
					{						
						((poprtpnl.poprtpnl)this.pnlMain.Controls[i]).m_popText.drawText(g, rect, 1);
					}
					else
					{

						bPanelEffect = ((poprtpnl.poprtpnl)this.pnlMain.Controls[i]).m_PanelEffect.m_bPanelEffect;

						// Image panels are rendered at the print size. The result is copied into a
						// Bitmap so MakeTransparent can be applied, and both images are disposed
						// after drawing.
						oPanelImage = ((poprtpnl.poprtpnl)this.pnlMain.Controls[i]).getPanelImageForPrint(Width, Height, bShrinkImageSize);
						if(oPanelImage != null)
						{
							srcRect = new Rectangle(0,0,oPanelImage.Width, oPanelImage.Height);
							Bitmap tmpBitmap = new Bitmap(oPanelImage);
							if(bPanelEffect)
							{
								tmpBitmap.MakeTransparent(TRANSPARENTCOLOR);
							}
							g.DrawImage(tmpBitmap, rect, srcRect, GraphicsUnit.Pixel);
							oPanelImage.Dispose();
							tmpBitmap.Dispose();
						}
					}
					
				}

				// The message goes in a 100-unit-high band spanning the printed page width, ending
				// at the bottom of the page.
				if(!m_bLicensedKey && !m_bInTrialPeriod)
				{
					Height = 100;
					Width = (int)(dblPrintableAreaRatioX * this.Width * 100 / fWidthPixelPerIn);
					x = 0;
					y = (int)(dblPrintableAreaRatioY * this.Height * 100 / fHeightPixelPerIn) - Height;					
					rect = new Rectangle(x,y,Width, Height); 

					StringFormat sf = new StringFormat();
					sf.Alignment = StringAlignment.Center;
					Font f = new Font("Arial", 12, FontStyle.Regular);
					SolidBrush sb = new SolidBrush(Color.Black);
					g.DrawString(m_TrialMessage, f, sb, rect, sf);

				}
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Lets the user choose a background in a dialog. A chosen image file replaces any colour;
		/// otherwise the chosen colour is used and any image is dropped. The page is marked changed
		/// even when the dialog is cancelled.
		/// </summary>
		public void addBackground()
		{
			string strFunction = "poprtpage!addBackground";

			try
			{
				string sImageFile;

				SelectBackground aSelectBackgroundDialog = new SelectBackground();
				aSelectBackgroundDialog.m_BGColor = this.pnlMain.BackColor;
				aSelectBackgroundDialog.m_strPaperName = aPrintPage.PaperName;
				aSelectBackgroundDialog.m_strPaperOrientation = aPrintPage.Orientation;
				aSelectBackgroundDialog.loadTemplateImageFiles();
				if(aSelectBackgroundDialog.ShowDialog() == DialogResult.OK)
				{
					sImageFile = aSelectBackgroundDialog.m_BackgroundImageFile;
					// Disposed once the new image or colour has taken its place.
					Image imgOld = m_BackgroundImage;

					if ((sImageFile != "") && (sImageFile != null))
					{
						m_BackgroundImage = Image.FromFile(sImageFile);
						m_BackgroundColor = Color.Empty;
						aPrintPage.UseBackgroundColor = false;
						aPrintPage.BackgroundImage = m_BackgroundImage;
					}
					else
					{
						m_BackgroundImage = null;
						m_BackgroundColor = aSelectBackgroundDialog.m_BGColor;
						this.pnlMain.BackColor = m_BackgroundColor;
						aPrintPage.UseBackgroundColor = true;
						aPrintPage.BackgroundColor = m_BackgroundColor;
						aPrintPage.BackgroundImage = null;
					}
					if (imgOld != null)
						imgOld.Dispose();
					this.Refresh();
				}
				
				aSelectBackgroundDialog.Dispose();
				m_bPageChanged = true;
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}

		}

		/// <summary>
		/// Saves each image panel under strPageName plus an underscore and its Controls index plus
		/// 1, so the topmost panel is numbered 1.
		/// </summary>
		public void savePanelImage(string strProjectFileName , string strPageName)
		{
			string strFunction = "poprtpage!savePanelImage";

			try
			{
				string strPanelName = "";
				poprtpnl.poprtpnl tempPanel;
				for(int i= this.pnlMain.Controls.Count-1; i>=0; i --)
				{
					tempPanel = (poprtpnl.poprtpnl)this.pnlMain.Controls[i];
					if(tempPanel.m_Type == "Image")
					{
						strPanelName = strPageName.ToString() + "_" + (i+1).ToString();
						tempPanel.savePanelImage(strProjectFileName, strPanelName);
					}
				}
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Clears the stored source file path of every image panel, leaving the loaded images in
		/// place.
		/// </summary>
		public void removePanelImageLink()
		{
			string strFunction = "poprtpage!removePanelImageLink";

			try
			{
				poprtpnl.poprtpnl tempPanel;
				for(int i= this.pnlMain.Controls.Count-1; i>=0; i --)
				{
					tempPanel = (poprtpnl.poprtpnl)this.pnlMain.Controls[i];
					if(tempPanel.m_Type == "Image")
					{
						tempPanel.m_ImageEdit.m_strImageFile = "";
					}
				}
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Writes the page fields as child elements of a Page root, then appends the panels from
		/// the last index to index 0. On reload, panels are added in document order and each is
		/// brought to the front, which restores the same stacking.
		/// </summary>
		public System.Xml.XmlDocument getXMLFromPageProperty()
		{
			XmlDocument xmlDoc = new XmlDocument();

			xmlDoc.LoadXml("<Page></Page>");
			XmlElement rootPage = xmlDoc.DocumentElement;

			addXmlChildElement(xmlDoc, rootPage, "PaperName", aPrintPage.PaperName.ToString());                 
			addXmlChildElement(xmlDoc, rootPage, "Name", aPrintPage.Name.ToString());                 
			addXmlChildElement(xmlDoc, rootPage, "Unit", aPrintPage.Unit.ToString());                 
			addXmlChildElement(xmlDoc, rootPage, "Width", aPrintPage.Width.ToString(System.Globalization.CultureInfo.InvariantCulture));                 
			addXmlChildElement(xmlDoc, rootPage, "Height", aPrintPage.Height.ToString(System.Globalization.CultureInfo.InvariantCulture));                 
			addXmlChildElement(xmlDoc, rootPage, "Orientation", aPrintPage.Orientation.ToString());                 
			addXmlChildElement(xmlDoc, rootPage, "UseBGColor", aPrintPage.UseBackgroundColor.ToString());                 
			// ToArgb gives a signed integer, which the loaders read back with int.Parse.
			addXmlChildElement(xmlDoc, rootPage, "BackgroundColor", (aPrintPage.BackgroundColor.ToArgb()).ToString());
			addXmlChildElement(xmlDoc, rootPage, "BackgroundImage", aPrintPage.strBackgroundImageFile.ToString());                 

			XmlElement xmlElement;
			for(int i= this.pnlMain.Controls.Count-1; i>=0; i --)
			{
				xmlElement = ((poprtpnl.poprtpnl)this.pnlMain.Controls[i]).getXMLFromPanelProperty(xmlDoc);
				rootPage.AppendChild(xmlElement);                 
			}

			return xmlDoc;
		}

		/// <summary>
		/// Adds one element with text content under Root; a failure is logged and that element is
		/// left out.
		/// </summary>
		private void addXmlChildElement(XmlDocument xmlDoc, XmlElement Root, string strName, string strValue)
		{
			string strFunction = "poprtpage!addXmlChildElement";

			try
			{
				XmlElement xmlChildElement = xmlDoc.CreateElement(strName);
				xmlChildElement.InnerText = strValue;
				Root.AppendChild(xmlChildElement);
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}

		}


		/// <summary>
		/// Reads page fields from the first matching descendant of rootPage and adds one PrintPanel
		/// per Panel element found at any depth, then lays them out. A missing Width, Height or
		/// UseBGColor value makes Parse throw, which ends the load at that point. Background colour
		/// and image are applied after layout.
		/// </summary>
		public void setPagePropertyFromXML(XmlElement rootPage, string strFileName)
		{
			string strFunction = "poprtpage!setPagePropertyFromXML";

			try
			{
				aPrintPage.PaperName = getValueByTagNameFromXML(rootPage, "PaperName");
				aPrintPage.Name = getValueByTagNameFromXML(rootPage, "Name");
				aPrintPage.Unit = getValueByTagNameFromXML(rootPage, "Unit");
				aPrintPage.Orientation = getValueByTagNameFromXML(rootPage, "Orientation");
				aPrintPage.Width = Single.Parse(getValueByTagNameFromXML(rootPage, "Width"), System.Globalization.CultureInfo.InvariantCulture);
				OriginalWidth = (int)(aPrintPage.Width*100);
				aPrintPage.Height = Single.Parse(getValueByTagNameFromXML(rootPage, "Height"), System.Globalization.CultureInfo.InvariantCulture);
				OriginalHeight = (int)(aPrintPage.Height*100);
				aPrintPage.UseBackgroundColor = Boolean.Parse(getValueByTagNameFromXML(rootPage, "UseBGColor"));
				string strTemp = getValueByTagNameFromXML(rootPage, "BackgroundColor");
				// A missing background colour falls back to white.
				if(strTemp == "")
				{
					aPrintPage.BackgroundColor = Color.White;
				}
				else
				{
					aPrintPage.BackgroundColor = Color.FromArgb(int.Parse(strTemp));
				}

				aPrintPage.strBackgroundImageFile = getValueByTagNameFromXML(rootPage, "BackgroundImage");

				XmlElement xmlElement;
				XmlNodeList xmlNodeList = rootPage.GetElementsByTagName("Panel");
				for(int i=0; i<xmlNodeList.Count; i++)
				{
					xmlElement = (XmlElement)xmlNodeList[i];                   
					poPrintUtils.PrintPanel aPrintPanel = new poPrintUtils.PrintPanel();
					aPrintPanel.setPanelPropertyFromXML(xmlElement, strFileName);
					aPrintPage.aPrintPanelCol.Add(aPrintPanel);
				}
				DrawTemplatePanel();
				if(aPrintPage.UseBackgroundColor)
				{
					m_BackgroundColor = aPrintPage.BackgroundColor;
					this.pnlMain.BackColor = m_BackgroundColor;
					m_BackgroundImage = null;
					aPrintPage.UseBackgroundColor = true;
					aPrintPage.BackgroundImage = m_BackgroundImage;
				}
				else
				{
					if(aPrintPage.strBackgroundImageFile != "")
					{
						string strFilePath = getFilePathFromName(strFileName);
						// The stored background image path is relative to the folder of
						// strFileName. getFilePathFromName supplies that folder with a trailing
						// backslash, which GDI+ under Mono only takes as the folder separator once replaced.
						m_BackgroundImage = Image.FromFile((strFilePath+aPrintPage.strBackgroundImageFile).Replace('\\', System.IO.Path.DirectorySeparatorChar));
						m_BackgroundColor = Color.White;
						this.pnlMain.BackColor = m_BackgroundColor;
						aPrintPage.UseBackgroundColor = false;
						aPrintPage.BackgroundImage = m_BackgroundImage;
					}
				}
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Returns everything up to and including the last backslash. For example, "C:\proj\a.xml"
		/// gives "C:\proj\". A path that starts with a backslash stops the loop at once and gives
		/// an empty string.
		/// </summary>
		private string getFilePathFromName(string sFile)
		{
			string strFunction = "poprtpage!getFilePathFromName";

			string sPath = "";
			try
			{
				int i = sFile.IndexOf("\\");
				while(i > 0)
				{
					sPath = sPath + sFile.Substring(0, i) + "\\";
					sFile =  sFile.Substring(i+1, sFile.Length-i-1);
					i =  sFile.IndexOf("\\");
				}

				return sPath;

			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
				return "";
			}

		}

		/// <summary>
		/// Saves the background image next to the project file and records a path relative to the
		/// project folder. Example: for "C:\work\album.prj" and page "p1", the image is saved to
		/// "C:\work\album_images\bg_p1.jpg" and "album_images\bg_p1.jpg" is stored. Without a
		/// background image nothing happens.
		/// </summary>
		public void savePageBackgroundImage(string strProjectFileName , string strPageName)
		{
			string strFunction = "poprtpage!savePageBackgroundImage";

			try
			{

				string sFilePath = "";
				string sFileName = "";
				string sFileExt = "";
				string strFullImagesPath = "";

				if((aPrintPage.BackgroundImage == null))
					return;

				seperateFilePath(strProjectFileName, ref sFilePath, ref sFileName, ref sFileExt);
				strFullImagesPath = sFileName + "_images\\"; 


				string strImageFile = strFullImagesPath + "bg_" + strPageName + ".jpg";
				System.IO.Directory.CreateDirectory(sFilePath+strFullImagesPath);
				aPrintPage.strBackgroundImageFile = strImageFile;
				saveBackgroundImageFile(sFilePath+strImageFile);
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		/// <summary>
		/// Splits sFile at backslashes into a folder that keeps its trailing backslash, a name up
		/// to the first dot, and the rest as the extension. For example, "a.b.c" gives the name "a"
		/// and the extension "b.c". Without a dot, the extension is left as passed in. On an
		/// exception it returns false, and the values may be partly set.
		/// </summary>
		private bool seperateFilePath(string sFile, ref string sPath, ref string sFileName, ref string sFileExt)
		{
			try
			{
				sPath = "";

				int i = sFile.IndexOf("\\");
				while(i > 0)
				{
					sPath = sPath + sFile.Substring(0, i+1);
					sFile =  sFile.Substring(i+1, sFile.Length-i-1);
					i =  sFile.IndexOf("\\");
				}

				i = sFile.IndexOf(".");
				if(i > 0)
				{
					sFileName = sFile.Substring(0, i);
					sFileExt =  sFile.Substring(i+1, sFile.Length-i-1);
				}
				else
				{
					sFileName = sFile;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Backslashes are replaced by the platform separator so that the path saves correctly
		/// under Mono as well.
		/// </summary>
		private void saveBackgroundImageFile(string strImageFile)
		{
			string strFunction = "poprtpage!saveBackgroundImageFile";

			try
			{
				if(aPrintPage.BackgroundImage != null)
				{
					aPrintPage.BackgroundImage.Save(strImageFile.Replace('\\', System.IO.Path.DirectorySeparatorChar));
				}
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strFunction, ex);
			}
		}

		private string getValueByTagNameFromXML(XmlElement elem, string strTagName)
		{
			XmlNodeList list = elem.GetElementsByTagName(strTagName);
			// Returns the InnerText of the first matching descendant at any depth, or an empty
			// string when there is none. Page-level values are found first because they are
			// written before any Panel element.
			for(int i=0; i<list.Count; i++)
				return list[i].InnerText;
			return "";
		}
		/// <summary>
		/// Returns false when no panel is selected; otherwise it asks the selected panel.
		/// </summary>
		public bool ExistingSelectedPanelImage()
		{
			if(iSelectedPanel < 0 || iSelectedPanel >= this.pnlMain.Controls.Count)
                return false;
			return ((poprtpnl.poprtpnl)this.pnlMain.Controls[iSelectedPanel]).ExistingSelectedPanelImage();
		}

		/// <summary>
		/// Only a background image needs custom painting; a background colour is shown through
		/// pnlMain.BackColor. The image is stretched to fill pnlMain.
		/// </summary>
		private void pnlMain_Paint(object sender, PaintEventArgs e)
		{
			// draw background image
			if(m_BackgroundImage != null)
			{
				Graphics g = e.Graphics;
				g.SetClip(e.ClipRectangle);
				Rectangle srcRect = new Rectangle(0,0,m_BackgroundImage.Width, m_BackgroundImage.Height); 
				Rectangle destRect = new Rectangle(0,0,this.pnlMain.Width, this.pnlMain.Height);
				g.DrawImage(m_BackgroundImage, destRect, srcRect, GraphicsUnit.Pixel);
			}
		}
	}
}
