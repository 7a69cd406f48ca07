/*
 * Keeps the panels of a page and stamps each added panel with a new identity number taken from a
 * running counter. Remove and ItemByIdentity find panels by that number, and Item finds them by
 * position.
 */
using System;
using System.Collections;
using System.Windows.Forms;
namespace poPrintUtils
{
	public class PrintPanelCollection:CollectionBase
	{
		public int m_intPanelIdentity = 0;
		public PrintPanelCollection()
		{
		}

		public void Add(PrintPanel aPrintPanel)
		{
			// The counter only grows, so an identity is not reused after Remove. The first panel
			// added gets 1.
			m_intPanelIdentity++;
			aPrintPanel.intPanelIdentity = m_intPanelIdentity;
			List.Add(aPrintPanel);
		}

		/// <summary>
		/// Removes only the first match; an unknown identity does nothing.
		/// </summary>
		public void Remove(int intIdentity)
		{
			for(int i=0; i<this.List.Count; i++)
			{
				if(((PrintPanel)(this.List[i])).intPanelIdentity == intIdentity)
				{
					List.Remove(List[i]);
					break;
				}
			}
			
		}

		public PrintPanel Item(int Index)
		{
			return (PrintPanel) List[Index];
		}

		public PrintPanel ItemByIdentity(int intIdentity)
		{
			for(int i=0; i<this.List.Count; i++)
			{
				if(((PrintPanel)(this.List[i])).intPanelIdentity == intIdentity)
				{
					return ((PrintPanel)(this.List[i]));
				}
			}
			return null;
			
		}
	}//End of Class PrintPanelCollection
}//End of namespace
