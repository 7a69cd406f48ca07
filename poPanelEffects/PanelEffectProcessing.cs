/*
 * Builds the bitmaps and regions for panel effects. It scales and centre-crops pictures with the
 * LEAD imaging library, draws a background, and paints everything outside the effect's outline a
 * fixed near-white colour. getPanelEffectImage and getPanelEffectRegion both take their shape from
 * getPanelEffectGraphicsPath for the given style, so the image mask and the clip region line up.
 * Failures in the image methods are logged and reported by returning null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LEAD.Drawing.Imaging.ImageProcessing;
using poUtils;
using LEAD.Drawing;
using Bitmap = System.Drawing.Bitmap;

namespace poPanelEffects
{
    public partial class PanelEffectProcessing
    {
        /// <summary>
        /// Fills the area outside the effect shape and stays opaque in the result.
        /// </summary>
        private System.Drawing.Color TRANSPARENTCOLOR = Color.FromArgb(254, 254, 254);
        /// <summary>
        /// Marks the inside of the shape and is then made transparent so the background shows
        /// through. It must differ from TRANSPARENTCOLOR, or the whole mask would vanish.
        /// </summary>
        private System.Drawing.Color TRANSPARENTPANELEFFECTCOLOR = Color.FromArgb(253, 253, 253);

        private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();

        public PanelEffectProcessing()
        {
            
        }

        /// <summary>
        /// Returns a new bitmap of the given size.
        /// </summary>
        public System.Drawing.Image getPanelEffectImage( int intWidth, int intHeight, string strPanelEffectType, System.Drawing.Image BackgroundImage)
        {
            string strMethodName = "PanelEffectProcessing!getPanelEffectImage";
            try
            {
                Bitmap bmpResult = new Bitmap(intWidth, intHeight);
                Graphics gpResult = Graphics.FromImage(bmpResult);
                if (BackgroundImage != null)
                {
                    // Going through resizeImage means the background is scaled to cover,
                    // centre-cropped and flipped before drawing. The temporary copy is disposed
                    // afterwards.
                    System.Drawing.Image bk= this.resizeImage(BackgroundImage, intWidth, intHeight);       
                    Rectangle destRect = new Rectangle(0, 0, intWidth, intHeight);
                    gpResult.DrawImage(bk, destRect);    
                    bk.Dispose();
                }
                   
                // With no style, the result is just the background, or a blank bitmap when there
                // is none.
                if (strPanelEffectType == "")
                {
                    gpResult.Dispose();
                    return bmpResult;
                }

                Bitmap bmpPhotoTemp = new Bitmap(intWidth, intHeight);
                Graphics gpPhotoTemp = Graphics.FromImage(bmpPhotoTemp);

                //clear back ground as transparent
                SolidBrush solidBrush = new SolidBrush(this.TRANSPARENTCOLOR);
                // First mask step: the whole temporary bitmap gets the outside colour.
                gpPhotoTemp.FillRectangle(solidBrush, 0, 0, intWidth, intHeight);
                solidBrush.Dispose();


                GraphicsPath setCellPath = this.getPanelEffectGraphicsPath(intWidth, intHeight, strPanelEffectType);
                System.Drawing.Region setCellRegion = new System.Drawing.Region(setCellPath);

                solidBrush = new SolidBrush(this.TRANSPARENTPANELEFFECTCOLOR);
                // The shape then gets the inside colour, which MakeTransparent clears, leaving an
                // opaque border of the outside colour around a see-through hole.
                gpPhotoTemp.FillRegion(solidBrush, setCellRegion);
                solidBrush.Dispose();
                setCellRegion.Dispose();
                setCellPath.Dispose();
                gpPhotoTemp.Dispose();
                bmpPhotoTemp.MakeTransparent(this.TRANSPARENTPANELEFFECTCOLOR);
                
                Rectangle destRect1 = new Rectangle(0, 0, intWidth, intHeight);
                // Drawing the mask over the result covers everything outside the shape and keeps
                // the background inside it.
                gpResult.DrawImage(bmpPhotoTemp, destRect1);    
                bmpPhotoTemp.Dispose();
                gpResult.Dispose();
  
                return bmpResult;
            }
            catch (Exception err)
            {
                // Any exception, including one caused by a failed background resize, is logged and
                // yields null.
                m_poErrLog.logError(strMethodName, err);
                return null;
            }
        }

        /// <summary>
        /// Scales the image to cover the target box while keeping its aspect ratio, then keeps the
        /// centred target-sized part and flips it. It returns null after logging any error.
        /// </summary>
        public System.Drawing.Image resizeImage(System.Drawing.Image image, int intNewWidth, int intNewHeight)
        {
            string strMethodName = "PanelEffectProcessing!resizeImage";
            try
            {
                int width, height;

                // Height over width, e.g. 0.75 for a 400x300 picture.
                Double srcImageHeightToWidthRatio = (Double)image.Height / image.Width;
                Double newImageHeightToWidthRatio = (Double)intNewHeight / intNewWidth;
                // The source's relatively wider side is fitted to the target so the other side
                // overflows. For example, 400x300 (0.75) into 200x100 (0.5) gives width 200 and
                // height 150.
                if (srcImageHeightToWidthRatio > newImageHeightToWidthRatio)
                {
                    width = intNewWidth;
                    height = (int)(intNewWidth * srcImageHeightToWidthRatio);
                }
                else
                {
                    height = intNewHeight;
                    // For example, 400x200 (0.5) into 100x100 (1.0) gives height 100 and width
                    // 200.
                    width = (int)(intNewHeight / srcImageHeightToWidthRatio);
                }

                // These offsets centre the crop. In the 200x150 case x is 0 and y is 25, so rows
                // 25 to 124 are kept; in the 200x100 case x is 50 and y is 0.
                int x = (width - intNewWidth) / 2;
                int y = (height - intNewHeight) / 2;

                LEAD.Drawing.Image lead = LEAD.Drawing.Image.FromImage(image);
                Rectangle cropRect = new Rectangle(x, y, intNewWidth, intNewHeight);
                Size size = new Size(width, height);

                LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ResizeConstants resizeConst = default(LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing.ResizeConstants);
                LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing imageProcessing = new LEAD.Drawing.Imaging.ImageProcessing.ImageProcessing();
                imageProcessing.Size(lead, size, resizeConst);
                
            
                //Crop Image in the center
                imageProcessing.Trim(lead, cropRect);

                //Because PhotoShop scannning in frame is the same as stage.Use Flip to draw image to the picture in stage.
                imageProcessing.Flip(lead);

                // Converted back to a System.Drawing image before the LEAD image is disposed.
                System.Drawing.Image newImage = lead.ToImage();


                lead.Dispose();
                return newImage;
            }
            catch (Exception err)
            {
                m_poErrLog.logError(strMethodName, err);
                return null;
            }
        }
        
        /// <summary>
        /// Returns a new Region built from the same path getPanelEffectImage masks with; the path
        /// is disposed once the region exists.
        /// </summary>
        public System.Drawing.Region getPanelEffectRegion(int intWidth, int intHeight, string strPanelEffectType)
        {
            GraphicsPath path = this.getPanelEffectGraphicsPath(intWidth, intHeight, strPanelEffectType);

            System.Drawing.Region rg = new System.Drawing.Region(path);
            path.Dispose();
 
            return rg;
           
        }
       

        /// <summary>
        /// Returns the largest square centred in the box: for 200x150, side 150 at (25, 0).
        /// </summary>
        private Rectangle getSquareRectangle(int intWidth, int intHeight)
        {
            int x = 0, y = 0, d = 0;
            if (intHeight > intWidth)
            {
                d = intWidth;
            }
            else
            {
                d = intHeight;
            }
            x = (intWidth - d) / 2;
            y = (intHeight - d) / 2;

            return new Rectangle(x, y, d, d);
        }
    }
}
