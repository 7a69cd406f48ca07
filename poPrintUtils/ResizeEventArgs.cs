/*
 * Carries the horizontal and vertical mouse movement, in pixels, that a frame resize handle
 * reports to its listeners.
 */
using System;
using System.Windows.Forms;

namespace poPrintUtils
{
	public class ResizeEventArgs : EventArgs
	{
		private int xChange;
		private int yChange;
		public ResizeEventArgs(int theXChange, int theYChange) 
		{
			xChange = theXChange;
			yChange = theYChange;
		}

		public int XChange 
		{
			get 
			{
				return xChange;
			}
		}

		public int YChange 
		{
			get 
			{
				return yChange;
			}
		}

	}//End of Class ResizeEventArgs
}//End of Namespace
