/*
 * Item with id 8 whose piece-click handler is empty, so clicking a piece does nothing.
 */
using System;

namespace ClientCore.MatchGame.Item
{
	public class Cross : BaseItem
	{
		public Cross(Action action) : base(action)
		{
			this.itemID = 8;
		}

		public override void onClickPiece(int x, int y)
		{
		}
	}
}
