/*
 * Reads frame definitions from an XML template and keeps the resulting Frame objects in list
 * order. The caller sets m_intWidth, m_intHeight and BackgroundImage first. Each Frame element's
 * attributes are copied, with these shared values, into a new Frame. Its loadFrameImage(false)
 * builds the picture, and then the frame is added. A read or parse failure is logged and ends the
 * load, keeping the frames already added.
 */
using System;
using System.Collections.Generic;
using poUtils;
using System.Drawing;
using System.Xml;

namespace poFrames
{
    public class FrameCollection:System.Collections.CollectionBase
    {
        #region Declarations
        public int m_intWidth;
        public int m_intHeight;
        public int m_intFrameWidth;

        public System.Drawing.Image m_backgroundImage = null;
        public System.Drawing.Image BackgroundImage
        {
            get
            {
                return m_backgroundImage;
            }
            set
            {
                m_backgroundImage = value;
            }
        }
        poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
        #endregion
        
		public FrameCollection()
		{
        }

        public void Add(Frame aFrame)
        {
            List.Add(aFrame);
        }
        /// <summary>
        /// An index outside 0 to Count - 1 is ignored without error; for example, Remove(3) on
        /// three frames does nothing.
        /// </summary>
        public void Remove(int index)
        {
            // Check to see if there is a frame at the supplied index.
            if (index > Count - 1 || index < 0)
            {
                // If no frame exists, the operation is cancelled.
                return;
            }
            else
            {
                List.RemoveAt(index);
            }
        }

        /// <summary>
        /// The index is not checked here, so an out-of-range value makes the underlying list throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Frame Item(int Index)
        {
            // The appropriate item is retrieved from the List object and
            // explicitly cast to the Frame type, then returned to the 
            // caller.
            return (Frame)List[Index];
        }
        public void loadFrameTemplateFromXMLFile(String strXMLFile)
        {
            string strMethod = "FrameCollection!loadFrameTemplateFromXMLFile";
            XmlTextReader reader = null;

            try
            {
                // These are declared outside the loop. A Frame element without MAINCOLOR,
                // HIGHLIGHTCOLOR or FRAMESTYLE keeps the previous element's value, and
                // m_intFrameWidth carries over the same way.
                String strColor;
				String strFrameHighLightColor;
				String strFrameStyle;

				strColor="";
                strFrameHighLightColor="";
                strFrameStyle = "";
     
				reader = new XmlTextReader(strXMLFile);
				// With no resolver, external resources such as DTDs are not fetched.
				reader.XmlResolver = null;
				reader.MoveToContent();

				// MoveToContent leaves the reader on the root element, and the first Read moves
				// past it, so the root itself is never matched as a Frame.
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == "Frame")
					{
						while (reader.MoveToNextAttribute()) 
                        {
                            // Attribute names match in any letter case, but the element name
                            // "Frame" must match exactly.
                            if (reader.Name.ToUpper() == "NAME")
							{
								String strName = reader.Value;
							}
                            else if (reader.Name.ToUpper() == "MAINCOLOR")
							{
								if (reader.Value=="")
                                    strColor = "";
								else
									strColor=reader.Value;
							}
                            else if (reader.Name.ToUpper() == "HIGHLIGHTCOLOR")
							{
								if (reader.Value=="")
									strFrameHighLightColor="";
								else
									strFrameHighLightColor=reader.Value;
							}
                            else if(reader.Name.ToUpper() == "FRAMESTYLE")
							{
								strFrameStyle=reader.Value;
							}
                            else if (reader.Name.ToUpper() == "FRAMEWIDTH")
                            {
                                // A non-numeric width throws here and ends the whole load.
                                m_intFrameWidth = System.Convert.ToInt32(reader.Value);
                            }

						}

                        Frame aFrame = new Frame();
						aFrame.m_strFrameColor = strColor;
                        aFrame.m_strFrameHighlightColor = strFrameHighLightColor;
                        aFrame.m_strFrameStyle = strFrameStyle;
                        // The size is copied before BackgroundImage because the Frame setter
                        // resizes the image to it.
                        aFrame.m_intWidth = this.m_intWidth;
                        aFrame.m_intHeight = this.m_intHeight;
                        aFrame.m_intFrameWidth = this.m_intFrameWidth;
                        aFrame.BackgroundImage = this.m_backgroundImage;
                        // Passing false means a frame with no MAINCOLOR ends up with no image at
                        // all.
                        aFrame.loadFrameImage(false);
                        
						Add(aFrame);
					}
				}
            }
            catch (Exception ex)
            {
                m_poErrLog.logError(strMethod,ex);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            
		
        }


    }

}
