/*
 * Builds a list of panel effects from an XML template, giving each the collection's size and
 * background image. m_intWidth and m_intHeight must be set before BackgroundImage is assigned and
 * before loading, because the setter resizes to width minus 4 by height minus 4 and every loaded
 * effect copies these values. Loading errors are logged, not thrown, and effects added before the
 * error stay in the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;

namespace poPanelEffects
{
    public class PanelEffectCollection : System.Collections.CollectionBase
    {

        /// <summary>
        /// Public, so assigning this field directly skips the resize that the BackgroundImage
        /// property performs.
        /// </summary>
        public System.Drawing.Image m_backgroundImage = null;
      
        public PanelEffectProcessing m_PanelEffectProcessing = new PanelEffectProcessing();
        
        public int m_intWidth;
        public int m_intHeight;
       
        public int m_intFrameWidth;
        public System.Drawing.Image BackgroundImage
        {
            get { return m_backgroundImage; }
            set
            {
                int nWidth = this.m_intWidth - 4;
                int nHeight = this.m_intHeight - 4;
                this.m_backgroundImage = value;
                // Unlike PanelEffect's setter, any non-null image is resized, even one already at
                // the target size. resizeImage returns null on failure, which leaves the
                // collection with no background.
                if(this.m_backgroundImage!=null)
                    this.m_backgroundImage = this.m_PanelEffectProcessing.resizeImage(this.m_backgroundImage, nWidth, nHeight);
            }
        }

        private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();

        public PanelEffectCollection()
        { }

        public void Add(PanelEffect aPanelEffect)
        {
            this.List.Add(aPanelEffect);
        }
        
        /// <summary>
        /// An out-of-range index is ignored rather than raising an error.
        /// </summary>
        public void Remove(int index)
        {
            // Check that the index is within range
            if (index > Count - 1 || index < 0)
            {
                return;
            }
            else
            {
                List.RemoveAt(index);
            }
        }
               
        /// <summary>
        /// There is no range check here, so a bad index raises the exception thrown by
        /// CollectionBase's List.
        /// </summary>
        public PanelEffect Item(int Index)
        {
            // The appropriate item is retrieved from the List object and
            // explicitly cast to the PanelEffect type, then returned to the
            // caller.
            return (PanelEffect)List[Index];
        }

        public void loadPanelEffectTemplateFromXMLFile(string strXMLFile)
        {
            string strMethodName = "PanelEffectCollection!loadPanelEffectTemplateFromXMLFile";
            System.Xml.XmlTextReader xmlReader = null;
            try
            {
                // Set anew for each PanelEffect element, so one without the style attribute has
                // no style.
                string strPanelEffectStyle = "", strName = "";

                xmlReader = new XmlTextReader(strXMLFile);
                // With no resolver, external resources referenced by the document are not fetched.
                xmlReader.XmlResolver = null;


                // MoveToContent stops on the root element and the first Read steps past it, so
                // only PanelEffect elements below the root are added.
                xmlReader.MoveToContent();
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == System.Xml.XmlNodeType.Element && xmlReader.Name == "PanelEffect")
                    {
                        //Get Attribute
                        strPanelEffectStyle = strName = "";
                        while (xmlReader.MoveToNextAttribute())
                        {
                            // Attribute names are compared case-insensitively, and any other
                            // attributes are ignored.
                            if (xmlReader.Name.ToUpper() == "NAME")
                            {
                                strName = xmlReader.Value;
                            }
                            else if (xmlReader.Name.ToUpper() == "PANELEFFECTSTYLE")
                            {
                                strPanelEffectStyle = xmlReader.Value;
                            }
                           
                        }

                        PanelEffect newPanelEffect = new PanelEffect();              
                       
                        newPanelEffect.m_strPanelEffectStyle = strPanelEffectStyle;
                        newPanelEffect.Name = strName;
                        newPanelEffect.m_intWidth = this.m_intWidth;
                        newPanelEffect.m_intHeight = this.m_intHeight;
                        
                        // Width and height are set first because this setter sizes the image from
                        // them. When the collection's image already has the target size, the
                        // setter keeps it, so the effects share that one image object.
                        newPanelEffect.BackgroundImage = this.m_backgroundImage; 
                       
                        this.Add(newPanelEffect);
                    }
                }
                
            }
            catch (Exception err)
            {
                m_poErrLog.logError(strMethodName, err);
            }
            finally
            {
                if (xmlReader != null)
                    xmlReader.Close();
            }
        }
    }
}
