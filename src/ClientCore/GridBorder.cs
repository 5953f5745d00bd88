namespace ClientCore
{
	/// <summary>
	/// The board's border; the board keeps one per level and nothing more is asked of it.
	/// </summary>
	public class GridBorder
	{
	}
}
