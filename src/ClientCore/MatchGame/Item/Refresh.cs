/*
 * Item with id 9 that, when clicked, runs the base click handling, reshuffles every piece through
 * MoveHelper, then reports itself used.
 */
using System;
using ClientCore.MatchGame.Util;

namespace ClientCore.MatchGame.Item
{
	public class Refresh : BaseItem
	{
		public Refresh(Action action) : base(action)
		{
			this.itemID = 9;
		}

		public override void onClickItem()
		{
			// The base handling runs before the reshuffle, and onItemUsed runs only after
			// refreshAllPiece returns.
			base.onClickItem();
			MoveHelper.refreshAllPiece();
			this.onItemUsed();
		}
	}
}
