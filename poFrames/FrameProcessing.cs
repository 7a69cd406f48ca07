/*
 * Draws frame pictures with GDI+ and fits images to a size with LEADTOOLS. getBevelFrameImage
 * paints the fitted background in the middle and four gradient sides around it. The three gradient
 * stops come from getGradientColorsAndPositions, with the middle stop lightened by
 * getFrameHightlightColor. resizeImage scales an image to cover a target size and crops the
 * centre; Frame also uses it for its background. Both image methods log errors through m_poErrLog
 * and return null instead of throwing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using poUtils;

// LEAD imports
using LEAD.Drawing;
using LEAD.Drawing.Imaging.ImageProcessing;

namespace poFrames
{
    public class FrameProcessing
    {
        poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
        public FrameProcessing()
        {
        }

        /// <summary>
        /// Builds a three-stop blend: frame color at both ends and the highlight between them. The
        /// highlight sits at 0.15 for "InnerBevel" and at 0.75 for any other style, including an
        /// empty one. The ref arrays are replaced, not filled.
        /// </summary>
        private void getGradientColorsAndPositions(string strBevelType, System.Drawing.Color FrameColor, System.Drawing.Color FrameHighlightColor, ref System.Drawing.Color[] colors, ref float[] fPositions)
        {
            string strMethod = "FrameProcessing!getGradientColorsAndPositions";
            try
            {

                int NumberColors;
                NumberColors = 3;			// Default to 3 colors.
                colors = new Color[NumberColors];
                fPositions = new float[NumberColors];

                colors[0] = FrameColor;
                colors[1] = FrameHighlightColor;
                colors[2] = FrameColor;

                fPositions[0] = (float)0.0;
                if (strBevelType == "InnerBevel")
                {
                    fPositions[1] = (float)0.15;
                }
                else
                {
                    fPositions[1] = (float)0.75;
                }
                fPositions[2] = (float)1.0;
            }
                
            catch (Exception ex)
            {
                m_poErrLog.logError(strMethod,ex);
            }
        }
        
        /// <summary>
        /// Raises each channel to at least 220 and drops alpha, so (10, 240, 100) becomes (220,
        /// 240, 220) and the highlight is always light.
        /// </summary>
        private System.Drawing.Color getFrameHightlightColor(System.Drawing.Color FrameColor)
        {
            byte r;
            byte g;
            byte b;
            r = 220;
            g = 220;
            b = 220;
            if (r < FrameColor.R)
            {
                r = FrameColor.R;
            }
            if (g < FrameColor.G)
            {
                g = FrameColor.G;
            }
            if (b < FrameColor.B)
            {
                b = FrameColor.B;
            }

            return System.Drawing.Color.FromArgb((int)r, (int)g, (int)b);
        }
        /// <summary>
        /// Draws an intWidth by intHeight image: four mitred sides, intFrameWidth wide, each a
        /// gradient from the inner edge to the outer edge, and inside them the background fitted
        /// through resizeImage, or white when there is none. Returns null on error.
        /// </summary>
        public System.Drawing.Image getBevelFrameImage(int intWidth, int intHeight, int intFrameWidth, System.Drawing.Color FrameColor, System.Drawing.Color FrameHighlightColor, string strBevelType, System.Drawing.Image BackgroundImage)
        {
            string strMethod = "FrameProcessing!getBevelFrameImage";
            try
            {
                int w = intWidth;
                int h = intHeight;
                int fw = intFrameWidth;
                System.Drawing.Bitmap bmpFrame = new System.Drawing.Bitmap(w, h);
                Graphics g = Graphics.FromImage(bmpFrame);
                g.Clear(System.Drawing.Color.White);

                // Example: a 196 by 146 image with fw 10 leaves a 176 by 126 inner area at (10,
                // 10). It is drawn over the white clear, and the resized copy is disposed once
                // drawn.
                System.Drawing.Image imageInside = resizeImage(BackgroundImage, w - 2 * fw, h - 2 * fw);
                if (imageInside != null)
                {
                    g.DrawImage(imageInside, new Rectangle(fw, fw, w - 2 * fw, h - 2 * fw));
                    imageInside.Dispose();
                }

                System.Drawing.Color[] colors = null;
                float[] fPositions = null;
                // The highlight passed in is lightened first, so even a dark highlight color comes
                // out at 220 or more per channel.
                getGradientColorsAndPositions(strBevelType, FrameColor, getFrameHightlightColor(FrameHighlightColor), ref colors, ref fPositions);
                ColorBlend blend = new ColorBlend();
                blend.Colors = colors;
                blend.Positions = fPositions;

                // Each side: its trapezoid, and the gradient's start (inner edge) and end (outer
                // edge), so "InnerBevel" has its highlight next to the picture.
                Point[][] sides = new Point[][] {
                    new Point[] { new Point(0, 0), new Point(w, 0), new Point(w - fw, fw), new Point(fw, fw) },
                    new Point[] { new Point(0, h), new Point(w, h), new Point(w - fw, h - fw), new Point(fw, h - fw) },
                    new Point[] { new Point(0, 0), new Point(fw, fw), new Point(fw, h - fw), new Point(0, h) },
                    new Point[] { new Point(w, 0), new Point(w - fw, fw), new Point(w - fw, h - fw), new Point(w, h) } };
                // For the top side the gradient runs from (0, fw) up to (0, 0). With fw 10 and
                // "InnerBevel", the highlight therefore lies at y 8.5, that is 0.15 of the way out
                // from the inner edge. The left side runs the same way from x fw to x 0.
                Point[][] ends = new Point[][] {
                    new Point[] { new Point(0, fw), new Point(0, 0) },
                    new Point[] { new Point(0, h - fw), new Point(0, h) },
                    new Point[] { new Point(fw, 0), new Point(0, 0) },
                    new Point[] { new Point(w - fw, 0), new Point(w, 0) } };
                // With fw 0 a side's start and end points would coincide, so no side is drawn and
                // only the white and the background remain.
                for (int i = 0; i < 4 && fw > 0; i++)
                {
                    // The two colors given here are replaced by InterpolationColors on the next
                    // line.
                    LinearGradientBrush brush = new LinearGradientBrush(ends[i][0], ends[i][1], FrameColor, FrameColor);
                    brush.InterpolationColors = blend;
                    brush.WrapMode = WrapMode.TileFlipXY;
                    g.FillPolygon(brush, sides[i]);
                    brush.Dispose();
                }
                g.Dispose();
                return bmpFrame;
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(strMethod, ex);
                return null;
            }
        }
        /// <summary>
        /// Scales so the image covers the whole target, then crops the centre. Example: 200 by 100
        /// into 80 by 60 gives imageRatio 0.5, which is not above 0.75. The image is sized to 120
        /// by 60 and trimmed at (20, 0) to 80 by 60. Returns null for a null image or on error.
        /// </summary>
        public System.Drawing.Image resizeImage(System.Drawing.Image image, int intNewWidth, int intNewHeight)
        {
            string strMethod = "FrameProcessing!resizeImage";
            try
            {
                if (image == null)
                {
                    return null;
                }
                int iBottom;    //Maximum dimension of the new image
                int iRight;     //Maximum dimension of the new image

                double imageRatio = (double)image.Height / (double)image.Width;
                double resizeRatio = (double)intNewHeight / (double)intNewWidth;


                // If the image is relatively taller than the target, the width fixes the scale and
                // the height overflows. Otherwise the height fixes it and the width overflows. The
                // int casts truncate.
                if (imageRatio > resizeRatio)
                {
                    iRight = intNewWidth;
                    iBottom = (int)(intNewWidth * imageRatio);
                }
                else
                {
                    iBottom = intNewHeight;
                    iRight = (int)(intNewHeight / imageRatio);
                }

                //Resize and trim off portions of the image that don't fit the image area

                int nXOrigin = (iRight - intNewWidth) / 2;
                // Half the overflow goes on each side to keep the crop centred; integer division
                // drops an odd pixel.
                int nYOrigin = (iBottom - intNewHeight) / 2;

                //Create a LEADTOOLS image from a .NET Frameworks image
                LEAD.Drawing.Image oLeadImage = LEAD.Drawing.Image.FromImage(image);

                Rectangle oRect = new Rectangle(nXOrigin, nYOrigin, intNewWidth, intNewHeight);
                Size oSize = new Size(iRight, iBottom);
                ImageProcessing.ResizeConstants oResize;
                oResize = ImageProcessing.ResizeConstants.OpaqueUsePaletteColor;

                ImageProcessing oProcessing = new ImageProcessing();
                oProcessing.Size(oLeadImage, oSize, oResize);
                oProcessing.Trim(oLeadImage, oRect);
                oProcessing.Flip(oLeadImage);

                // The caller owns this new System.Drawing.Image, and the LEAD copy is disposed.
                System.Drawing.Image imageResize = oLeadImage.ToImage();
                oLeadImage.Dispose();
                return imageResize;
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(strMethod,ex);
                return null;
            }
            
        }

        
    }
}
