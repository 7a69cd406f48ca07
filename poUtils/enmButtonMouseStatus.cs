namespace poUtils
{
	/// <summary>
	/// Where the mouse is with respect to a poButton; each state has its own look.
	/// </summary>
	public enum enmButtonMouseStatus
	{
		Normal,
		Over,
		Down
	}
}
