/*
 * Holds one panel effect's settings and produces its outline region and rendered image through its
 * own PanelEffectProcessing instance. Width, height and style must be set before BackgroundImage
 * is assigned or loadPanelEffectImage is called, because both size their images from those fields.
 */
using System.Drawing;

namespace poPanelEffects
{
    public class PanelEffect
    {
        public bool m_bPanelEffect = false;
        public string Name = "";
        public int m_intWidth = 0;
        public int m_intHeight = 0;
        public string m_strPanelEffectStyle = "";
        private System.Drawing.Region m_region=null;
        public System.Drawing.Image m_image=null;
        public System.Drawing.Bitmap m_bitmap=null;
        private System.Drawing.Image m_backgroundImage = null;
      
        public PanelEffectProcessing m_PanelEffectProcessing = new PanelEffectProcessing();
        public string m_strFrameColor="";
        public string m_strFrameStyle="";
        
        /// <summary>
        /// Rebuilt on every read from the current size and style, so a value given to the setter is
        /// replaced on the next get. Each read returns a new Region, or null while m_bPanelEffect
        /// is false.
        /// </summary>
        public System.Drawing.Region PanelEffectRegion
        {
            get 
            {
                if (this.m_bPanelEffect == false) 
                    this.m_region = null;
                else
                    this.m_region = this.m_PanelEffectProcessing.getPanelEffectRegion(this.m_intWidth, this.m_intHeight, this.m_strPanelEffectStyle);
                return m_region; 
            }
            set { m_region = value; }
        }

        public System.Drawing.Image BackgroundImage
        {
            get { return m_backgroundImage; }
            set 
            {
                // The target is 4 smaller in each direction: a 200x150 panel gives 196x146, the
                // size loadPanelEffectImage renders at.
                int nWidth = this.m_intWidth - 4;
                int nHeight = this.m_intHeight - 4;
                this.m_backgroundImage = value; 
                // The image is replaced by a resized copy only when both its width and its height
                // differ from the target. If just one matches, the assigned image is kept as is.
                if (this.m_backgroundImage != null && this.m_backgroundImage.Width != nWidth && this.m_backgroundImage.Height != nHeight)
                {
                    this.m_backgroundImage = this.m_PanelEffectProcessing.resizeImage(this.m_backgroundImage, nWidth, nHeight);
                }
            }
        }
       
        public PanelEffect()
		{
            
		}
        /// <summary>
        /// m_bitmap is a new Bitmap built from m_image, so the two are separate objects.
        /// </summary>
        public void loadPanelEffectImage()
        {
            //Load Panel Effect Image
            this.m_image = this.m_PanelEffectProcessing.getPanelEffectImage(this.m_intWidth - 4, this.m_intHeight - 4, this.m_strPanelEffectStyle,this.m_backgroundImage);
            // If getPanelEffectImage logged an error and returned null, there is no bitmap either.
            this.m_bitmap = this.m_image == null ? null : new Bitmap(this.m_image);
        }
    }
}
