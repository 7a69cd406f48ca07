/*
 * Implements a page panel control that shows either a picture or a block of text inside a LEAD
 * picture box, and lets the host select it, drag it, delete it, add a frame or effect, and export
 * it. A picture enters through loadImage or the editor dialog and is kept at full size in
 * leadimageCurrent. getImageForPBX makes a scaled, centre-cropped copy of it for pbxMain, while
 * the frame, panel effect, XML, saved file and print image are all built from leadimageCurrent and
 * the m_Frame and m_PanelEffect settings. Mouse handlers on pbxMain act only after a click has set
 * isSelected, and they report drag offsets through OnMoveChange instead of moving the control
 * themselves. Resizing the control resizes pbxMain, whose Resize handler rebuilds the frame bitmap
 * and the clipping region.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using LEAD.Windows.Forms ;
using LEAD.Drawing;
using System.Xml;
using System.IO;

using LEAD.Drawing.Imaging.ImageProcessing ;
using LEAD.Drawing.Imaging.Codecs;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using poUtils;
using poFrames;
using poPanelEffects;
using Bitmap = System.Drawing.Bitmap;

namespace poprtpnl
{
	/// <summary>
	/// User control for one page panel; m_Type must be set before the control loads, because Load
	/// and most handlers branch on it.
	/// </summary>
	public class poprtpnl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Fixed frame width in pixels; the shown members do not read it.
		/// </summary>
		private const int FRAMEWIDTH = 15;
		private const int m_intMaxBorderWidth = 0;
		/// <summary>
		/// Compared case-sensitively with "Image" and "Text" in most handlers, but lower-cased in
		/// getXMLFromPanelProperty, so only those exact spellings behave the same everywhere.
		/// </summary>
		public string m_Type;                   // panel type, image or text
		public string m_strFrameTemplateFile;
		public Bitmap m_bmpFrame;               // bitmap frame for pictureBox display
		/// <summary>
		/// Reserved near-white colour that GetConvertedBitmapByTransparentColor replaces with pure
		/// white before a panel effect is rendered.
		/// </summary>
		private  Color TRANSPARENTCOLOR = Color.FromArgb(254, 254, 254); 
		private poErrLog m_poErrLog = new poErrLog();

		public string m_strImagePath = "";             // sourcefile of image
		/// <summary>
		/// Full-resolution image owned by the panel; pbxMain.LEADImage only ever holds a resized
		/// clone of it, so the two must be disposed separately.
		/// </summary>
		public LEAD.Drawing.Image leadimageCurrent;    // store the image displayed in the panel
		public LEAD.Drawing.Image leadimageInPBX;      // for PictureBox display

		public ImageEdit m_ImageEdit = new ImageEdit();   
		public TextEdit m_popText = new TextEdit();
        public bool m_bDrawPanelEffect = false;
		public PanelEffect m_PanelEffect = new PanelEffect();
		public Frame m_Frame = new Frame();
		private FrameProcessing m_FrameProcessing   = new FrameProcessing();
		private PanelEffectProcessing m_PanelEffectProcessing = new PanelEffectProcessing();

		/// <summary>
		/// Pixels per inch used to convert position and size to inches in the XML; both must be
		/// non-zero before getXMLFromPanelProperty is called.
		/// </summary>
		public float fWidthPixelPerIn = 0;
		public float fHeightPixelPerIn = 0;
		/// <summary>
		/// Zoom factor handed to TextEdit.drawText whenever text is drawn.
		/// </summary>
		public double dblZoom = 0;
		public Rectangle bounds;

		/// <summary>
		/// Set by clicks on the picture or link; the mouse-down, move and up handlers do nothing
		/// but reset the cursor until it is true.
		/// </summary>
		public bool isSelected;
		/// <summary>
		/// Press position in scroll-adjusted coordinates; mouseMoveOnImage subtracts it from the
		/// current position to get the drag offset.
		/// </summary>
		private int m_iMouseX;
		private int m_iMouseY;
		private int m_iWidth;
		private int m_iHeight;
		private int m_iEdgeSpace = 0;
		/// <summary>
		/// True after a press on a selected panel; mouseMoveOnImage raises OnMoveChange only while
		/// it is set and the left button is down.
		/// </summary>
		private bool m_bResize;
		private bool m_bMove;
		/// <summary>
		/// Corner being dragged: "UL", "UR", "LL" or "LR", or empty when no corner is active.
		/// </summary>
		private string m_strResizeCode;
		private Color m_borderColor;
		private Color m_borderHighlightColor;
		private Color m_cellActiveColor;
		/// <summary>
		/// Nested enum that hides System.Windows.Forms.BorderStyle inside this class, which is why
		/// InitializeComponent names the WinForms type in full.
		/// </summary>
		public enum BorderStyle  {Normal, Active, Highlight}
		private BorderStyle    m_BorderStyle;

		public delegate void clickPanel       (object sender, System.EventArgs e);
		/// <summary>
		/// Receives the pointer offset from the press point, not an absolute position.
		/// </summary>
		public delegate void moveChange       (object sender, MoveEventArgs e);
		public delegate void doubleClickImage (object sender);
		public delegate void clickAddImage    (object sender, System.EventArgs e);
		public delegate void deletePanel      (object sender, System.EventArgs e);
		public delegate void PanelMoved();

		public event clickPanel       OnClickPanel;
		public event moveChange       OnMoveChange;
		/// <summary>
		/// Raised before an image edit opens and after a text edit is confirmed, so the host can
		/// treat both as a change to the page.
		/// </summary>
		public event doubleClickImage OnDoubleClickImage;
		public event clickAddImage    OnclickAddImage;
		public event deletePanel      OnDeletePanel;
		/// <summary>
		/// Raised on every mouse release over a selected panel, whether or not the pointer moved.
		/// </summary>
		public event PanelMoved       OnPanelMoved;

		private LEAD.Windows.Forms.PictureBox pbxMain;
		private System.Windows.Forms.LinkLabel lnkAddImage;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Seeds the frame and effect sizes from the designer size of pbxMain (200 by 184) so
		/// addFrame and addPanelEffect have dimensions before the first Resize event.
		/// </summary>
		public poprtpnl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            m_Frame.m_intWidth      = this.pbxMain.ClientSize.Width;
			m_Frame.m_intHeight     = this.pbxMain.ClientSize.Height;
			m_PanelEffect.m_intWidth      = this.pbxMain.ClientSize.Width;
			m_PanelEffect.m_intHeight     = this.pbxMain.ClientSize.Height;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // Every image the panel holds is released, including the display clone in pbxMain; any
            // exception is shown in a message box rather than thrown out of Dispose.
            try
            {
                if (m_bmpFrame != null)
                {
                    m_bmpFrame.Dispose();
                };
                // added to clear leadimage
                if (leadimageCurrent != null)
                {
                    leadimageCurrent.Dispose();
                }
                if (leadimageInPBX != null)
                {
                    leadimageInPBX.Dispose();
                }
				if (m_PanelEffect.m_image !=null)
				{
					m_PanelEffect.m_image.Dispose();
				}
				if (m_Frame.m_image !=null)
				{
					m_Frame.m_image.Dispose();
				}
				// pbxMain.LEADImage is a separate clone made by getImageForPBX, so disposing it
				// does not affect leadimageCurrent, which was released above.
				if (pbxMain.LEADImage !=null)
				{
					pbxMain.LEADImage.Dispose();
				}
				
				if( disposing )
				{
					if(components != null)
					{
						components.Dispose();
					}
				}
				base.Dispose( disposing );
			}
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.pbxMain = new LEAD.Windows.Forms.PictureBox();
            this.lnkAddImage = new System.Windows.Forms.LinkLabel();
            this.pbxMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbxMain
            // 
            this.pbxMain.AllowDrop = true;
            this.pbxMain.AutoRepaint = true;
            this.pbxMain.AutoResetRectangles = true;
            this.pbxMain.AutoResetScrollPosition = true;
            this.pbxMain.AutoResetZoom = true;
            this.pbxMain.AutoScroll = true;
            this.pbxMain.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pbxMain.BackErase = true;
            this.pbxMain.BorderBottom = 0;
            this.pbxMain.BorderLeft = 0;
            this.pbxMain.BorderRight = 0;
            this.pbxMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pbxMain.BorderTop = 0;
            this.pbxMain.Controls.Add(this.lnkAddImage);
            this.pbxMain.DoubleBuffer = true;
            this.pbxMain.LEADImage = null;
            this.pbxMain.LeftButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.None;
            this.pbxMain.Location = new System.Drawing.Point(24, 24);
            this.pbxMain.Name = "pbxMain";
            this.pbxMain.PanCursor = System.Windows.Forms.Cursors.Hand;
            this.pbxMain.RightButtonInteractiveMode = LEAD.Windows.Forms.PictureBox.InteractiveMode.Zoom;
            this.pbxMain.Size = new System.Drawing.Size(200, 184);
            this.pbxMain.SizeMode = LEAD.Windows.Forms.PictureBox.PictureBoxSizeMode.Normal;
            this.pbxMain.SourceRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.pbxMain.SystemImage = null;
            this.pbxMain.TabIndex = 3;
            this.pbxMain.Zoom = 1;
            this.pbxMain.Click += new System.EventHandler(this.pbxMain_Click);
            this.pbxMain.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbxMain_MouseUp);
            this.pbxMain.Paint += new System.Windows.Forms.PaintEventHandler(this.pbxMain_Paint);
            this.pbxMain.DoubleClick += new System.EventHandler(this.pbxMain_DoubleClick);
            this.pbxMain.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbxMain_MouseMove);
            this.pbxMain.Resize += new System.EventHandler(this.pbxMain_Resize);
            this.pbxMain.DragEnter += new System.Windows.Forms.DragEventHandler(this.pbxMain_DragEnter);
            this.pbxMain.DragDrop += new System.Windows.Forms.DragEventHandler(this.pbxMain_DragDrop);
            this.pbxMain.KeyDown += new System.Windows.Forms.KeyEventHandler(this.pbxMain_KeyDown);
            this.pbxMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbxMain_MouseDown);
            // 
            // lnkAddImage
            // 
            this.lnkAddImage.AutoSize = true;
            this.lnkAddImage.BackColor = System.Drawing.Color.Transparent;
            this.lnkAddImage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lnkAddImage.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lnkAddImage.Location = new System.Drawing.Point(48, 80);
            this.lnkAddImage.Name = "lnkAddImage";
            this.lnkAddImage.Size = new System.Drawing.Size(97, 16);
            this.lnkAddImage.TabIndex = 0;
            this.lnkAddImage.TabStop = true;
            this.lnkAddImage.Text = "Click to add image";
            this.lnkAddImage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lnkAddImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAddImage_LinkClicked);
            // 
            // poprtpnl
            // 
            this.Controls.Add(this.pbxMain);
            this.Name = "poprtpnl";
            this.Size = new System.Drawing.Size(256, 240);
            this.Resize += new System.EventHandler(this.UserControl1_Resize);
            this.Load += new System.EventHandler(this.UserControl1_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.poprtpnl_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.UserControl1_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserControl1_MouseUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.poprtpnl_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserControl1_MouseDown);
            this.pbxMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		#region

		#region init
		/// <summary>
		/// Sets the border colours and picks the prompt text; m_Type is read here, so the host must
		/// assign it before the control is first shown.
		/// </summary>
		private void UserControl1_Load(object sender, System.EventArgs e)
		{
			this.BackColor              = Color.FromArgb(255,255,255);
			m_borderColor               = Color.FromArgb(124,124,124);
			m_borderHighlightColor      = Color.FromArgb(99,117,214);
			m_cellActiveColor           = Color.FromArgb(214,223,247);
			isSelected                  = false;
			
			// WinForms rejects Color.Transparent as BackColor unless this style is on, so the
			// style must be set before the assignment below.
			this.SetStyle (ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor              = Color.Transparent;
			// Only the exact value "Image" gets the image prompt; any other value, including null,
			// is treated as a text panel.
			if (this.m_Type == "Image")
			{
				this.lnkAddImage.Text = "Click to add image";
			}
			else
			{
				this.lnkAddImage.Text = "Click to add text";
			}
		}
		#endregion

        /// <summary>
        /// Clears any corner-resize state and stretches pbxMain to fill the control, which in turn
        /// fires pbxMain_Resize.
        /// </summary>
        private void UserControl1_Resize(object sender, System.EventArgs e)
        {
            m_bResize = false;
            m_strResizeCode = "";

            resizeControl();
        }

        /// <summary>
        /// Makes pbxMain cover the whole control; because Top is 0, the height is simply the
        /// control height.
        /// </summary>
        public void resizeControl()
        {
            this.pbxMain.Top = 0;
            this.pbxMain.Left = 0;
            this.pbxMain.Width = this.Width;
            this.pbxMain.Height = this.Height - this.pbxMain.Top;
        }

        /// <summary>
        /// Matches the control to pbxMain and rebuilds the display copy from leadimageCurrent;
        /// nothing happens while pbxMain has no image.
        /// </summary>
        public void fitPanelSizeToImage()
        {
            string strProc = "poprtpnl!fitPanelSizeToImage";
            try
            {
                if (this.pbxMain.LEADImage == null)
                {
                    return;
                }

                // Setting the size raises the control's Resize, which calls resizeControl again,
                // so pbxMain and the control end up the same size.
                this.Height = pbxMain.Height;
                this.Width = pbxMain.Width;

                if (pbxMain.LEADImage != null)
                {
                    pbxMain.LEADImage.Dispose();
                }
                // The old display clone is disposed first so that only one copy is held at a time.
                pbxMain.LEADImage = getImageForPBX(this.leadimageCurrent);
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
        }

		/// <summary>
		/// Draws the selection border straight onto the control instead of in a Paint handler, so
		/// it lasts only until the control next repaints.
		/// </summary>
		protected void DrawRectangle()
		{
            string strProc = "poprtpnl!DrawRectangle";
            try
            {
                Color borderColor;
                int width;
                Graphics g = this.CreateGraphics();
                if (m_BorderStyle == BorderStyle.Highlight)
                {
                    borderColor = m_borderHighlightColor;
                    width = 3;
                }
                else if (m_BorderStyle == BorderStyle.Active)
                {
                    borderColor = m_cellActiveColor;
                    width = 1;
                }
                else
                {
                    borderColor = m_borderColor;
                    width = 1;
                }

                Pen p = new Pen(borderColor, width);
                // The rectangle is shrunk by the pen width so the stroke stays inside the control;
                // for a 256 by 240 control with the 3-pixel highlight pen it is 0,0,253,237.
                Rectangle rect = new Rectangle(0, 0, this.Width - width, this.Height - width);

                g.DrawRectangle(p, rect);
                // The grab-handle rectangle is grown by the system frame border and then by 5
                // pixels on every side around the border.
                rect.Inflate(SystemInformation.FrameBorderSize);
                rect.Inflate(5, 5);
                ControlPaint.DrawGrabHandle(g, rect, true, true);
                p.Dispose();
                g.Dispose();
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		/// <summary>
		/// Switches to the 3-pixel highlight style and draws it at once; no shown member switches
		/// the style back.
		/// </summary>
		public void highlightBorder()
		{
			m_borderHighlightColor  = Color.FromArgb(99,117,214);
			m_BorderStyle           = BorderStyle.Highlight;
			this.DrawRectangle();
		}

		/// <summary>
		/// Loads a picture from disk into leadimageCurrent and shows a scaled copy; on any failure
		/// the error is logged and the previous image stays in place.
		/// </summary>
		public void loadImage(string strImagePath)
		{
            string strProc = "poprtpnl!loadImage";
            try
            {
                string strTempFileName = System.Windows.Forms.Application.StartupPath + "\\temp.jpg";
                m_strImagePath = strImagePath;
                // m_strImagePath is updated before these checks, so an empty or missing path still
                // replaces the stored path while leaving the image unchanged.
                if (m_strImagePath == "")
                {
                    return;
                }
                if (File.Exists(m_strImagePath) == false)
                {
                    return;
                }
                // Takes the text after the last dot and compares it case-insensitively, so
                // "photo.GIF" and "photo.gif" both take the GIF route.
                string strFileType = getFileNameExt(m_strImagePath);
                // The old image is released once the new one has loaded. If loading fails,
                // leadimageCurrent keeps the old image.
                LEAD.Drawing.Image imgOld = leadimageCurrent;

                // LEAD.Drawing.Image does not read the transparent indicator correctly.
                // therefore, use system.Drawing.Image to read gif and convert to jpg
                if (strFileType.ToUpper() == "GIF")
                {
                    // The GIF is re-encoded to temp.jpg in the application start-up folder, loaded
                    // through LEAD, and the temporary file is then deleted.
                    using (System.Drawing.Image img = System.Drawing.Image.FromFile(m_strImagePath))
                    {
                        img.Save(strTempFileName, ImageFormat.Jpeg);
                    }
                    leadimageCurrent = LEAD.Drawing.Image.FromFile(strTempFileName);
                    if (File.Exists(strTempFileName))
                    {
                        File.Delete(strTempFileName);
                    }
                }
                else
                {
                    leadimageCurrent = LEAD.Drawing.Image.FromFile(m_strImagePath);
                }
                if (imgOld != null)
                {
                    imgOld.Dispose();
                }
                // Rebuilds the display copy and resizes the control before the "add" link is
                // hidden.
                refreshLTImage();
                lnkAddImage.Visible = false;
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		/// <summary>
		/// Rebuilds pbxMain's display image from leadimageCurrent at the current panel size;
		/// pbxMain is hidden during the swap so the old and new images are not shown halfway.
		/// </summary>
		private void refreshLTImage()
		{
            string strProc = "poprtpnl!refreshLTImage";
            try
            {
                this.pbxMain.Visible = false;
                resizeControl();

                if (pbxMain.LEADImage != null)
                {
                    pbxMain.LEADImage.Dispose();
                }
                // If getImageForPBX fails it returns null, and pbxMain is then left with no image.
                pbxMain.LEADImage = getImageForPBX(this.leadimageCurrent);
                pbxMain.AutoScroll = false;
                // pbxMain was just sized to the control by resizeControl, so these assignments
                // normally leave the size unchanged.
                this.Height = pbxMain.Height;
                this.Width = pbxMain.Width;
                this.pbxMain.Visible = true;
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		/// <summary>
		/// Returns the text after the last dot, for example "a.b.gif" gives "gif"; a name with no
		/// dot is returned whole.
		/// </summary>
		private string getFileNameExt(string strFileName)
		{
			int intStartPos;
			string strFileExt = strFileName;
			intStartPos = strFileExt.IndexOf(".");
			while (intStartPos >= 0)
			{
				strFileExt = strFileExt.Substring(intStartPos + 1);
				intStartPos = strFileExt.IndexOf(".");
			}

			return strFileExt;
		}

		/// <summary>
		/// Returns a new image that fills pbxMain completely: it scales the source so the shorter
		/// side fits exactly, then trims the overflow evenly from both sides. The caller owns the
		/// result, and on any error (a null source included) it returns null.
		/// </summary>
		private LEAD.Drawing.Image getImageForPBX(LEAD.Drawing.Image img)
		{
            string strProc = "poprtpnl!getImageForPBX";
            try
            {
            
                double dImage, dDisplay;
                int intWidth, intHeight, intHOffset, intVOffset;
                LEAD.Drawing.Image imgDisplay = (LEAD.Drawing.Image) img.Clone();

                // Compares height-to-width ratios to decide which side of the source limits the
                // scale.
                dImage   = (double) img.Height  / (double) img.Width;
                dDisplay = (double) this.pbxMain.Height / (double) this.pbxMain.Width;

                // A source that is taller than the box is scaled to the box width and cropped top
                // and bottom; otherwise it is scaled to the box height and cropped left and right.
                if (dImage > dDisplay)
                {
                    intWidth    = this.pbxMain.Width;
                    intHeight   = (int) (this.pbxMain.Width * dImage);

                    intHOffset  = 0;
                    intVOffset  = (intHeight - this.pbxMain.Height) / 2;
                }
                else
                {
                    intHeight   = this.pbxMain.Height;
                    // Example: a 400 by 300 source (ratio 0.75) in a 200 by 184 box gives height
                    // 184, width 184/0.75 = 245, a horizontal offset of (245-200)/2 = 22 and a
                    // vertical offset of 0.
                    intWidth    = (int) (this.pbxMain.Height / dImage);

                    intHOffset  = (intWidth - this.pbxMain.Width) / 2;
                    intVOffset  = 0;
                }

                Rectangle imgDisplayRect = new System.Drawing.Rectangle(intHOffset
                    , intVOffset
                    , intWidth
                    , intHeight);

                // A zero-sized result would make the resize fail, so the clone made above is
                // returned unresized; the caller still owns a copy, never the original image.
                if (intWidth == 0 || intHeight == 0)
                {
                    return imgDisplay;
                }
                Size imgSize = new Size(intWidth, intHeight);
                // The resize constant 0 is passed through as given; Size scales the clone in place
                // and Trim then cuts it at the centring offsets.
                ImageProcessing imgIP = new ImageProcessing();
                ImageProcessing.ResizeConstants rcResize = 0;
                imgIP.Size(imgDisplay, imgSize, rcResize);
                imgIP.Trim(imgDisplay, imgDisplayRect);
                return imgDisplay;
            }
            catch(System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
                return null;
            }
		}
		#region mouse / resize

		/// <summary>
		/// A press on the control outside pbxMain; it records the anchor and starting size and
		/// starts a corner resize when the press lies within m_iEdgeSpace pixels of both edges of a
		/// corner.
		/// </summary>
		private void UserControl1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            string strProc = "poprtpnl!UserControl1_MouseDown";
            try
            {
                // The parent panel's scroll position is added so that anchor and later positions
                // share one coordinate frame.
                this.m_iMouseX = e.X + this.getPanelScrollBarOffsetX();
                this.m_iMouseY = e.Y + this.getPanelScrollBarOffsetY();

                m_iWidth = this.Width;
                m_iHeight = this.Height;

                // The corners are tested in the order UL, LR, UR, LL, and the first match wins.
                if (e.X <= m_iEdgeSpace && e.Y <= m_iEdgeSpace)
                {
                    m_bResize       = true;
                    m_strResizeCode = "UL";

                    this.Cursor = Cursors.SizeNWSE;
                }
                else if (this.Width - e.X <= m_iEdgeSpace && this.Height - e.Y <= m_iEdgeSpace)
                {
                    m_bResize       = true;
                    m_strResizeCode = "LR";

                    this.Cursor = Cursors.SizeNWSE;
                }
                else if (this.Width - e.X <= m_iEdgeSpace && e.Y <= m_iEdgeSpace)
                {
                    m_bResize       = true;
                    m_strResizeCode = "UR";

                    this.Cursor = Cursors.SizeNESW;
                }
                else if (e.X <= m_iEdgeSpace && this.Height - e.Y <= m_iEdgeSpace)
                {
                    m_bResize       = true;
                    m_strResizeCode = "LL";

                    this.Cursor = Cursors.SizeNESW;
                }
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		/// <summary>
		/// pbxMain covers the whole control, so most presses arrive here rather than at
		/// UserControl1_MouseDown.
		/// </summary>
		private void pbxMain_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseDownOnImage(e);
		}

		/// <summary>
		/// Ignored until the panel is selected; otherwise records the drag anchor and puts the
		/// panel into move mode.
		/// </summary>
		private void mouseDownOnImage(System.Windows.Forms.MouseEventArgs e)
		{
            string strProc = "poprtpnl!mouseDownOnImage";
            try
            {
                if (!isSelected)
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    return;
                }
                // The anchor is stored with the scroll offset added, matching how mouseMoveOnImage
                // measures the current position.
                this.m_iMouseX = e.X + this.getPanelScrollBarOffsetX();
                this.m_iMouseY = e.Y + this.getPanelScrollBarOffsetY();

                m_iWidth = this.Width;
                m_iHeight = this.Height;

                if (e.X <= m_iEdgeSpace && e.Y <= m_iEdgeSpace)
                {
                    m_bResize = true;
                    m_strResizeCode = "UL";

                    this.Cursor = Cursors.SizeNWSE;
                }
                else if (this.Width - e.X <= m_iEdgeSpace && this.Height - e.Y <= m_iEdgeSpace)
                {
                    m_bResize = true;
                    m_strResizeCode = "LR";

                    this.Cursor = Cursors.SizeNWSE;
                }
                else if (this.Width - e.X <= m_iEdgeSpace && e.Y <= m_iEdgeSpace)
                {
                    m_bResize = true;
                    m_strResizeCode = "UR";

                    this.Cursor = Cursors.SizeNESW;
                }
                else if (e.X <= m_iEdgeSpace && this.Height - e.Y <= m_iEdgeSpace)
                {
                    m_bResize = true;
                    m_strResizeCode = "LL";

                    this.Cursor = Cursors.SizeNESW;
                }
                else
                {
                    this.Cursor = Cursors.SizeAll;
                    m_bResize = false;
                    m_bMove = true;
                    m_strResizeCode = "";
                }

                this.Cursor = Cursors.SizeAll;
                m_bResize = false;
                m_bMove = true;
                m_strResizeCode = "";
                // Taking focus lets the Delete key reach poprtpnl_KeyDown, which raises
                // OnDeletePanel.
                this.Focus();
            }
            catch(System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		private void pbxMain_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseUpOnImage(e);
		}

		/// <summary>
		/// On release over a selected panel, tells the host the drag has finished through
		/// OnPanelMoved.
		/// </summary>
		private void mouseUpOnImage(System.Windows.Forms.MouseEventArgs e)
		{
            string strProc = "poprtpnl!mouseUpOnImage";
            try
            {
                if (!isSelected)
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    return;
                }
                if (OnPanelMoved != null)
                {
                    OnPanelMoved();
                }
            }
            catch(System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

        private void UserControl1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }

		private void pbxMain_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseMoveOnImage(e);
		}

		/// <summary>
		/// Computes the drag offset from the press anchor and hands it to the host; the control
		/// does not change its own Location.
		/// </summary>
		private void mouseMoveOnImage(System.Windows.Forms.MouseEventArgs e)
		{
            string strProc = "poprtpnl!mouseMoveOnImage";
            try
            {
                if (!isSelected)
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    return;
                };
                this.Cursor = Cursors.SizeAll;

                // The same scroll offset is added to both points, so it cancels out unless the
                // parent scrolls during the drag.
                int iX = e.X + this.getPanelScrollBarOffsetX();
                int iY = e.Y + this.getPanelScrollBarOffsetY();

                // Button.ToString() is "Left" only when the left button alone is down; with two
                // buttons held it reads "Left, Right" and no event is raised. Example: anchor
                // (10,10), current (25,18) gives an offset of (15,8).
                if (e.Button.ToString() == "Left" && this.m_bMove)
                {
                    if (OnMoveChange != null)
                    {
                        OnMoveChange(this, new MoveEventArgs(iX - m_iMouseX, iY - m_iMouseY));
                    }
                }
            }
            catch(System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		/// <summary>
		/// Assumes the parent chain Panel, UserControl, Panel; any other nesting throws
		/// InvalidCastException, which the calling handlers catch and log.
		/// </summary>
		private int getPanelScrollBarOffsetX()
		{
			return ((Panel)((UserControl)((Panel)this.Parent).Parent).Parent).AutoScrollPosition.X;
		}

		private int getPanelScrollBarOffsetY()
		{
			return ((Panel)((UserControl)((Panel)this.Parent).Parent).Parent).AutoScrollPosition.Y;
		}

        private void UserControl1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }
		#endregion                      // mouse function ends

		#region LEAD Event
		/// <summary>
		/// Dropped text is taken as a file path; loadImage ignores an empty path or a file that
		/// does not exist.
		/// </summary>
		private void pbxMain_DragDrop (object sender, System.Windows.Forms.DragEventArgs e)
		{
            string strProc = "poprtpnl!pbxMain_DragDrop";
            try
            {
                IDataObject data = e.Data;
                if (data == null)
                {
                    return;
                }
                // Only text data is read; other dropped formats are ignored.
                if (data.GetDataPresent(DataFormats.Text))
                {
                    String strImagePath = (String)data.GetData(DataFormats.Text);
                    loadImage(strImagePath);
                }
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		/// <summary>
		/// Allows a copy only for text data; for anything else the effect keeps its default, so the
		/// drop is refused.
		/// </summary>
		private void pbxMain_DragEnter (object sender, System.Windows.Forms.DragEventArgs e)
		{
            string strProc = "poprtpnl!pbxMain_DragEnter";
            try
            {
                IDataObject data = e.Data;
                if (data.GetDataPresent(DataFormats.Text))
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		private void pbxMain_Enter(object sender, System.EventArgs e)
		{

		}

		private void pbxMain_Click(object sender, System.EventArgs e)
		{
			clickImage(e);
		}

		private void pbxMain_DoubleClick(object sender, System.EventArgs e)
		{
			editImageText();
		}

		/// <summary>
		/// Image panels with no picture do nothing; the host is notified before the editor opens,
		/// and text panels go straight to the text dialog.
		/// </summary>
		public void editImageText()
		{
            string strProc = "poprtpnl!editImageText";
            try
            {
                // Exact "Image" match, consistent with UserControl1_Load.
                if (this.m_Type == "Image")
                {
                    if (leadimageCurrent == null)
                    {
                        return;
                    }
                    if (OnDoubleClickImage != null)
                    {
                        this.OnDoubleClickImage(this);
                    }
                    editImageDialog();
                }
                else
                {
                    addTextDialog();
                }
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		/// <summary>
		/// Opens the text editor on m_popText; after OK it repaints pbxMain and draws the text at
		/// once, and pbxMain_Paint redraws it on every later paint.
		/// </summary>
		private void addTextDialog()
		{
            string strProc = "poprtpnl!addTextDialog";
            try
            {
                TextEditDialog tDlg = new TextEditDialog();
                // The dialog is given m_popText itself, and drawText later reads from the same
                // object.
                tDlg.setTextForEdit(this.m_popText);
                if (tDlg.ShowDialog() == DialogResult.OK)
                {        
                    // The page is told as for an edited picture, so the text counts as a change to save.
                    if (OnDoubleClickImage != null)
                    {
                        this.OnDoubleClickImage(this);
                    }
                    this.lnkAddImage.Visible = false;
                    // Refresh clears the old drawing first, so the direct draw below lands on a
                    // freshly painted box.
                    this.pbxMain.Refresh();
                    // A 2-pixel margin is taken off the width and height, the same rectangle
                    // pbxMain_Paint uses.
                    RectangleF rectF = new RectangleF(0, 0
                        , this.pbxMain.Width - 2
                        , this.pbxMain.Height - 2);
                    Graphics g = this.pbxMain.CreateGraphics();
                    m_popText.drawText(g, rectF, this.dblZoom);
                    g.Dispose();
                }
                tDlg.Dispose();
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		/// <summary>
		/// Opens the image editor on a copy of the picture and, on OK, makes the editor's result
		/// the panel's picture and rebuilds the display copy.
		/// </summary>
		private void editImageDialog()
		{
            string strProc = "poprtpnl!editImageDialog";
            try
            {
                // The editor works on a clone, so cancelling leaves leadimageCurrent unchanged. On
                // OK the editor's current image (which Undo, crop and the dialogs may have replaced)
                // becomes the panel's image.
                LEAD.Drawing.Image imgTemp = (LEAD.Drawing.Image)this.leadimageCurrent.Clone();
                // m_ImageEdit is handed over so the editor reads and updates the panel's edit
                // settings.
                poeditor popic = new poeditor(imgTemp);
                popic.m_ImageEdit = this.m_ImageEdit;
                if (popic.ShowDialog() == DialogResult.OK)
                {
                    this.lnkAddImage.Visible = false;
                    if (leadimageCurrent != null)
                    {
                        this.leadimageCurrent.Dispose();
                    }
                    this.leadimageCurrent = popic.m_CurrentImage;
                    if (pbxMain.LEADImage != null)
                    {
                        this.pbxMain.LEADImage.Dispose();
                    }
                    this.pbxMain.LEADImage = getImageForPBX(this.leadimageCurrent);
                }
                else
                {
                    imgTemp.Dispose();
                }
                popic.Dispose();
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		/// <summary>
		/// The link selects the panel and notifies the host; image panels then ask the host to
		/// supply a picture, and text panels open the text dialog directly.
		/// </summary>
		private void lnkAddImage_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            string strProc = "poprtpnl!lnkAddImage_LinkClicked";
            try
            {
                // Selecting first means the mouse handlers respond right after the link is used.
                this.isSelected = true;
                if (OnClickPanel != null)
                {
                    OnClickPanel(this, e);
                }

                if (this.m_Type == "Image")
                {
                    if (OnclickAddImage != null)
                    {
                        OnclickAddImage(this, e);
                    }
                }
                else
                {
                    addTextDialog();
                }
                // Focus moves to pbxMain so that Delete is handled by pbxMain_KeyDown.
                this.pbxMain.Focus();
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		#endregion

		/// <summary>
		/// Lets the user choose a frame style over a preview of the current picture and applies the
		/// choice to m_Frame.
		/// </summary>
		public void addFrameFromTemplate()
		{
            string strProc = "poprtpnl!addFrameFromTemplate";
            try
            {
                SelectFrame selFrameDlg = new SelectFrame();
                // Without a picture the dialog gets no background image.
                if (this.leadimageCurrent != null)
                {
                    selFrameDlg.m_backgroundImage = leadimageCurrent.ToImage();
                }
                // The current frame settings are copied in so the dialog opens with the panel's
                // existing choice.
                selFrameDlg.frameSelected.m_strFrameColor = this.m_Frame.m_strFrameColor;
                selFrameDlg.frameSelected.m_strFrameHighlightColor = this.m_Frame.m_strFrameHighlightColor;
                selFrameDlg.frameSelected.m_strFrameStyle = this.m_Frame.m_strFrameStyle;
                selFrameDlg.frameSelected.m_intFrameWidth = this.m_Frame.m_intFrameWidth;

                selFrameDlg.initSelectFrameLayout();

                // Only OK copies the values back; a cancel leaves m_Frame untouched.
                if (selFrameDlg.ShowDialog() == DialogResult.OK)
                {
                    this.m_Frame.m_strFrameColor = selFrameDlg.frameSelected.m_strFrameColor;
                    this.m_Frame.m_strFrameHighlightColor = selFrameDlg.frameSelected.m_strFrameHighlightColor;
                    this.m_Frame.m_strFrameStyle = selFrameDlg.frameSelected.m_strFrameStyle;
                    this.m_Frame.m_intFrameWidth = selFrameDlg.frameSelected.m_intFrameWidth;
                    // An empty style means no frame; m_bFrame is derived from it here and is what
                    // addFrame and pbxMain_Paint test.
                    if (this.m_Frame.m_strFrameStyle == "")
                    {
                        this.m_Frame.m_bFrame = false;
                    }
                    else
                    {
                        this.m_Frame.m_bFrame = true;
                    }
                    addFrame();
                }
                selFrameDlg.Dispose();
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}
 
		public void addPanelEffectFromTemplate()
		{
            string strProc = "poprtpnl!addPanelEffectFromTemplate";
            try
            {
                SelectPanelEffect selEffectDlg = new SelectPanelEffect();
                if (this.leadimageCurrent != null)
                {
                    selEffectDlg.BackgroundImage = leadimageCurrent.ToImage();
                }
                selEffectDlg.initSelectPanelEffectLayout();
                if (selEffectDlg.ShowDialog() == DialogResult.OK)
                {
                    this.m_PanelEffect.m_strPanelEffectStyle = selEffectDlg.panelEffectSelected.m_strPanelEffectStyle;
                    if (this.m_PanelEffect.m_strPanelEffectStyle == "")
                    {
                        this.m_PanelEffect.m_bPanelEffect = false;
                    }
                    else
                    {
                        this.m_PanelEffect.m_bPanelEffect = true;
                    }
                    addPanelEffect();
                }
                selEffectDlg.Dispose();
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}
 
		/// <summary>
		/// Rebuilds m_bmpFrame at the current frame size when framing is on, then repaints pbxMain,
		/// which draws the bitmap over the picture.
		/// </summary>
		public void addFrame()
		{
            string strProc = "poprtpnl!addFrame";
            try
            {
                if (this.m_Frame.m_bFrame)
                {
                    System.Drawing.Image imgFrame;
                    Color shadowColor;
                    // Colours are stored as signed ARGB integers in decimal text, and empty text
                    // means white; for example "-16777216" is 0xFF000000, opaque black.
                    if (m_Frame.m_strFrameColor == "")
                    {
                        shadowColor = Color.White;
                    }
                    else
                    {
                        // Text that is not a valid integer makes int.Parse throw; the error is
                        // logged and the old frame bitmap stays in place.
                        shadowColor = Color.FromArgb(int.Parse(this.m_Frame.m_strFrameColor));
                    }
                    Color topColor;
                    if (this.m_Frame.m_strFrameHighlightColor == "")
                    {
                        topColor = Color.White;
                    }
                    else
                    {
                        topColor = Color.FromArgb(int.Parse(this.m_Frame.m_strFrameHighlightColor));
                    }
                    imgFrame = this.m_FrameProcessing.getBevelFrameImage(this.m_Frame.m_intWidth
                        , this.m_Frame.m_intHeight
                        , this.m_Frame.m_intFrameWidth
                        , shadowColor
                        , topColor
                        , m_Frame.m_strFrameStyle
                        , null);
                    // With a null result the previous m_bmpFrame is kept.
                    if (imgFrame != null)
                    {
                        Color colorTrans = System.Drawing.Color.White;
                        // The previous m_bmpFrame is released before it is replaced.
                        if (this.m_bmpFrame != null)
                        {
                            this.m_bmpFrame.Dispose();
                        }
                        this.m_bmpFrame = new Bitmap(imgFrame);
                        // White pixels in the frame become transparent so the picture shows
                        // through the inner area when the frame is drawn on top.
                        this.m_bmpFrame.MakeTransparent(colorTrans);
                        imgFrame.Dispose();
                    }
                }
                // Repaints even when framing is off, so removing a frame takes effect at once.
                this.pbxMain.Refresh();
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}
 
		/// <summary>
		/// Paints the dotted outline, then either the frame bitmap over an image panel or the text
		/// of a text panel.
		/// </summary>
		private void pbxMain_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            string strProc = "poprtpnl!pbxMain_Paint";
            try
            {
                Rectangle recPBX;
                int intBorderWidth = 1;
                Pen penBorder = new Pen(System.Drawing.Color.Gray, intBorderWidth);
                if (m_Type == "Image")
                {
                    penBorder.DashStyle = DashStyle.Dot;
                }
                else
                {
                    penBorder.DashStyle = DashStyle.Dot;
                }
                // The 1-pixel border is inset by its own width so that the whole stroke falls
                // inside the box.
                recPBX = new Rectangle(intBorderWidth, intBorderWidth
                    , this.pbxMain.Width - intBorderWidth * 2
                    , this.pbxMain.Height - intBorderWidth * 2);
                e.Graphics.DrawRectangle(penBorder, recPBX);
                Rectangle recPBXFull = new Rectangle(0 , 0, this.pbxMain.Width, this.pbxMain.Height);
                // For image panels the frame is drawn only when no panel effect is active; a panel
                // effect works through the Region set in addPanelEffect instead.
                if (m_Type == "Image")
                {
                    if (this.m_PanelEffect.m_bPanelEffect == false)
                    {
                        if (m_Frame.m_bFrame)
                        {
                            e.Graphics.DrawImage(this.m_bmpFrame, recPBXFull);
                        }
                    }
                }
                else
                {
                    if (m_popText != null)
                    {
                        // The prompt link is hidden as soon as there is non-empty text to draw.
                        if (m_popText.m_strText != "" && m_popText.m_strText != null)
                        {
                            RectangleF rectF = new RectangleF(0, 0
                                , this.pbxMain.Width - 2
                                , this.pbxMain.Height - 2);
                            m_popText.drawText(e.Graphics, rectF, this.dblZoom);
                            this.lnkAddImage.Visible = false;
                        }
                    }
                }
                penBorder.Dispose();
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		/// <summary>
		/// Marks the panel as selected and tells the host; nothing in the shown code clears
		/// isSelected.
		/// </summary>
		private void clickImage(System.EventArgs e)
		{
            string strProc = "poprtpnl!clickImage";
            try
            {
                this.isSelected = true;
                if (OnClickPanel != null)
                {
                    OnClickPanel(this, e);
                }
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}

		private void lnkAddImage_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseDownOnImage(e);
		}

		private void lnkAddImage_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseMoveOnImage(e);
		}

		private void lnkAddImage_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mouseUpOnImage(e);
		}

		/// <summary>
		/// Keeps the prompt link centred and regenerates the frame and effect at the new size.
		/// Example: a 256 by 240 box with the 97 by 16 link puts it at left 79, top 112.
		/// </summary>
		private void pbxMain_Resize(object sender, System.EventArgs e)
		{
            string strProc = "poprtpnl!pbxMain_Resize";
            try
            {
                this.pbxMain.AutoScroll = false;
                int left = (this.pbxMain.Width - lnkAddImage.Width) / 2;
                int top = (this.pbxMain.Height - lnkAddImage.Height) / 2;
                this.lnkAddImage.Left = left;
                this.lnkAddImage.Top = top;

                // The sizes must be updated before addFrame and addPanelEffect, because both build
                // from them.
                this.m_Frame.m_intWidth = pbxMain.Width;
                this.m_Frame.m_intHeight = pbxMain.Height;
                addFrame();

                this.m_PanelEffect.m_intWidth = pbxMain.Width;
                this.m_PanelEffect.m_intHeight = pbxMain.Height;
                addPanelEffect();
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}
 
		/// <summary>
		/// Serialises the panel as a "Panel" element: position and size in inches, the frame and
		/// effect settings, then an image or text child element chosen by m_Type. Position and size
		/// are pixels divided by pixels per inch and written with invariant culture, so for example
		/// Left 192 at 96 pixels per inch is stored as "2".
		/// </summary>
		public XmlElement getXMLFromPanelProperty(XmlDocument xmlDoc)
		{
			XmlElement Root = xmlDoc.CreateElement("Panel");

			// add type
			addXmlChildElement(xmlDoc, Root, "Type", m_Type);
			// add position, size
			addXmlChildElement(xmlDoc, Root, "XPos"	, (this.Left / fWidthPixelPerIn).ToString(System.Globalization.CultureInfo.InvariantCulture));
			addXmlChildElement(xmlDoc, Root, "YPos"	, (this.Top / fHeightPixelPerIn).ToString(System.Globalization.CultureInfo.InvariantCulture));
			addXmlChildElement(xmlDoc, Root, "Width", (this.Width / fWidthPixelPerIn).ToString(System.Globalization.CultureInfo.InvariantCulture));
			addXmlChildElement(xmlDoc, Root, "Height"	, (this.Height / fHeightPixelPerIn).ToString(System.Globalization.CultureInfo.InvariantCulture));
			// add on frame properties
			addXmlChildElement(xmlDoc, Root, "FrameColor"			, this.m_Frame.m_strFrameColor);
			addXmlChildElement(xmlDoc, Root, "FrameHighlightColor"	, this.m_Frame.m_strFrameHighlightColor);
			addXmlChildElement(xmlDoc, Root, "FrameStyle"			, this.m_Frame.m_strFrameStyle);
			addXmlChildElement(xmlDoc, Root, "FrameWidth"			, this.m_Frame.m_intFrameWidth.ToString());
            addXmlChildElement(xmlDoc, Root, "PanelEffectStyle"     , this.m_PanelEffect.m_strPanelEffectStyle);
		
			XmlElement XMLChild;
			// Compared in lower case here, so "Image" or "image" both add the image properties;
			// any other type adds no child element.
			if (m_Type.ToLower() == "image")
			{
				XMLChild = m_ImageEdit.getXMLFromImageProperty(xmlDoc);
				Root.AppendChild(XMLChild);
			}
			else if (m_Type.ToLower() == "text")
			{
				XMLChild = m_popText.getXMLFromTextProperty(xmlDoc);
				Root.AppendChild(XMLChild);
			}
 
			return Root;
		}

		/// <summary>
		/// Appends one child element whose text is set through InnerText, so XML special characters
		/// are escaped.
		/// </summary>
		private void addXmlChildElement(XmlDocument xmlDoc, XmlElement Root, string strName, string strValue)
		{
			XmlElement ChildElement;
			ChildElement = xmlDoc.CreateElement(strName);
			ChildElement.InnerText = strValue;
			Root.AppendChild(ChildElement);
		} 

		/// <summary>
		/// Passes straight through to the panel's TextEdit.
		/// </summary>
		public void setTextPropertyFromXML(System.Xml.XmlElement rootPanel)
		{
			m_popText.setTextPropertyFromXML(rootPanel);
		}
		
		public void setImagePropertyFromXML(System.Xml.XmlElement rootPanel, string strFileName)
		{
			m_ImageEdit.setImagePropertyFromXML(rootPanel, strFileName);
		}
		
/// <summary>
/// Saves leadimageCurrent as a jpg in a folder named after the project next to the project file and
/// records the relative path in m_ImageEdit. Example: project "C:\docs\album.xml" and panel "P1"
/// create "C:\docs\album_images\" and write "C:\docs\album_images\P1.jpg", storing
/// "album_images\P1.jpg".
/// </summary>
public void savePanelImage(string strProjectFileName, string strPanelName)
{
	string strProc = "poprtpnl!savePanelImage";
	try
	{
		string strProjectFilePath = "";
		string strProjectFileNameNE = "";
		string strPanelFilePath = "";
		string strPanelFileExt = "";
		string strImageFolder = "";
		string strImageFile = "";
		if (leadimageCurrent == null)
		{
			return;
		}
		// This call fills only strPanelFileExt, which is overwritten below; the path and name it
		// writes are replaced by the next call.
		seperateFilePath(m_strImagePath, ref strProjectFilePath, ref strProjectFileNameNE, ref strPanelFileExt);
		// The project file's extension goes into strPanelFilePath, which is not used afterwards.
		seperateFilePath(strProjectFileName, ref strProjectFilePath, ref strProjectFileNameNE, ref strPanelFilePath);
		// always save panel image in jpg format
		strPanelFileExt = "jpg";
		// The folder name is relative, so m_strImageFile stays valid if the project folder is
		// moved together with its images folder.
		strImageFolder = strProjectFileNameNE + "_images\\";
		strImageFile = strImageFolder + strPanelName + "." + strPanelFileExt;
		// create all directories and subdirectories in the specified path unless they already exist
		System.IO.Directory.CreateDirectory(strProjectFilePath + strImageFolder);
		// The relative name is recorded only when saveImageFile reports success.
		if (saveImageFile(strProjectFilePath + strImageFile))
		{
			m_ImageEdit.m_strImageFile    = strImageFile;
		}
	}
	catch(System.Exception excep)
	{
		m_poErrLog.logError( strProc, excep);
	}
}

/// <summary>
/// Splits a backslash path into its folder (with the trailing backslash), its name before the first
/// dot, and the text after that dot. Example: "C:\proj\book.pop" gives "C:\proj\", "book" and
/// "pop". With no dot, or a dot in first position, sFileExt keeps whatever the caller passed in.
/// </summary>
private bool seperateFilePath(string sFile, ref string sPath, ref string sFileName, ref string sFileExt)
{
	try
	{
		sPath	= "";
		int iLoc = sFile.IndexOf("\\");
		// The loop stops at a backslash in first position, so a path starting with a backslash
		// keeps the rest as the file name.
		while (iLoc > 0)
		{
			sPath += sFile.Substring(0, iLoc + 1);
			sFile = sFile.Substring(iLoc+1, sFile.Length - iLoc - 1);
			iLoc = sFile.IndexOf("\\");
		}
		// The first dot is used, so "a.b.jpg" gives the name "a" and the extension "b.jpg".
		iLoc = sFile.IndexOf(".");
		if (iLoc > 0)
		{
			sFileName	= sFile.Substring(0, iLoc);
			sFileExt	= sFile.Substring(iLoc + 1, sFile.Length - iLoc - 1);
		}
		else
		{
			sFileName	= sFile;
		}
		return true;
	}
	catch
	{
		return false;
	}
}
/// <summary>
/// Writes leadimageCurrent with fixed codec settings. Errors are logged and false is returned, so
/// the caller records the file name only after a write that succeeded.
/// </summary>
private bool saveImageFile(string strImageFile)
{
	string strProc = "poprtpnl!saveImageFile";
	try
	{
		// The quality factor, format and pixel format are given as raw numbers cast to LEAD enums.
		Codecs codImg = new Codecs();
		codImg.SetSaveQFactor((Codecs.QFactorConstants)(-10), 2);
		codImg.Save(leadimageCurrent, strImageFile, (LEAD.Drawing.Imaging.ImageFormat)98, (LEAD.Drawing.Imaging.PixelFormat)137229, (Codecs.SaveModifyConstants)(0));
		return true;
	}
	catch(System.Exception excep)
	{
		m_poErrLog.logError( strProc, excep);
		return false;
	}
}

		private void poprtpnl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{

		}

		/// <summary>
		/// Clips the panel to the effect's shape when an effect is on, and restores the full
		/// rectangle by setting a null Region when it is off.
		/// </summary>
		public void addPanelEffect()
		{
            string strProc = "poprtpnl!addPanelEffect";
            try
            {
                // The Region object is taken from m_PanelEffect as it is, so the effect's size
                // must already match the panel, as pbxMain_Resize ensures.
                if (this.m_PanelEffect.m_bPanelEffect == true)
                {
                    this.Region = this.m_PanelEffect.PanelEffectRegion;
                }
                else
                {
                    this.Region = null;
                }
                // The picture box is a window of its own, which Mono does not clip to the panel's Region.
                this.pbxMain.Region = this.Region;
                this.Refresh();
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}
 
		/// <summary>
		/// Builds a stand-alone picture for printing, with either the panel effect or the frame
		/// applied; text panels, a missing picture or any error give null, and the caller owns the
		/// returned image.
		/// </summary>
		public System.Drawing.Image getPanelImageForPrint(int intWidth
            , int intHeight, bool bShrinkImageSize)			// intWidth, intHeight in pixels
		{
            string strProc = "poprtpnl!getPanelImageForPrint";
            try
            {
                // Exact "Text" match, so only that spelling is skipped here.
                if (m_Type == "Text")
                {
                    return null;
                }
                if (leadimageCurrent == null)
                {
                    return null;
                }
                double dImageDisplay;
                double dImageFinal;
                double dFrameRatio = 1;
                System.Drawing.Image imgPanelEffect;
                System.Drawing.Image imgPanelImage = leadimageCurrent.ToImage();
                // Without shrinking, the requested box is rescaled to the picture's own pixel size
                // with the box's aspect ratio kept, and dFrameRatio scales the frame width to
                // match.
                if (!bShrinkImageSize)
                {
                    dImageDisplay = (double)imgPanelImage.Height / (double)imgPanelImage.Width;
                    dImageFinal = (double)intHeight / (double)intWidth;
                    // Example: a 1000 by 800 picture (0.8) for a 500 by 500 box (1.0) takes the
                    // else branch, so the ratio is 800/500 = 1.6, the size becomes 800 by 800 and
                    // a frame width of 15 becomes 24.
                    if (dImageDisplay > dImageFinal)
                    {
                        dFrameRatio = (double)imgPanelImage.Width / (double)intWidth;
                        intWidth = imgPanelImage.Width;
                        intHeight = (int)(intWidth * dImageFinal);
                    }
                    else
                    {
                        dFrameRatio = (double)imgPanelImage.Height / (double)intHeight;
                        intHeight = imgPanelImage.Height;
                        intWidth = (int)(intHeight / dImageFinal);
                    }
                }
                // As on screen, a panel effect takes precedence over a frame.
                if (this.m_PanelEffect.m_bPanelEffect == true)
                {
                    System.Drawing.Image imgResize = m_PanelEffect.m_PanelEffectProcessing.resizeImage(imgPanelImage, intWidth, intHeight);
                    Bitmap TransBmpTemp = new Bitmap(imgResize);
                    // Pixels in the reserved near-white colour are turned white before the effect
                    // image is built from the resized picture.
                    GetConvertedBitmapByTransparentColor(ref TransBmpTemp);
                    if (imgResize != null)
                    {
                        imgResize.Dispose();
                    }
                    imgResize = TransBmpTemp;
                    // create panel effect images
                    imgPanelEffect = m_PanelEffect.m_PanelEffectProcessing.getPanelEffectImage(intWidth
                        , intHeight
                        , this.m_PanelEffect.m_strPanelEffectStyle
                        , imgResize);
                    imgResize.Dispose();
                    TransBmpTemp.Dispose();
                }
                else
                {
                    // With shrinking on, dFrameRatio stays 1 and the frame keeps its on-screen
                    // width.
                    if (m_Frame.m_bFrame)
                    {
                        // create image with frame
                        imgPanelEffect = m_Frame.m_FrameProcessing.getBevelFrameImage(
                            intWidth, intHeight, System.Convert.ToInt32(this.m_Frame.m_intFrameWidth * dFrameRatio)
                            , this.m_Frame.FrameColor
                            , this.m_Frame.FrameHighlightColor
                            , this.m_Frame.m_strFrameStyle, imgPanelImage);
                    }
                    else
                    {
                        // create image without frame
                        imgPanelEffect = this.m_Frame.m_FrameProcessing.resizeImage(imgPanelImage, intWidth, intHeight);
                    }
                }
                imgPanelImage.Dispose();
                // The temporary System.Drawing copy of the picture is released; only the returned
                // image survives.
                return imgPanelEffect;
            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
                return null;
            }
		}
 
		/// <summary>
		/// Replaces every pixel equal to TRANSPARENTCOLOR with white, in place, visiting each pixel
		/// once with GetPixel and SetPixel.
		/// </summary>
		private void GetConvertedBitmapByTransparentColor(ref Bitmap myBitmap)
		{
            string strProc = "poprtpnl!GetConvertedBitmapByTransparentColor";
            try
            {
                Color clrBitMap;
                for (int i = 0; i < myBitmap.Width; i++)
                {
                    for (int j = 0; j < myBitmap.Height; j++)
                    {
                        clrBitMap = myBitmap.GetPixel(i, j);
                        // The match is exact, so a pixel differing from (254,254,254) in any
                        // channel, or in alpha, is left unchanged.
                        if (clrBitMap == TRANSPARENTCOLOR)
                        {
                            myBitmap.SetPixel(i, j, System.Drawing.Color.White);
                        }
                    }
                }

            }
            catch (System.Exception excep)
            {
                m_poErrLog.logError(strProc, excep);
            }
		}
		/// <summary>
		/// True whenever the panel holds a full-size picture, whether it came from a file or from
		/// the editor.
		/// </summary>
		public bool ExistingSelectedPanelImage()
		{
			if (leadimageCurrent == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Delete is handled on pbxMain and on the control itself, so deletion works whichever one
		/// has focus.
		/// </summary>
		private void pbxMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete && this.OnDeletePanel != null)
			{
				this.OnDeletePanel(this, e);
			}
		}
		 
		/// <summary>
		/// Reached after mouseDownOnImage focuses the control.
		/// </summary>
		private void poprtpnl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete && this.OnDeletePanel != null)
			{
				this.OnDeletePanel(this, e);
			}
		}
		#endregion
	}
}
