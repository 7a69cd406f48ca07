/*
 * Carries two integer change amounts as event data; the constructor sets them once and the
 * properties expose them read-only.
 */
using System;

namespace poprtpnl
{
	public class MoveEventArgs : System.EventArgs
	{
		private int xChange;
		private int yChange;	
		/// <summary>
		/// Any value is stored as given, including zero or negative.
		/// </summary>
		public MoveEventArgs(int theXChange, int theYChange)
		{
			xChange = theXChange;
			yChange = theYChange;
		}
		public int XChange
		{
			get {return xChange;}
		}

		public int YChange
		{
			get {return yChange;}
		}
	}
}
