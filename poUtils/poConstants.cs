using System.Drawing;

namespace poUtils
{
	/// <summary>
	/// Colours shared by the dialogs: the form itself and the area that shows the picture.
	/// </summary>
	public class poConstants
	{
		public readonly Color FormBackgroundColor = Color.FromArgb(234, 238, 244);
		public readonly Color FormContentBackgroundColor = Color.FromArgb(246, 247, 249);
	}
}
