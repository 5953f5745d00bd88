/*
 * Creates the level's hidden items from its config and crushes them once they can be crushed. Each
 * config entry holds from/to point pairs: an entry with count 1 uses its first pair, and any other
 * count places that many randomly chosen pairs. crushHiddens is the only path that removes items,
 * and GetIce forwards to every item.
 */
using System.Collections.Generic;
using ClientCore.MatchGame.Piece;
using ClientCore;

namespace ClientCore
{ 
	public class HiddenManager
	{
		private List<Bear> hiddenList = null;
		public List<BasePiece> icePiece;
		public int iceCount;

		public HiddenManager()
		{
			this.initHiddens();
		}

		/// <summary>
		/// Type 1 makes a Bear and type 2 a BearRocket; any other type creates nothing.
		/// </summary>
		private void createHidden(Point from, Point to, int type)
		{
			Bear bear = null;
			if (type == 1)
			{
				bear = new Bear(from, to);
				this.hiddenList.Add(bear);
			}
			if (type == 2)
			{
				bear = new BearRocket(from, to);
				this.hiddenList.Add(bear);
			}
		}

		/// <summary>
		/// Each pick removes its pair from the config list so it cannot be picked again, which also
		/// changes the level's stored config. Example: with [a,b,c,d], index 1 takes c and d and
		/// leaves [a,b].
		/// </summary>
		private void createRandomHidden(HiddenType config)
		{
			for (int i = 0; i < config.count; i++)
			{
				int index = ToolsFunctions.GetRandom(0, config.list.Count / 2);
				Point from = config.list[index * 2];
				Point to = config.list[index * 2 + 1];
				this.createHidden(from, to, config.type);
				config.list.Remove(from);
				config.list.Remove(to);
			}
		}

		public void crushHiddens()
		{
			if (this.hiddenList.Count == 0) return;
			// Crushable items are gathered first, so hiddenList is not modified while it is being
			// scanned.
			List<Bear> crushable = this.getCanCrushHidden();
			for (int i = 0; i < crushable.Count; i++)
			{
				this.hiddenList.Remove(crushable[i]);
				crushable[i].onCrush("");
			}
		}

		public List<Bear> getCanCrushHidden()
		{
			List<Bear> crushable = new List<Bear>();
			for (int i = 0; i < this.hiddenList.Count; i++)
			{
				if (this.hiddenList[i].canCrush()) crushable.Add(this.hiddenList[i]);
			}
			return crushable;
		}

		public List<Bear> getCurrentHiddens()
		{
			return this.hiddenList;
		}

		public void initHiddens()
		{
			this.icePiece = new List<BasePiece>();
			this.iceCount = 0;

			List<HiddenType> config = GridManager.Instance().getLevelConfig().getHidden();
			this.hiddenList = new List<Bear>();
			for (int i = 0; i < config.Count; i++)
			{
				if (this.isRandomHidden(config[i])) this.createRandomHidden(config[i]);
				else this.createHidden(config[i].list[0], config[i].list[1], config[i].type);
			}
		}

		/// <summary>
		/// Returns the index of the one-cell item whose end point equals pos, or -1 if there is
		/// none.
		/// </summary>
		public int isSingleGridHidden(Point pos)
		{
			for (int i = 0; i < this.hiddenList.Count; i++)
			{
				if (this.hiddenList[i].GetArea() == 1 && Point.Equals(pos, this.hiddenList[i].getTo()))
				{
					return i;
				}
			}
			return -1;
		}

		public void GetIce()
		{
			for (int i = 0; i < this.hiddenList.Count; i++)
			{
				this.hiddenList[i].GetIce();
			}
		}

		private bool isRandomHidden(HiddenType hidden)
		{
			return hidden.count != 1;
		}

		private void swapPoint(Point p1, Point p2)
		{
			Point tmp = p1;
			p1 = p2;
			p2 = tmp;
		}
	}
}
