using System;
using System.Windows.Forms;

namespace poUtils
{
	/// <summary>
	/// A menu item that carries its Name (inherited from Menu) for the click handler to read.
	/// </summary>
	public class poMenuItem : MenuItem
	{
		public poMenuItem(string text, EventHandler onClick, Shortcut shortcut) : base(text, onClick, shortcut)
		{
		}
	}
}
