using System.Drawing;
using System.Windows.Forms;

namespace poPrintUtils
{
	public class PrintPage
	{
		public string PaperName;
		public string Name;
		public string Unit;
		public float Width;
		public float Height;
		public string Orientation;
		public bool AutoRotate;
		public bool AutoFill;
		public Color BackgroundColor;
		public bool UseBackgroundColor = true;
		public Image BackgroundImage = null;
		public string strBackgroundImageFile = "";
		/// <summary>
		/// Each page has its own collection, so panel identities start at 1 per page.
		/// </summary>
		public PrintPanelCollection aPrintPanelCol = new PrintPanelCollection();
		///This class prepared to be used by two class 
		///* One controlled by Hand, to declare the canvas details.
		///* Other controlled by Utility class poPrintPage to read information
		///  from XML.

		public PrintPage()
		{
		}
	}//End of Class PrintPage
}//End of Namespace
