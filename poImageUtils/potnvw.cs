/*
 * Shows one image thumbnail as a Windows Forms user control, with an optional title above it and
 * an optional file name below it, inside a border that is drawn on every paint. loadImage stores a
 * path, and refreshLTImage then lays out the child controls and loads the picture. GIF files load
 * through System.Drawing, and other files through the LEAD codecs, falling back to
 * System.Drawing.Bitmap. refreshLTImage scales the picture to fit between the labels and centres
 * the picture box. m_BorderStyle is shared by the click, mouse and selection handlers, and
 * DrawRectangle reads it to pick the border color and width. A click anywhere selects and
 * highlights the tile and raises OnImageClicked, while a double click raises OnImageDoubleClicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace poImageUtils
{
    /// <summary>
    /// DrawRectangle maps Highlight to the highlight color at width 3 and Active to the active-cell
    /// color at width 1. Every other value, MouseOver included, gets the plain border color at
    /// width 1.
    /// </summary>
    public enum BorderStyle
    {
        Normal = 0,
        Active = 1,
        Highlight = 2,
        MouseOver = 3
    }

    /// <summary>
    /// Summary description for potnvw.
    /// </summary>
    public class potnvw : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Label lblThumbTitle;
        private System.Windows.Forms.Label lblImageName;
        private System.Windows.Forms.PictureBox pbxThumbnail;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Pen width of the Highlight border; the other styles draw 1 pixel wide.
        /// </summary>
        const int m_intMaxBorderWidth = 3;
        const int MAXFILENAMETOSHOW = 23;

        public bool m_bAllowHightlight = true;
        public bool m_bAllowMouseover = true;
        public bool m_bDrawHightlightBorder = false;
        /// <summary>
        /// Set by a click and cleared by deselectThisControl and Load. While it is true, mouse
        /// enter and leave keep the border style, so the highlight stays after the pointer moves
        /// off.
        /// </summary>
        public bool m_bSelected;
        public bool m_bMouseOver = false;
        /// <summary>
        /// Full name as passed to showImagename, used for the tooltips; m_strShortImageName holds
        /// only the part after the last backslash.
        /// </summary>
        public string m_strImageName;
        public string m_strShortImageName;
        /// <summary>
        /// File read by refreshLTImage; an empty string makes it lay out the controls without
        /// loading anything.
        /// </summary>
        public string m_strImagePath;

        private string m_ShapeType;
        /// <summary>
        /// initParam fills these four fields on every Resize. They describe the border rectangle at
        /// 0,0, one pixel smaller than the control each way so the right and bottom edges stay
        /// inside it; a 280×248 control gives 279×247.
        /// </summary>
        private int m_intTop;
        private int m_intLeft;
        private int m_intHeight;
        private int m_intWidth;
        private Color m_borderColor;
        private Color m_borderHighlightColor;
        private Color m_cellActiveColor;

        string m_strTitle;
        bool m_bShowTitle;
        bool m_bShowImageName;
        /// <summary>
        /// Starts as Normal (0) until a mouse or click handler changes it.
        /// </summary>
        BorderStyle m_BorderStyle;
        private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();

        public delegate void imageClicked(object sender);
        public event imageClicked OnImageClicked;

        public delegate void imageDoubleClicked(object sender);
        public event imageDoubleClicked OnImageDoubleClicked;

        public string ShapeType
        {
            get
            {
                return m_ShapeType;
            }
            set
            {
                m_ShapeType = value;
            }
        }

        /// <summary>
        /// Refresh repaints at once, and the Paint handler redraws the border through
        /// DrawRectangle.
        /// </summary>
        public void draw()
        {
            Refresh();
        }

        /// <summary>
        /// Only the label height and text change here. The picture box layout reads the new height
        /// the next time resizeControl runs, on a resize or loadImage.
        /// </summary>
        public void showTitle(bool bShowTitle, string strTitle)
        {
            m_bShowTitle = bShowTitle;
            m_strTitle = strTitle;
            // When the title is hidden, its label height becomes 0. Showing it again gives back
            // the label's designed height of 16.
            if (!m_bShowTitle)
                lblThumbTitle.Height = 0;
            else
            {
                lblThumbTitle.Height = 16;
                lblThumbTitle.Text = m_strTitle;
            }
        }

        /// <summary>
        /// As with showTitle, the picture layout picks up a changed label height only on the next
        /// resize or loadImage.
        /// </summary>
        public void showImagename(bool bShowImagename, string strImagename)
        {
            string fn = "potnvw!showImagename";
            try
            {
                m_bShowImageName = bShowImagename;
                m_strImageName = strImagename;
                // A null name makes this call throw; the catch logs it and leaves the label text
                // and tooltips as they were.
                m_strShortImageName = getFileNameWithoutPath(m_strImageName);

                if (!m_bShowImageName)
                    lblImageName.Height = 0;
                else
                {
                    // The label, back at its designed height of 16 if it was hidden, shows the name
                    // without its folder. Names longer than 23 characters are cut to their first 20
                    // characters plus "...", which keeps the text at 23 characters or fewer. The
                    // full name stays available in the tooltips.
                    lblImageName.Height = 16;
                    if (m_strShortImageName.Length > MAXFILENAMETOSHOW)
                        lblImageName.Text = m_strShortImageName.Substring(0, 20) + "...";
                    else
                        lblImageName.Text = m_strShortImageName;

                    toolTip1.SetToolTip(this.lblImageName, m_strImageName);
                    toolTip1.SetToolTip(this.pbxThumbnail, m_strImageName);
                }
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(fn, ex);
            }

        }

        private string getFileNameWithoutPath(string sFile)
        {
            // Everything up to the last backslash is dropped, a leading one (a network share path)
            // too.
            int i = sFile.IndexOf("\\");
            // Example: "a\\b\\c.jpg" becomes "b\\c.jpg" and then "c.jpg"; a name without a
            // backslash comes back unchanged.
            while (i >= 0)
            {
                sFile = sFile.Substring(i + 1, sFile.Length - i - 1);
                i = sFile.IndexOf("\\");
            }
            return sFile;
        }
        
        /// <summary>
        /// Draws the border directly on the control with a pen chosen from m_BorderStyle. The
        /// height leaves out the name label and the pen width, so the frame ends above the name;
        /// with a 248-high control, a 16-pixel label and Highlight, the height is 247 - 16 - 3 =
        /// 228.
        /// </summary>
        protected void DrawRectangle()
        {
            string fn = "potnvw!DrawRectangle";
            try
            {
                Color clHighlight;
                int intBorderWidth;

                // Create a Graphics object on the Form.  
                System.Drawing.Graphics formGraphics = this.CreateGraphics();

                if (m_BorderStyle == poImageUtils.BorderStyle.Highlight)
                {
                    clHighlight = m_borderHighlightColor;
                    intBorderWidth = m_intMaxBorderWidth;
                }
                else if (m_BorderStyle == poImageUtils.BorderStyle.Active)
                {
                    clHighlight = m_cellActiveColor;
                    intBorderWidth = 1;
                }
                else
                {
                    clHighlight = m_borderColor;
                    intBorderWidth = 1;
                }

                // Both the pen and the Graphics object are disposed right after drawing.
                Pen myPen = new Pen(clHighlight, intBorderWidth);

                // Create a rectangle.
                Rectangle myRectangle = new Rectangle(m_intLeft,
                    m_intTop, m_intWidth, m_intHeight - lblImageName.Height - intBorderWidth);

                // Draw the rectangle to the screen.
                formGraphics.DrawRectangle(myPen, myRectangle);
                myPen.Dispose();
                formGraphics.Dispose();
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(fn, ex);
            }
            catch
            {
                // Catches anything thrown that does not derive from Exception and logs it with a
                // fixed message.
                m_poErrLog.logError(fn, new System.SystemException("Non system excpetion encountered."));
            }
        }

        /// <summary>
        /// DoubleBuffer is set so that each Refresh repaints with less flicker.
        /// </summary>
        public potnvw()
        {
            // This call is required by the Windows.Forms Designer.

            SetStyle(ControlStyles.DoubleBuffer, true);
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Child controls and the tooltip are disposed only when disposing is true, not from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The thumbnail made by refreshLTImage is this tile's own.
                if (pbxThumbnail.Image != null)
                    pbxThumbnail.Image.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblThumbTitle = new System.Windows.Forms.Label();
            this.lblImageName = new System.Windows.Forms.Label();
            this.pbxThumbnail = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lblThumbTitle
            // 
            this.lblThumbTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblThumbTitle.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblThumbTitle.Location = new System.Drawing.Point(40, 8);
            this.lblThumbTitle.Name = "lblThumbTitle";
            this.lblThumbTitle.Size = new System.Drawing.Size(176, 16);
            this.lblThumbTitle.TabIndex = 0;
            this.lblThumbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblThumbTitle.Click += new System.EventHandler(this.lblThumbTitle_Click);
            this.lblThumbTitle.MouseEnter += new System.EventHandler(this.lblThumbTitle_MouseEnter);
            this.lblThumbTitle.MouseLeave += new System.EventHandler(this.lblThumbTitle_MouseLeave);
            this.lblThumbTitle.DoubleClick += new System.EventHandler(this.lblThumbTitle_DoubleClick);
            // 
            // lblImageName
            // 
            this.lblImageName.BackColor = System.Drawing.Color.White;
            this.lblImageName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblImageName.ForeColor = System.Drawing.Color.Black;
            this.lblImageName.Location = new System.Drawing.Point(40, 184);
            this.lblImageName.Name = "lblImageName";
            this.lblImageName.Size = new System.Drawing.Size(176, 16);
            this.lblImageName.TabIndex = 2;
            this.lblImageName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblImageName.Click += new System.EventHandler(this.lblImageName_Click);
            this.lblImageName.MouseEnter += new System.EventHandler(this.lblImageName_MouseEnter);
            this.lblImageName.MouseLeave += new System.EventHandler(this.lblImageName_MouseLeave);
            this.lblImageName.DoubleClick += new System.EventHandler(this.lblImageName_DoubleClick);
            // 
            // pbxThumbnail
            // 
            this.pbxThumbnail.BackColor = System.Drawing.Color.White;
            this.pbxThumbnail.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbxThumbnail.Location = new System.Drawing.Point(24, 48);
            this.pbxThumbnail.Name = "pbxThumbnail";
            this.pbxThumbnail.Size = new System.Drawing.Size(192, 120);
            this.pbxThumbnail.TabIndex = 3;
            this.pbxThumbnail.TabStop = false;
            this.pbxThumbnail.Click += new System.EventHandler(this.pbxThumbnail_Click);
            this.pbxThumbnail.MouseEnter += new System.EventHandler(this.pbxThumbnail_MouseEnter);
            this.pbxThumbnail.MouseLeave += new System.EventHandler(this.pbxThumbnail_MouseLeave);
            this.pbxThumbnail.DoubleClick += new System.EventHandler(this.pbxThumbnail_DoubleClick);
            // 
            // potnvw
            // 
            this.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Controls.Add(this.pbxThumbnail);
            this.Controls.Add(this.lblImageName);
            this.Controls.Add(this.lblThumbTitle);
            this.Name = "potnvw";
            this.Size = new System.Drawing.Size(280, 248);
            this.Click += new System.EventHandler(this.potnvw_Click);
            this.Resize += new System.EventHandler(this.potnvw_Resize);
            this.Load += new System.EventHandler(this.potnvw_Load);
            this.Enter += new System.EventHandler(this.potnvw_Enter);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.potnvw_Paint);
            this.MouseEnter += new System.EventHandler(this.potnvw_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.potnvw_MouseLeave);
            this.DoubleClick += new System.EventHandler(this.potnvw_DoubleClick);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Every paint, including those caused by Refresh, redraws the border in the current style.
        /// </summary>
        private void potnvw_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            DrawRectangle();
        }

        /// <summary>
        /// Recomputes the border rectangle from the current size and sets the three border colors.
        /// </summary>
        private void initParam()
        {
            m_intTop = 0;
            m_intLeft = 0;
            m_intWidth = this.Size.Width - 1;
            m_intHeight = this.Size.Height - 1;
            m_borderColor = Color.FromArgb(236, 233, 216);
            m_borderHighlightColor = Color.FromArgb(99, 117, 214);
            m_cellActiveColor = Color.FromArgb(99, 117, 214);
            ShapeType = "Rectangle";
        }

        /// <summary>
        /// Sets Highlight and gives the name label white text on the highlight color. It does not
        /// set m_bSelected; selectThisControl sets it before calling this.
        /// </summary>
        public void highlighCellBorder()
        {
            m_BorderStyle = poImageUtils.BorderStyle.Highlight;
            lblImageName.BackColor = m_borderHighlightColor;
            lblImageName.ForeColor = Color.FromArgb(255, 255, 255);
            Refresh();
        }

        /// <summary>
        /// Same change as onMouseEnter, but without checking m_bSelected.
        /// </summary>
        private void activeCellBorder()
        {
            m_BorderStyle = poImageUtils.BorderStyle.Active;
            Refresh();
        }

        /// <summary>
        /// Reverses selectThisControl: it clears the flag, restores black on white for the name
        /// label and the Normal border, and raises no event.
        /// </summary>
        public void deselectThisControl()
        {
            m_bSelected = false;
            m_BorderStyle = poImageUtils.BorderStyle.Normal;
            lblImageName.BackColor = Color.FromArgb(255, 255, 255);
            lblImageName.ForeColor = Color.FromArgb(0, 0, 0);
            Refresh();
        }

        /// <summary>
        /// initParam runs first so the border rectangle matches the new size. The thumbnail bitmap
        /// keeps its size until loadImage runs again, because only the boxes move.
        /// </summary>
        private void potnvw_Resize(object sender, System.EventArgs e)
        {
            initParam();
            resizeControl();
        }

        /// <summary>
        /// The title sits at 3,3 and is 6 pixels narrower than the control. The name label is
        /// pinned to the bottom at full width, and the picture box fills the area in between.
        /// Example for 280×248 with both labels 16 high: title width 274, name top 232, picture top
        /// 19 and height 248 - 19 - 6 - 16 = 207.
        /// </summary>
        private void resizeControl()
        {
            string fn = "potnvw!resizeControl";
            try
            {
                lblThumbTitle.Top = 3;
                lblThumbTitle.Left = 3;
                lblThumbTitle.Width = this.Width - 6;

                lblImageName.Top = this.Height - lblImageName.Height;
                lblImageName.Left = 0;
                lblImageName.Width = this.Width;

                pbxThumbnail.Top = lblThumbTitle.Top + lblThumbTitle.Height;
                pbxThumbnail.Left = lblThumbTitle.Left;
                pbxThumbnail.Width = lblThumbTitle.Width;

                // Without a name label, only a 3-pixel margin is kept at the bottom.
                if (lblImageName.Height == 0)
                    pbxThumbnail.Height = this.Height - pbxThumbnail.Top - 3;
                else
                    pbxThumbnail.Height = this.Height - pbxThumbnail.Top - 6 - lblImageName.Height;
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(fn, ex);
            }
        }

        private void potnvw_Load(object sender, System.EventArgs e)
        {
            m_bSelected = false;
        }

        private void potnvw_Enter(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// The tile is selected and highlighted before the event is raised, so handlers already see
        /// it as selected.
        /// </summary>
        private void selectThisControl()
        {
            m_bSelected = true;
            highlighCellBorder();
            if (OnImageClicked != null)
            {
                OnImageClicked(this);
            }
        }

        private void potnvw_Click(object sender, System.EventArgs e)
        {
            selectThisControl();
        }

        private void lblThumbTitle_Click(object sender, System.EventArgs e)
        {
            selectThisControl();
        }

        private void pbxThumbnail_Click(object sender, System.EventArgs e)
        {
            selectThisControl();
        }
        private void lblImageName_Click(object sender, System.EventArgs e)
        {
            selectThisControl();
        }

        /// <summary>
        /// Errors are logged, not thrown, so a failed load leaves the previous picture in place.
        /// </summary>
        public void loadImage(string strImagePath)
        {
            string fn = "potnvw!loadImage";
            try
            {
                m_strImagePath = strImagePath;
                refreshLTImage();
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(fn, ex);
            }
        }

        private void refreshLTImage()
        {
            string fn = "potnvw!refreshLTImage";
            
            try
            {
                // The layout comes first, because the sizes below and the centring offsets read
                // it.
                this.resizeControl();

                if (m_strImagePath == "")
                {
                    return;
                }

                int imgHeight = 0;
                int imgWidth = 0;
                int actWidth = lblThumbTitle.Width;
                // Same height that resizeControl gives the picture box, measured from the title's
                // bottom; actWidth equals the picture box width.
                if (lblImageName.Height == 0)
                    imgHeight = this.Height - lblThumbTitle.Top - lblThumbTitle.Height - 3;
                else
                    imgHeight = this.Height - lblThumbTitle.Top - lblThumbTitle.Height - 6 - lblImageName.Height;

                System.Drawing.Image.GetThumbnailImageAbort myCallback =
                    new System.Drawing.Image.GetThumbnailImageAbort(ThumbnailCallback);

                System.Drawing.Bitmap bmp;
                string strFileExt = getFileNameExt(m_strImagePath);
                // Compared in upper case, so "gif" and "Gif" also take the System.Drawing path and
                // skip the LEAD codecs.
                if (strFileExt.ToUpper() == "GIF")
                {
                    bmp = this.loadGIFThumbnailImage(m_strImagePath);
                }
                else
                {
                    LEAD.Drawing.Bitmap stamp = new LEAD.Drawing.Bitmap();

                    bool bLoaded = this.loadStampImage(ref stamp, m_strImagePath);
                    // The LEAD image is copied into a System.Drawing.Bitmap, and the using
                    // disposes the intermediate image.
                    if (bLoaded)
                        using (System.Drawing.Image stampImage = stamp.ToImage())
                            bmp = new System.Drawing.Bitmap(stampImage);
                    else
                        bmp = new System.Drawing.Bitmap(m_strImagePath);

                    stamp.Dispose();
                }

                // Fits the picture inside imgHeight × actWidth while keeping its shape. With a
                // 274×207 area, a 400×300 image (ratio 0.75, below 0.755) fills the width: 274 ×
                // 205. A 300×400 image (ratio 1.33) fills the height: 207 / 1.33 gives 155 × 207.
                double thumbRatio = (double)bmp.Height / (double)bmp.Width;
                double containerRatio = (double)imgHeight / (double)actWidth;

                if (thumbRatio > containerRatio)
                {
                    imgWidth = (int)(imgHeight / thumbRatio);
                }
                else
                {
                    imgWidth = actWidth;
                    imgHeight = (int)(actWidth * thumbRatio);
                }

                int x, y;
                // The offsets are taken from the box size before it shrinks and added after, so
                // the smaller box stays centred in the area resizeControl gave it. In the portrait
                // example, (274 - 155) / 2 = 59.
                x = (pbxThumbnail.Width - imgWidth) / 2;
                y = (pbxThumbnail.Height - imgHeight) / 2;

                pbxThumbnail.Height = imgHeight;
                pbxThumbnail.Width = imgWidth;

                pbxThumbnail.SizeMode = PictureBoxSizeMode.CenterImage;

                System.Drawing.Image oldImage = pbxThumbnail.Image;
                // The thumbnail is made at exactly the box size; myCallback is the required abort
                // delegate.
                pbxThumbnail.Image = bmp.GetThumbnailImage(imgWidth, imgHeight, myCallback, IntPtr.Zero);
                // The picture shown before and the loaded file's bitmap are no longer used.
                if (oldImage != null)
                    oldImage.Dispose();
                bmp.Dispose();
                pbxThumbnail.Top = pbxThumbnail.Top + y;
                pbxThumbnail.Left = pbxThumbnail.Left + x;
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(fn, ex);
            }
        }

        /// <summary>
        /// Returns true when the file's stored stamp loads, or when a full load succeeds and is
        /// scaled down. In all other cases it logs the error and returns false, and the codec is
        /// disposed on every path.
        /// </summary>
        private bool loadStampImage(ref LEAD.Drawing.Bitmap stamp, string strImageFilename)
        {
            string fn = "potnvw!loadStampImage";

            LEAD.Drawing.Imaging.Codecs.Codecs codec = new LEAD.Drawing.Imaging.Codecs.Codecs();
            string strFileExt = getFileNameExt(strImageFilename);
            try
            {
                try
                {
                    codec.LoadStamp(stamp, m_strImagePath);
                    return true;
                }
                catch (Exception e1)
                {
                    // The fallback is picked by the exact exception message text. Any other
                    // message, or a GIF file, is logged and gives false, and refreshLTImage then
                    // opens the file with System.Drawing.Bitmap.
                    if (e1.Message == "Stamp not found" && strFileExt.ToUpper() != "GIF")
                    {
                        try
                        {
                            codec.Load(stamp, m_strImagePath, LEAD.Drawing.Imaging.PixelFormat.B5G5R5, 0, 1);

                            #region resize
                            // Scales so the longer side is 200. A 1200×1600 image (ratio 1.33)
                            // becomes 150×200, a 1600×1200 image becomes 200×150, and a square
                            // image becomes 200×200.
                            double Ratio = (double)stamp.Height / (double)stamp.Width;

                            int size = 200;
                            int x, y;
                            if (Ratio > 1)
                            {
                                y = size;
                                x = (int)(size / Ratio);
                            }
                            else
                            {
                                x = size;
                                y = (int)(size * Ratio);
                            }

                            System.Drawing.Size sz = new System.Drawing.Size(x, y);
                            LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ResizeConstants option = LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ResizeConstants.SizeNone;
                            LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing imgProcess = new LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing();
                            imgProcess.Size(stamp, sz, option);
                            #endregion
                            return true;
                        }
                        catch (Exception E)
                        {
                            m_poErrLog.logError(fn, E);
                            return false;
                        }
                    }
                    else
                    {
                        m_poErrLog.logError(fn, e1);
                        return false;
                    }
                }
            }
            finally
            {
                codec.Dispose();
            }
        }

        /// <summary>
        /// Loads the whole GIF file as a bitmap; on failure it logs the error and returns null.
        /// </summary>
        private System.Drawing.Bitmap loadGIFThumbnailImage(string strImageFilename)
        {
            string fn = "potnvw!loadGIFThumbnailImage";

            try
            {
                System.Drawing.Image gifThumbnail = System.Drawing.Image.FromFile(strImageFilename);
                return (System.Drawing.Bitmap)gifThumbnail;
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(fn, ex);
                return null;
            }
        }

        /// <summary>
        /// Keeps only the text after the last period: "photo.v2.JPG" gives "JPG", and a name
        /// without a period comes back whole.
        /// </summary>
        private string getFileNameExt(string strFileName)
        {
            int posPeriod;

            string strName = strFileName;

            posPeriod = strName.IndexOf(".");
            while (posPeriod >= 0)
            {
                strName = strName.Substring(posPeriod + 1);
                posPeriod = strName.IndexOf(".");
            }

            return strName;
        }

        /// <summary>
        /// Passed to GetThumbnailImage; returning false means the thumbnail is never aborted.
        /// </summary>
        private bool ThumbnailCallback()
        {
            return false;
        }

        private void pbxThumbnail_DoubleClick(object sender, System.EventArgs e)
        {
            doubleClickImage();
        }

        /// <summary>
        /// Raises the event only; a double click changes neither the selection nor the border.
        /// </summary>
        private void doubleClickImage()
        {
            if (OnImageDoubleClicked != null)
            {
                OnImageDoubleClicked(this);
            }
        }
        
        private void potnvw_DoubleClick(object sender, System.EventArgs e)
        {
            doubleClickImage();
        }

        private void lblThumbTitle_DoubleClick(object sender, System.EventArgs e)
        {
            doubleClickImage();
        }

        private void lblImageName_DoubleClick(object sender, System.EventArgs e)
        {
            doubleClickImage();
        }

        private void pbxThumbnail_MouseEnter(object sender, System.EventArgs e)
        {
            onMouseEnter();
        }

        /// <summary>
        /// All four MouseEnter handlers route here, so entering any part of the tile gives the
        /// Active border unless the tile is selected.
        /// </summary>
        private void onMouseEnter()
        {
            if (!m_bSelected)
            {
                m_BorderStyle = poImageUtils.BorderStyle.Active;
                Refresh();
            }
        }

        /// <summary>
        /// All four MouseLeave handlers route here. Moving between a child and the control fires
        /// leave and then enter, which repaints twice.
        /// </summary>
        private void onMouseLeave()
        {
            if (!m_bSelected)
            {
                m_BorderStyle = poImageUtils.BorderStyle.Normal;
                Refresh();
            }
        }

        private void lblThumbTitle_MouseEnter(object sender, System.EventArgs e)
        {
            onMouseEnter();
        }

        private void lblImageName_MouseEnter(object sender, System.EventArgs e)
        {
            onMouseEnter();
        }

        private void potnvw_MouseEnter(object sender, System.EventArgs e)
        {
            onMouseEnter();
        }

        private void potnvw_MouseLeave(object sender, System.EventArgs e)
        {
            onMouseLeave();
        }

        private void lblThumbTitle_MouseLeave(object sender, System.EventArgs e)
        {
            onMouseLeave();
        }

        private void pbxThumbnail_MouseLeave(object sender, System.EventArgs e)
        {
            onMouseLeave();
        }

        private void lblImageName_MouseLeave(object sender, System.EventArgs e)
        {
            onMouseLeave();
        }

    }
}
