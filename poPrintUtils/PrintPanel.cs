/*
 * Fills one page panel from an XML element: position, size, frame and effect settings, plus text
 * or image content chosen by the panel's Type. setPanelPropertyFromXML reads each value through
 * getValueByTagNameFromXML, which turns a missing tag into an empty string. The position and size
 * fields must hold numbers, while the frame width may be absent. Any exception is logged and
 * swallowed, so the caller always gets control back, possibly with a partly filled panel.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

namespace poPrintUtils
{
	public class PrintPanel
	{
		public string Type;
		public float XPos;
		public float YPos;
		public float Width;
		public float Height;
		public float DefaultWidth;
		public float DefaultHeight;

		public int intPanelIdentity;
		public poprtpnl.TextEdit textEdit = new poprtpnl.TextEdit();
		public poprtpnl.ImageEdit imageEdit = new poprtpnl.ImageEdit();
		public poFrames.Frame panelFrame = new poFrames.Frame();
		public poPanelEffects.PanelEffect panelEffect = new poPanelEffects.PanelEffect();

		poUtils.poErrLog m_poErrLog = new poUtils.poErrLog();

		public PrintPanel()
		{
		}

		#region Set Property from XML
		/// <summary>
		/// Fields are assigned in order, so a parse failure leaves earlier fields set and later
		/// ones at their previous values. strFileName is passed only to the image loader.
		/// </summary>
		public void setPanelPropertyFromXML(System.Xml.XmlElement rootPanel, string strFileName)
		{
			string strThisProcedureName = "PrintPanel!setPanelPropertyFromXML";
			try
			{
				string strTemp = "";
				Type = this.getValueByTagNameFromXML(rootPanel, "Type");
				// The invariant culture makes "12.5" parse the same on every machine. An empty or
				// missing value throws here and ends the whole load.
				XPos = (float.Parse(this.getValueByTagNameFromXML(rootPanel, "XPos"), System.Globalization.CultureInfo.InvariantCulture));
				YPos = (float.Parse(this.getValueByTagNameFromXML(rootPanel, "YPos"), System.Globalization.CultureInfo.InvariantCulture));
				// DefaultWidth and DefaultHeight keep the size read from XML, while Width and
				// Height start equal to them and are the ones meant to change.
				DefaultWidth = float.Parse(this.getValueByTagNameFromXML(rootPanel, "Width"), System.Globalization.CultureInfo.InvariantCulture);
				Width = DefaultWidth;
				DefaultHeight = float.Parse(this.getValueByTagNameFromXML(rootPanel, "Height"), System.Globalization.CultureInfo.InvariantCulture);
				Height = DefaultHeight;

				panelFrame.m_strFrameColor = this.getValueByTagNameFromXML(rootPanel, "FrameColor");
				panelFrame.m_strFrameHighlightColor = this.getValueByTagNameFromXML(rootPanel, "FrameHighlightColor");
				panelFrame.m_strFrameStyle = this.getValueByTagNameFromXML(rootPanel, "FrameStyle");

				//Bug-141: Need to check empty here because the attribute is not present at many templates.
				strTemp = this.getValueByTagNameFromXML(rootPanel, "FrameWidth");
				// An absent FrameWidth tag yields "", so the width falls back to 5. A non-numeric
				// value throws from Convert.ToInt32.
				if(strTemp != "")
					panelFrame.m_intFrameWidth = Convert.ToInt32(strTemp);
				else
					panelFrame.m_intFrameWidth = 5;

				//No error check, for backward comtable - latest feature
				panelEffect.m_strPanelEffectStyle = this.getValueByTagNameFromXML(rootPanel, "PanelEffectStyle");


				// The comparison is case-sensitive. Any other Type value loads only the shared
				// settings above.
				if(Type == "Text")
				{
					textEdit.setTextPropertyFromXML(rootPanel);
				}
				else if(Type == "Image")
				{
					imageEdit.setImagePropertyFromXML(rootPanel, strFileName);
				}
			}
			catch(Exception exc)
			{
				m_poErrLog.logError(strThisProcedureName, exc);
			
			}
		}


		/// <summary>
		/// GetElementsByTagName searches all descendants, not just direct children, and the loop
		/// returns the InnerXml of the first match. InnerXml keeps any markup, so entities stay
		/// escaped.
		/// </summary>
		private string getValueByTagNameFromXML(System.Xml.XmlElement elem, string strTagName)
		{
			string strThisProcedureName = "PrintPanel!getValueByTagNameFromXML";
			try
			{
				XmlNodeList nl = elem.GetElementsByTagName(strTagName);
				for(int i = 0; i < nl.Count; i++)
				{
					return nl[i].InnerXml;
				}
				return "";
			}
			catch(Exception ex)
			{
				m_poErrLog.logError(strThisProcedureName, ex);
				return "";
			}
		}
		#endregion

	}//End of Class PrintPanel
}//End of Namespace
