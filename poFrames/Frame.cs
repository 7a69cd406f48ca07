/*
 * Holds one frame's settings, as filled in by FrameCollection, and turns them into a picture.
 * Setting BackgroundImage fits it to m_intWidth by m_intHeight through m_FrameProcessing, so the
 * size fields must be set first. loadFrameImage then builds m_image and its Bitmap copy m_bitmap.
 * With no frame color, it only fits the background 4 pixels smaller. Otherwise it asks
 * FrameProcessing for a bevelled frame. Errors inside loadFrameImage are logged, not thrown.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using poUtils;

namespace poFrames
{
    public class Frame
    {
        #region Declarations
        public Color m_FrameColor;
        public Color m_FrameHighlightColor;
        public bool m_bFrame = false;
        public string Name = "";
        
        public int m_intWidth = 0;
        public int m_intHeight = 0;
        public int m_intFrameWidth = 0;
        /// <summary>
        /// Colors are stored as decimal strings of a packed ARGB integer, read by
        /// Color.FromArgb(int); for example "-1" is opaque white. An empty string means the White
        /// default.
        /// </summary>
        public string m_strFrameColor = "";
        public string m_strFrameHighlightColor = "";
        public string m_strFrameStyle = "";
        
        public System.Drawing.Image m_image;
        public System.Drawing.Bitmap m_bitmap;
        public System.Drawing.Image BackgroundImage
        {
            get
            {
                return m_backgroundImage;
            }
            set
            {
                m_backgroundImage = value;
                // A null value is stored as is. Otherwise a resized copy is stored at the current
                // size, so a later size change does not resize it again.
                if( m_backgroundImage != null)
                {
                    // Resize Background Image.
                    m_backgroundImage = m_FrameProcessing.resizeImage(m_backgroundImage, m_intWidth , m_intHeight );
                }
                
            }
        }
		

        System.Drawing.Image m_backgroundImage = null;
        public FrameProcessing m_FrameProcessing = new FrameProcessing();
        poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
        #endregion
        public Color FrameColor
        {
            set
            {
                m_FrameColor = value;
            }
            
            // Each read recomputes the color from m_strFrameColor and overwrites m_FrameColor, so
            // a value given to the setter lasts only until the next read. A non-numeric string
            // makes int.Parse throw FormatException to the caller.
            get
            {
                if (m_strFrameColor == "")
                {
                    // Default
                    m_FrameColor = Color.White;
                }
                else
                {
                    m_FrameColor = Color.FromArgb(int.Parse(m_strFrameColor));
                }
                return m_FrameColor;
            }
        }
        public Color FrameHighlightColor
        {
            set
            {
                m_FrameHighlightColor = value;
            }
            
            // Works like FrameColor, but reads m_strFrameHighlightColor.
            get
            {
                if (m_strFrameHighlightColor == "")
                {
                    // Default
                    m_FrameHighlightColor = Color.White;
                }
                else
                {
                    m_FrameHighlightColor = Color.FromArgb(int.Parse(m_strFrameHighlightColor));
                }

                return m_FrameHighlightColor;
            }
        }
        public Frame()
        {
        }
        /// <summary>
        /// blnDrawBackgroundImage matters only when m_strFrameColor is empty. With a color set, the
        /// bevel frame is drawn with m_backgroundImage inside it. Example: a 200 by 150 frame gives
        /// a 196 by 146 image.
        /// </summary>
        public void loadFrameImage(bool blnDrawBackgroundImage)
        {
            string strMethod = "Frame!loadFrameImage";
            try
            {
                System.Drawing.Color FrameColor;
                if (m_strFrameColor == "")
                {
                    // Default
                    FrameColor = System.Drawing.Color.White;
                    this.FrameHighlightColor = System.Drawing.Color.White;
                    m_strFrameStyle = "";
                    if (blnDrawBackgroundImage == true)
                    {
                        m_image = m_FrameProcessing.resizeImage(m_backgroundImage, m_intWidth - 4, m_intHeight - 4);
                        // resizeImage returns null for a null background, and then m_bitmap keeps
                        // its earlier value.
                        if (m_image != null)
                        {
                            m_bitmap = new Bitmap(m_image);
                        }
                    }
                    else
                    {
                        m_image = null;
                        m_bitmap = null;
                    }
                }
                else
                {
                    // If this string is not numeric, Convert.ToInt32 throws before anything is
                    // disposed. The catch logs it, and m_image and m_bitmap stay as they were.
                    FrameColor = System.Drawing.Color.FromArgb(System.Convert.ToInt32(m_strFrameColor));
                    // An empty highlight string gives White, as in the FrameHighlightColor getter.
                    this.FrameHighlightColor = m_strFrameHighlightColor == "" ? System.Drawing.Color.White : System.Drawing.Color.FromArgb(System.Convert.ToInt32(m_strFrameHighlightColor));

                    if (m_image != null)
                        m_image.Dispose();
                    m_image = m_FrameProcessing.getBevelFrameImage(m_intWidth - 4, m_intHeight - 4, m_intFrameWidth, FrameColor, FrameHighlightColor, m_strFrameStyle, m_backgroundImage);
                    // The old bitmap is disposed once the new one is made; the callers show the new one.
                    System.Drawing.Bitmap bmpOld = m_bitmap;
                    m_bitmap = new Bitmap(m_image);
                    if (bmpOld != null)
                        bmpOld.Dispose();
                }
            }
            
            catch (Exception ex)
            {
                m_poErrLog.logError(strMethod,ex);
            }
        }
    }
}
