/*
 * Stores an image file path, with frame color and style fields, and converts the image part of a
 * panel's XML to and from that state. getXMLFromImageProperty writes an ImageProperty element that
 * holds only the ImageFile value. setImagePropertyFromXML reads the first ImageProperty element
 * back and resolves a relative file name against the project XML file's folder.
 */
using System;
using System.Xml;
namespace poprtpnl
{
    public class ImageEdit
    {
        public string m_strImageFile = "";
        public string m_strFrameColor = "";
        public string m_strFrameStyle = "";
        public ImageEdit()
        {
        }
        /// <summary>
        /// The returned element is created by xmlDoc but not attached, so the caller must append
        /// it; frame color and style are not written.
        /// </summary>
        public XmlElement getXMLFromImageProperty(XmlDocument xmlDoc)          
        {
            XmlElement imagePropertyNode = xmlDoc.CreateElement("ImageProperty");            
            addXmlChildElement(xmlDoc, imagePropertyNode, "ImageFile", m_strImageFile );
            return imagePropertyNode;
        }
        private void addXmlChildElement(XmlDocument xmlDoc, XmlElement Root, string strName, string strValue)
        {
            XmlElement e = xmlDoc.CreateElement(strName);
            e.InnerText = strValue;
            Root.AppendChild(e);
        }        
        private XmlElement addXmlChildNode(XmlDocument xmlDoc, XmlElement Root, string strName)
        {
            XmlElement e = xmlDoc.CreateElement(strName);
            Root.AppendChild(e);
            return e;
        }
        public void setImagePropertyFromXML(XmlElement rootPanel, string strProjectXMLFileName)
        {
            // GetElementsByTagName searches all descendants, not just direct children; when no
            // match exists, m_strImageFile keeps its previous value.
            XmlNodeList lstimageProperty = rootPanel.GetElementsByTagName("ImageProperty");
            if (lstimageProperty.Count > 0)
            {
                XmlElement objimageProperty = (XmlElement)lstimageProperty[0];
                string strImageFile = getValueByTagNameFromXML(objimageProperty, "ImageFile");
                m_strImageFile = getImageFilePath(strImageFile,strProjectXMLFileName) ;
            }
        }
        private string getValueByTagNameFromXML(XmlElement elem, string strTagName)
        {
            XmlNodeList lst = elem.GetElementsByTagName(strTagName);
            // The loop returns on its first pass, giving the first match's text, or "" when there
            // is none.
            for (int i = 0; i < lst.Count; i++)
            {
                return lst[i].InnerText;
            }
            return "";
        }        
        private string getImageFilePath(string strImageFile, string strProjectXMLFile) 
        {
            string sFilePath = "";
            string sFileName = "";
            string sFileExt  = "";
            if (strImageFile == "") return "";
            // A colon after the first character, as in "C:\img\a.png", marks the path as absolute,
            // so it is returned unchanged.
            if (strImageFile.IndexOf(":") >0)
            return strImageFile;
            seperateFilePath(strProjectXMLFile, ref sFilePath, ref sFileName, ref sFileExt);
            // sFilePath ends with a backslash, so "C:\proj\p.xml" plus "img\a.png" gives
            // "C:\proj\img\a.png".
            return sFilePath + strImageFile;
        }
        #region Help Functions
        private bool seperateFilePath(string sFile, ref string sPath, ref string sFileName, ref string sFileExt)
        {
            try
            {
                sPath = "";
                int iPos;
                iPos = sFile.IndexOf("\\");
                // A backslash at index 0 ends the loop and stays in the file part.
                while (iPos > 0)
                {
                    sPath = sPath + sFile.Substring(0, iPos + 1);
                    sFile = sFile.Substring(iPos + 1, sFile.Length - iPos - 1);
                    iPos = sFile.IndexOf("\\");

                }
                // Splits at the first dot, so "a.tar.gz" gives name "a" and extension "tar.gz".
                iPos = sFile.IndexOf(".");
                if (iPos > 0)
                {
                    sFileName = sFile.Substring(0, iPos);
                    sFileExt = sFile.Substring(iPos + 1, sFile.Length - iPos - 1);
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
        #endregion
    }
}
