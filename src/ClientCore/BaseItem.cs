/*
 * Base for in-level booster items: onClickItem locks the grid and registers the item as active,
 * and onItemUsed undoes that, crushes hidden pieces, switches the main state machine to
 * check-and-crush, invokes the constructor's callback (which must be non-null), then calls
 * itemStat for subclasses.
 */
using UnityEngine;

namespace ClientCore
{
	public class BaseItem
	{
		private System.Action callBack;
		public int itemID;

		public BaseItem(System.Action action)
		{
			callBack = action;
		}

		public virtual void onClickItem()
		{
			GridManager.Instance().itemLock = true;
			GridManager.Instance().gameItem = this;
			GridManager.Instance().resizeTouchedPiece();
		}

		public virtual void onClickPiece(int x, int y)
		{
		}

		public virtual void onItemUsed()
		{
			GridManager.Instance().itemLock = false;
			GridManager.Instance().gameItem = null;

			MatchGame.Util.MoveHelper.resetPiece();
			GridManager.Instance().resizeTouchedPiece();

			// 先消所有特殊方块
			GridManager.Instance().hiddenManager.crushHiddens();
			MainState_CheckAndCrush.Instance().haveCrushed = true;
			GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
			callBack.Invoke();

			itemStat();
		}

		public virtual void onItemCanceled()
		{
		}

		public virtual void itemStat()
		{ }
	}
}
