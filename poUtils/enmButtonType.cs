namespace poUtils
{
	/// <summary>
	/// The layouts poButton draws.
	/// </summary>
	public enum enmButtonType
	{
		/// <summary>ButtonText only, centred (the dialogs' OK, Cancel and Browse).</summary>
		Text,
		/// <summary>ButtonImage above ButtonText (the editor's tool bar).</summary>
		Toolbar,
		/// <summary>ButtonImage at the left, ButtonText beside it (the editor's side panels).</summary>
		Panel,
		/// <summary>ButtonImage only, centred (Next and Previous).</summary>
		Picture
	}
}
