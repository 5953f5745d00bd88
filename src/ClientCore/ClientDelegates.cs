namespace ClientCore
{
	/// <summary>
	/// Guide filter for a drag on the board: true lets the swap of (x,y) in direction dir through.
	/// </summary>
	public delegate bool ClientDragDelegate(int x, int y, Point dir);

	/// <summary>
	/// Guide filter for a tap on the board cell (x,y).
	/// </summary>
	public delegate bool ClientClickDeleaget(int x, int y);

	public delegate void ClientVoidDelegate();
}
