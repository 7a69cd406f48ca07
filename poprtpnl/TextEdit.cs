/*
 * Holds the text, font, alignment and colors of a text box, draws it into a rectangle at a zoom
 * factor, and converts these settings to and from a TextProperty XML element.
 * getXMLFromTextProperty writes one child element per setting, and setTextPropertyFromXML reads
 * the same names back, so the two form a round trip. Colors are stored as signed ARGB integers and
 * enums as their ToString text, which the private converters parse back. Drawing and reading
 * errors are logged rather than thrown.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

namespace poprtpnl
{
	/// <summary>
	/// Summary description for TextEdit.
	/// </summary>
	public class TextEdit
	{
		#region constructor
		public TextEdit()
		{

		}
		#endregion

		#region property declaration
		/// <summary>
		/// Defaults used until setTextPropertyFromXML or the caller assigns values.
		/// </summary>
		public FontStyle m_FontStyle = FontStyle.Regular; 
		public int m_FontSize = 8;
		public string m_FontName = "Arial";
		public HorizontalAlignment m_TextAlign = HorizontalAlignment.Left; 
		public string m_strText="";
		public Color m_FontColor = Color.Black;
		public Color m_BgColor = Color.White;
		public Color m_BorderColor = Color.Black;

		private poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();
		#endregion

		#region public method
		public void drawText( Graphics g, RectangleF drawRect, double dblZoom)
		{
			string strProcedureName = "TextEdit!drawText";
			try 
			{
				// The size is truncated after scaling: 10 at zoom 0.55 gives 5, while 8 at zoom
				// 0.1 gives 0, which is raised to 6.
				int intFontSize = (int)(m_FontSize * dblZoom);
				if (intFontSize == 0)
					intFontSize = 6;
				StringFormat stringFormat = new StringFormat();
				stringFormat.LineAlignment = StringAlignment.Center; 
				// Text is always centered vertically; the horizontal alignment follows
				// m_TextAlign.
				if (this.m_TextAlign == System.Windows.Forms.HorizontalAlignment.Left)
					stringFormat.Alignment = StringAlignment.Near;
				else if (this.m_TextAlign == System.Windows.Forms.HorizontalAlignment.Center)
					stringFormat.Alignment = StringAlignment.Center;
				else if (this.m_TextAlign == System.Windows.Forms.HorizontalAlignment.Right)
					stringFormat.Alignment = StringAlignment.Far;
			
				System.Drawing.Font font = new Font(m_FontName,intFontSize,m_FontStyle);
				SolidBrush brushFill = new SolidBrush(m_BgColor);
				// Order matters: the fill goes first, then the border, then the text, so the text
				// is drawn over the background.
				g.FillRectangle(brushFill,drawRect);

				Pen pen = new Pen(m_BorderColor);

				g.DrawRectangle(pen, drawRect.Left, drawRect.Top, drawRect.Width, drawRect.Height);
		

				SolidBrush brush = new SolidBrush(m_FontColor);
				
				g.DrawString(m_strText, font, brush, drawRect, stringFormat);
				brush.Dispose();
				pen.Dispose();
				brushFill.Dispose();
				font.Dispose();
				stringFormat.Dispose();

			}
			catch(System.StackOverflowException e)
			{
				m_poErrLog.logError(strProcedureName, e); 
			}
			catch(Exception e)
			{
				m_poErrLog.logError(strProcedureName, e); 
			}
			catch
			{
                m_poErrLog.logError(strProcedureName, new System.SystemException("Non system excpetion encountered."));
			}
		}
		public XmlElement getXMLFromTextProperty(XmlDocument xmlDoc)
		{
			//create the textProperty node
			XmlElement elemProperty = xmlDoc.CreateElement("TextProperty");
			addXmlChildElement(xmlDoc, elemProperty, "Text", m_strText);
			addXmlChildElement(xmlDoc, elemProperty, "Alignment", m_TextAlign.ToString());
			addXmlChildElement(xmlDoc, elemProperty, "FontSize", m_FontSize.ToString());
			addXmlChildElement(xmlDoc, elemProperty, "FontStyle", m_FontStyle.ToString());
			// ToArgb gives a signed int, so opaque black is stored as -16777216; Color.FromArgb
			// reads it back to the same color.
			addXmlChildElement(xmlDoc, elemProperty, "FontColor", m_FontColor.ToArgb().ToString());
			addXmlChildElement(xmlDoc, elemProperty, "FontName", m_FontName.ToString());
			addXmlChildElement(xmlDoc, elemProperty, "BgColor", m_BgColor.ToArgb().ToString());
			addXmlChildElement(xmlDoc, elemProperty, "BorderColor", m_BorderColor.ToArgb().ToString());
			
			return elemProperty;
		}

		private void addXmlChildElement(XmlDocument xmlDoc, XmlElement Root, string strName, string strValue)
		{
			XmlElement child = xmlDoc.CreateElement(strName);
			child.InnerText = strValue;
			Root.AppendChild(child);
		}

		/// <summary>
		/// If the element holds no TextProperty, every setting keeps its current value; a bad
		/// number stops the read part-way and is logged, leaving the settings read so far.
		/// </summary>
		public void setTextPropertyFromXML(XmlElement rootPanel)
		{
			string strProcedureName = "TextEdit!setTextPropertyFromXML";
			try 
			{
				XmlNodeList nodeListProperty = rootPanel.GetElementsByTagName("TextProperty");
				if (nodeListProperty.Count > 0)
				{
					XmlElement elemProperty = (XmlElement)nodeListProperty[0];
					m_strText = getValueByTagNameFromXML(elemProperty,"Text");
					m_TextAlign = convertHorizontalAlignmentByString(getValueByTagNameFromXML(elemProperty,"Alignment"));
					// A missing FontSize tag yields "", which Convert.ToInt32 rejects, so the
					// error is logged.
					m_FontSize = Convert.ToInt32(getValueByTagNameFromXML(elemProperty,"FontSize"));
					m_FontStyle = convertFontStyleByString(getValueByTagNameFromXML(elemProperty,"FontStyle"));
					int intColor = Convert.ToInt32(getValueByTagNameFromXML(elemProperty,"FontColor"));
					m_FontColor = Color.FromArgb(intColor);
					m_FontName = getValueByTagNameFromXML( elemProperty,"FontName");
					intColor = Convert.ToInt32(getValueByTagNameFromXML(elemProperty,"BgColor"));
					m_BgColor = Color.FromArgb(intColor);
					intColor = Convert.ToInt32(getValueByTagNameFromXML(elemProperty,"BorderColor"));
					m_BorderColor = Color.FromArgb(intColor);
				}
							
			}
			catch (Exception e)
			{
				m_poErrLog.logError (strProcedureName , e);
			}
		
		}

		/// <summary>
		/// Returns the text of the first matching descendant, or "" when none exists; the loop body
		/// returns on its first pass.
		/// </summary>
		private string getValueByTagNameFromXML(XmlElement elem, string strTagName)
		{
			XmlNodeList nodeList = elem.GetElementsByTagName(strTagName);
			for (int i = 0; i < nodeList.Count; i++)
			{
				return (((XmlElement)nodeList[i]).InnerText);
			}
			return "";
		}
		#endregion
	
		#region private method
		/// <summary>
		/// Anything other than Left or Right, compared without regard to case, becomes Center,
		/// including the "Center" text that getXMLFromTextProperty writes and an empty string.
		/// </summary>
		private HorizontalAlignment convertHorizontalAlignmentByString(string strAlignment)
		{
			if (strAlignment.ToUpper() == "LEFT")
				return HorizontalAlignment.Left;
			else if (strAlignment.ToUpper() == "RIGHT")
				return HorizontalAlignment.Right;
			return HorizontalAlignment.Center;
		}

		/// <summary>
		/// FontStyle.ToString writes combined flags such as "Bold, Italic", so each flag is found
		/// by substring; only bold, italic and underline are recognized.
		/// </summary>
		private FontStyle convertFontStyleByString(string strFontStyle)
		{
			FontStyle fontStyle = FontStyle.Regular;
			strFontStyle = strFontStyle.ToLower();
			if (strFontStyle.IndexOf("bold") >= 0)
				fontStyle = fontStyle|FontStyle.Bold;
 
			if (strFontStyle.IndexOf("italic") >= 0)
				fontStyle = fontStyle|FontStyle.Italic;
 
			if (strFontStyle.IndexOf("underline") >= 0)
				fontStyle = fontStyle|FontStyle.Underline;
 
			return fontStyle;
		}
		#endregion
	}
}
