/*
 * Draws one template tile: it reads a page layout from XML into a PrintPage and paints a scaled
 * preview whose size it sets itself. loadTemplateFile records the path and, for the PrintPage
 * type, calls loadTemplateXML. That method fills in the page's size, orientation, name, colors and
 * panel list, and can load a thumbnail image from the XML's folder. On each paint the handler
 * picks a drawing method from m_Type and m_strTemplateType: scaled panel rectangles for Standard
 * pages, the thumbnail for other page types, or the frame bitmap for other tile types; it then
 * draws a border. Entering and leaving focus switch the background to a highlight color and back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml;

namespace poPrintUtils
{
	/// <summary>
	/// Summary description for poprttpltn.
	/// </summary>

	public class poprttpltn : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Longest side of the preview in pixels; every draw method fits the tile to it.
		/// </summary>
		const Int32 m_iMaxSize = 160;
		poUtils.poErrLog m_poErrLog = new  poUtils.poErrLog();

		private System.Windows.Forms.Label lblPageName;
		private System.Windows.Forms.ImageList imglstTemplateImage;
		private System.ComponentModel.IContainer components;

		public string m_Type;
		public string	m_strTemplateType="Standard";
		/// <summary>
		/// Drawn stretched over the whole tile by DrawTemplateFrame when m_Type is Frame.
		/// </summary>
		public System.Drawing.Bitmap m_bmpFrame;
		/// <summary>
		/// Owned by the tile: loadTemplateXML disposes a copy before replacing it, and Dispose
		/// frees the last one.
		/// </summary>
		public System.Drawing.Image m_imgDesignerThumbnail; 
		/// <summary>
		/// There is one page object per thumbnail. loadTemplateXML replaces its panels with the
		/// file's.
		/// </summary>
		PrintPage aPrintPage = new  PrintPage();
		public poprttpltn()
		{
			// This call is required by the Windows.Forms Designer.
			
			InitializeComponent();

			this.SetStyle(ControlStyles.DoubleBuffer,true);
			this.SetStyle(ControlStyles.UserPaint,true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			// Paint sizes the tile to its page; the whole tile is painted again at the new size.
			this.SetStyle(ControlStyles.ResizeRedraw,true);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(m_imgDesignerThumbnail != null)
				{
					m_imgDesignerThumbnail.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(poPrintUtils.poprttpltn));
			this.lblPageName = new System.Windows.Forms.Label();
			this.imglstTemplateImage = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// lblPageName
			// 
			this.lblPageName.BackColor = System.Drawing.Color.White;
			this.lblPageName.Location = new System.Drawing.Point(16, 104);
			this.lblPageName.Name = "lblPageName";
			this.lblPageName.Size = new System.Drawing.Size(96, 18);
			this.lblPageName.TabIndex = 0;
			this.lblPageName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblPageName.Click += new System.EventHandler(this.lblPageName_Click);
			// 
			// imglstTemplateImage
			// 
			this.imglstTemplateImage.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imglstTemplateImage.ImageSize = new System.Drawing.Size(150, 112);
			this.imglstTemplateImage.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglstTemplateImage.ImageStream")));
			this.imglstTemplateImage.Images.Add(((System.Drawing.Image)(resources.GetObject("imglstTemplateImage.Image"))));
			this.imglstTemplateImage.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// poprttpltn
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.lblPageName);
			this.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Name = "poprttpltn";
			this.Size = new System.Drawing.Size(136, 144);
			this.Load += new System.EventHandler(this.poprttpltn_Load);
			this.Enter += new System.EventHandler(this.poprttpltn_Enter);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.poprttpltn_Paint);
			this.Leave += new System.EventHandler(this.poprttpltn_Leave);
			this.ResumeLayout(false);

		}
		#endregion
		private	System.Drawing.Color m_ControlBorderColor;
		private	System.Drawing.Color m_ControlHighlightColor;
		private	System.Drawing.Color m_PanelBorderColor;
		private	System.Drawing.Color m_PanelBGColor;

		/// <summary>
		/// Panel and control borders share one grey; DrawTemplateRectangle fills non-image panels
		/// with the light grey.
		/// </summary>
		private void poprttpltn_Load(object sender, System.EventArgs e) {
			m_ControlBorderColor = Color.FromArgb(124,124,124);
			m_ControlHighlightColor = Color.FromArgb(99,117,214);
			m_PanelBorderColor = Color.FromArgb(124,124,124);
			m_PanelBGColor = Color.FromArgb(239,239,239); 
		}
		/// <summary>
		/// Paint skips the preview when this is empty.
		/// </summary>
		public String m_FileName;
		/// <summary>
		/// An empty path is recorded but nothing is loaded. Only the PrintPage type parses the
		/// file; any other type just keeps the name.
		/// </summary>
		public void loadTemplateFile(string sFile) {
			string sSubName="poprttpltn!loadTemplateFile";
			try {
				m_FileName = sFile;
				if(m_FileName == "") {
					return;
				}
				if(m_Type == "PrintPage") {
					loadTemplateXML(sFile);
				}
			} catch(Exception e) {
				m_poErrLog.logError(sSubName, e);
			}
		}
		/// <summary>
		/// Fills aPrintPage from the file's Page and Panel elements; a missing file returns with
		/// nothing changed. Child element names match in any case, and if there are several Page
		/// elements, later values overwrite earlier ones.
		/// </summary>
		public void loadTemplateXML(string sXMLFile) {
			string sSubName="poprttpltn!loadTemplateXML";
			try {
				if(!System.IO.File.Exists(sXMLFile)) {  
					return;
				}
				string		sValue;
				string		sFullImagePath="", strImageNamePart="";
				PrintPanel	aPrintPanel; 

				System.Xml.XmlDocument xmlDoc=new System.Xml.XmlDocument();		
				// External DTDs and entities are not fetched.
				xmlDoc.XmlResolver = null;
				xmlDoc.Load(sXMLFile);
				System.Xml.XmlNodeList xmlNodeList=xmlDoc.GetElementsByTagName("Page");
				System.Xml.XmlNode xmlNode;
				for(int i=0;i<xmlNodeList.Count;i++) {
					xmlNode=xmlNodeList[i];
					if(xmlNode.HasChildNodes) {
						foreach(System.Xml.XmlNode xNode in xmlNode.ChildNodes) {
							sValue=xNode.InnerText;
							if(xNode.Name.ToUpper() == "NAME") {
								aPrintPage.Name = sValue;
							}else if(xNode.Name.ToUpper() == "UNIT") {
								aPrintPage.Unit = sValue;
							}else if(xNode.Name.ToUpper() == "ORIENTATION") {
								aPrintPage.Orientation = sValue;
							}else if(xNode.Name.ToUpper() == "WIDTH") {
								// Templates store point decimals, whatever the culture. A value
								// that fails to parse ends the load through the catch, keeping
								// whatever was read before it.
								aPrintPage.Width = float.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
							}else if(xNode.Name.ToUpper() == "HEIGHT") {
								aPrintPage.Height = float.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
							}else if(xNode.Name.ToUpper() == "USEBGCOLOR") {
								// bool.Parse accepts only true or false, in any case.
								aPrintPage.UseBackgroundColor = bool.Parse(sValue);
							}else if(xNode.Name.ToUpper() == "BACKGROUNDCOLOR") {
								// The color is stored as one signed 32-bit ARGB integer.
								aPrintPage.BackgroundColor = Color.FromArgb(Int32.Parse(sValue));
							}else if(xNode.Name.ToUpper() == "THUMBNAILIMAGE") {
								//Thumnail image is stored in same file path..So just get the name part from 											  
								// original xml file path.....
								//NOTE: It should be in same folder as xml file.............

								strImageNamePart = getFilePathFromName(sXMLFile);
								sFullImagePath  = strImageNamePart + sValue ; 
								if (System.IO.File.Exists(sFullImagePath)) {
									if (m_imgDesignerThumbnail != null) {
										m_imgDesignerThumbnail.Dispose();
									}
									// A copy is kept, so the file is not held open.
									using (System.Drawing.Image img = System.Drawing.Image.FromFile(sFullImagePath)) {
										m_imgDesignerThumbnail = new System.Drawing.Bitmap(img);
									}
								}
							}
						}
					}
				}
				// Panel elements are found anywhere in the document, not only under a Page. The
				// list is cleared first, so a reload replaces the panels instead of appending to
				// them.
				xmlNodeList = xmlDoc.GetElementsByTagName("Panel");
				aPrintPage.aPrintPanelCol.Clear();
				for(int i=0;i<xmlNodeList.Count;i++) {
					xmlNode = xmlNodeList[i];
					// A Panel with no child elements still adds a panel holding whatever values a
					// new PrintPanel has.
					aPrintPanel = new  PrintPanel();
					if(xmlNode.HasChildNodes) {
						foreach(System.Xml.XmlNode xNode in xmlNode.ChildNodes) {
							sValue = xNode.InnerText;
							if(xNode.Name.ToUpper() == "XPOS") {
								aPrintPanel.XPos = float.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
							}else if(xNode.Name.ToUpper() == "YPOS") {
								aPrintPanel.YPos = float.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
							}else if(xNode.Name.ToUpper() == "WIDTH") {
								aPrintPanel.Width = float.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
							}else if(xNode.Name.ToUpper() == "HEIGHT") {
								aPrintPanel.Height = float.Parse(sValue, System.Globalization.CultureInfo.InvariantCulture);
							}else if(xNode.Name.ToUpper() == "TYPE") {
								aPrintPanel.Type = sValue;
							}
						}
					}
					aPrintPage.aPrintPanelCol.Add(aPrintPanel);
					// Refresh repaints at once, so the preview is redrawn after each panel is
					// added.
					this.Refresh();
				}
			}catch(Exception e) {
				m_poErrLog.logError(sSubName, e);
			}
		}

		//This function extract file path part from whole path Name
		private string getFilePathFromName(string sFile) {
			// Returns everything up to and including the last backslash, built one segment at a
			// time. For C:\a\b.xml the first cut gives C:\ with a\b.xml left, the second gives
			// C:\a\ with b.xml left, and with no backslash remaining it returns C:\a\. A path with
			// no backslash, or one starting with a backslash, returns the empty string.
			string sSubName = "PrintTemplate!getFilePathFromName";
			string sPath="";
			try {
				int		istr = sFile.IndexOf(@"\"); 
				while (istr > 0) {
					sPath = sPath + sFile.Substring(0, istr) + @"\";
					sFile = sFile.Substring(istr + 1, sFile.Length - istr - 1);
					istr = sFile.IndexOf(@"\");
				}
				return sPath;
			} catch (Exception e) {
				m_poErrLog.logError(sSubName, e);
				return "";
			}
		}
		/// <summary>
		/// Sizes the tile to the page's shape within m_iMaxSize and draws each panel scaled into
		/// it; with no panels it returns before resizing or setting the name.
		/// </summary>
		public void DrawTemplateRectangle(System.Windows.Forms.PaintEventArgs e) {
			string sSubName="poprttpltn!DrawTemplateRectangle";
			try {
				if(aPrintPage.aPrintPanelCol.Count <= 0) {
					return;
				}
				Int32 iXPos, iYPos, iWidth, iHeight; 
				Int32 ipWidth, ipHeight;
				float	fWH;
				fWH = aPrintPage.Width/aPrintPage.Height;
				// Landscape fixes the width at 160; otherwise the height is 160. A portrait page
				// of 8.5 by 11 has fWH of about 0.773, giving width (int)123.6 = 123 and height
				// 160.
				if(aPrintPage.Orientation.ToUpper() == "LANDSCAPE") {
					ipWidth = m_iMaxSize;
					ipHeight = (int)(m_iMaxSize/fWH);
				}else {
					ipWidth = (int)(m_iMaxSize*fWH);
					ipHeight = m_iMaxSize;
				}
				// The label's height is added below the preview; a size change here makes the
				// control paint again because of ResizeRedraw.
				this.Height = ipHeight + lblPageName.Height;
				this.Width = ipWidth;
				float XRatio, YRatio;
				// Page units to pixels: 123 / 8.5 is about 14.47, so a panel at XPos 1 with Width
				// 2 is drawn at X 14 with width 28, each value truncated.
				XRatio = (float)ipWidth/aPrintPage.Width;
				YRatio = (float)ipHeight/aPrintPage.Height;
				for(Int32 i=0; i<aPrintPage.aPrintPanelCol.Count; i++) {
					iXPos = (int)(XRatio*aPrintPage.aPrintPanelCol.Item(i).XPos);
					iWidth = (int)(XRatio*aPrintPage.aPrintPanelCol.Item(i).Width);
					iYPos = (int)(YRatio*aPrintPage.aPrintPanelCol.Item(i).YPos);
					iHeight = (int)(YRatio*aPrintPage.aPrintPanelCol.Item(i).Height);
					System.Drawing.Rectangle rect = new Rectangle(iXPos, iYPos, iWidth, iHeight);
					// Image panels show the image list's placeholder picture stretched into the
					// rectangle; other panels are filled with the panel color. Both then get a
					// one-pixel border.
					if(aPrintPage.aPrintPanelCol.Item(i).Type == "Image") {
						System.Drawing.Image	img;
						img = this.imglstTemplateImage.Images[0];
						System.Drawing.Rectangle	sRect =
						new System.Drawing.Rectangle(0, 0,img.Width, img.Height);
						e.Graphics.DrawImage(img, rect, sRect, System.Drawing.GraphicsUnit.Pixel);
						// The image list hands out a new copy on each read.
						img.Dispose();
					}else {
						System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(m_PanelBGColor);
						e.Graphics.FillRectangle(brush, iXPos, iYPos, iWidth, iHeight);
						brush.Dispose();
					}
					System.Drawing.Pen pen = new System.Drawing.Pen(m_PanelBorderColor, 1);
					e.Graphics.DrawRectangle(pen, rect);
					pen.Dispose();
				}
				// The label is moved under the preview, across its full width, and shows the page
				// name.
				lblPageName.Top = this.Height - lblPageName.Height;
				lblPageName.Left = 0;
				lblPageName.Width = this.Width;
				this.lblPageName.Text = this.aPrintPage.Name;
			} catch(Exception ex) {
				m_poErrLog.logError(sSubName, ex);
			}
		}
		/// <summary>
		/// Uses a fixed 11 by 8 shape, so the tile becomes 160 by (int)116.36 = 116 pixels, and
		/// hides the label by setting its height to 0. The bitmap is drawn stretched over the whole
		/// tile only when m_Type is Frame.
		/// </summary>
		public	void DrawTemplateFrame(System.Windows.Forms.PaintEventArgs e) {
			string sSubName="poprttpltn!DrawTemplateFrame";
			try {
				//Draw frame
				Int32 iMaxWidth, iMaxHight;
				float fWH;
				float XRatio, YRatio;
				int fixedWidth = 11;
				int fixedHeight = 8;
				
				fWH = (float)fixedWidth/(float)fixedHeight;
				
				iMaxWidth = m_iMaxSize;
				iMaxHight = (int)(m_iMaxSize / fWH);
				this.lblPageName.Height = 0;


				this.Height = iMaxHight + lblPageName.Height;
				this.Width = iMaxWidth;

				XRatio = (float)iMaxWidth/fixedWidth;
				YRatio = (float)iMaxHight/fixedHeight;
				System.Drawing.Rectangle rect = new Rectangle(0, 0,this.Width,this.Height);
				if(this.m_Type == "Frame") {
					e.Graphics.DrawImage(this.m_bmpFrame, rect);
				}
			} catch(Exception ex) {
				m_poErrLog.logError(sSubName, ex);
			}
		}
		/// <summary>
		/// Fits the tile to the same 11 by 8 shape, whatever the thumbnail's own proportions: 160
		/// by 116 for a wide thumbnail, 116 by 160 for any other. It then draws the image stretched
		/// inside a 2-pixel margin. Paint calls this for every non-Standard page, but the image is
		/// drawn only for the Designer type; with no thumbnail it returns before any resizing.
		/// </summary>
		public void DrawTemplateDesignerIdeaImage(System.Windows.Forms.PaintEventArgs e) {
			string sSubName="poprttpltn!DrawTemplateDesignerIdeaImage";
			try {
				if( m_imgDesignerThumbnail ==null) {
					return;
				}
				Int32 iMaxWidth, iMaxHight;
				float fWH;
				float XRatio, YRatio;
				int fixedWidth = 11;
				int fixedHeight = 8;
				
				fWH = (float)fixedWidth/(float)fixedHeight;
				if(m_imgDesignerThumbnail.Width> m_imgDesignerThumbnail.Height) {
					iMaxWidth = m_iMaxSize;
					iMaxHight = (int)(m_iMaxSize / fWH);
				}else {
					
					iMaxHight = m_iMaxSize;
					iMaxWidth = (int)(m_iMaxSize / fWH);
				}
				
				// The label's height stays 0 from here on, so the border drawn in Paint spans the
				// whole tile.
				this.lblPageName.Height = 0;


				this.Height = iMaxHight + lblPageName.Height;
				this.Width = iMaxWidth;

				XRatio = (float)iMaxWidth/fixedWidth;
				YRatio = (float)iMaxHight/fixedHeight;
				// For a 160 by 116 tile the image goes in at 2,2 with size 156 by 112.
				System.Drawing.Rectangle rect = new Rectangle(2, 2,this.Width-4,this.Height-4);
				if (this.m_strTemplateType == "Designer") {
					e.Graphics.DrawImage(this.m_imgDesignerThumbnail, rect);
				}
			} catch(Exception ex) {
				m_poErrLog.logError(sSubName, ex);
			}
		}
		private void poprttpltn_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			string sSubName="poprttpltn!poprttpltn_Paint";
			try {
				Int16 iBorderWidth = 1;
				// An empty m_FileName skips the preview so only the border is drawn. A null one is
				// not equal to the empty string, so a tile whose loadTemplateFile was never called
				// still takes the drawing branch.
				if(this.m_FileName != "") {
					// PrintPage tiles split on template type; every other tile type goes to the
					// frame drawing.
					if(this.m_Type == "PrintPage") {
						if(this.m_strTemplateType=="Standard") {
							DrawTemplateRectangle(e);
						} else {
							DrawTemplateDesignerIdeaImage(e);
						}
					}else {
						DrawTemplateFrame(e);
					}
				}
				Pen pen = new Pen(m_ControlBorderColor, iBorderWidth);
				
				// The border leaves out the label strip at the bottom: for a 123 by 178 tile with
				// an 18-pixel label it is drawn at 0,0 with size 121 by 158.
				System.Drawing.Rectangle rect = new Rectangle(0, 0,this.Width - 2 * iBorderWidth, this.Height - 2 * iBorderWidth-this.lblPageName.Height);
				e.Graphics.DrawRectangle(pen, rect);
				pen.Dispose();

			} catch (Exception ex) {
				m_poErrLog.logError(sSubName , ex);
				return;
			} catch {
				m_poErrLog.logError(sSubName, new SystemException( "Non system excpetion encountered."));
			}
		}
		/// <summary>
		/// A tile gaining focus takes the highlight color as its background; losing focus sets it
		/// back to white.
		/// </summary>
		private void poprttpltn_Enter(object sender, System.EventArgs e) {
			this.BackColor = this.m_ControlHighlightColor;
		}

		private void poprttpltn_Leave(object sender, System.EventArgs e) {
			this.BackColor = Color.White ;
		}

		private void lblPageName_Click(object sender, System.EventArgs e)
		{
		
		}


	}
}
