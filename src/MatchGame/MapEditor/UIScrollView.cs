/*
 * Wraps a MapEditor UIScrollView prefab and keeps its own list of the items placed in its
 * "Viewport/Grid" child. The grid is resized after each add or remove.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MatchGame.MapEditor
{
	public class UIScrollView : UIBase
	{
		private Vector2 scrollviewSize;

		/// <summary>
		/// Items in insertion order; callers such as selectPiece read this live list.
		/// </summary>
		private List<UIBase> items = new List<UIBase>();

		public UIScrollView(Vector2 size, Vector3 position, Vector2 anchorMin, Vector2 anchorMax, Transform parent)
		{
			this.initUI("MapEditor", "UIScrollView");
			this.setParent(parent);
			this.setSize(size);
			this.setPosition(position);
			this.setAnchorMin(anchorMin);
			this.setAnchorMax(anchorMax);
			this.setScale(new Vector3(1f, 1f, 1f));
			this.scrollviewSize = size;
		}

		public void addItem(UIBase item)
		{
			this.items.Add(item);
			this.resizeGrid();
		}

		public Transform getGrid()
		{
			return this.getTransform().Find("Viewport/Grid");
		}

		public GridLayoutGroup getGridComponent()
		{
			return this.getGrid().GetComponent<GridLayoutGroup>();
		}

		public RectTransform getGridTransform()
		{
			return this.getGrid().GetComponent<RectTransform>();
		}

		public List<UIBase> getItems()
		{
			return this.items;
		}

		public ScrollRect getScrollRect()
		{
			return this.gameObject.GetComponent<ScrollRect>();
		}

		public void removeAllItems()
		{
			for (int i = 0; i < this.items.Count; i++)
			{
				// Each item is destroyed before the list is cleared, leaving a zero-length grid
				// along a scrolling axis.
				this.items[i].destroy();
			}
			this.items.Clear();
			this.resizeGrid();
		}

		public void removeItem(UIBase item)
		{
			this.items.Remove(item);
			item.destroy();
			this.resizeGrid();
		}

		public void resizeGrid()
		{
			// Along a scrolling axis the grid is 65 units per item, otherwise it takes the view
			// size. For example, seven items in a horizontal 460 by 60 view give a 455 by 60 grid.
			this.setGridSize(new Vector2((!this.getScrollRect().horizontal) ? this.scrollviewSize.x : ((float)(this.items.Count * 65)), (!this.getScrollRect().vertical) ? this.scrollviewSize.y : ((float)(this.items.Count * 65))));
		}

		public void setCellSize(Vector2 size)
		{
			this.getGridComponent().cellSize = size;
		}

		public void setDirection(bool hor, bool ver)
		{
			this.getScrollRect().horizontal = hor;
			this.getScrollRect().vertical = ver;
		}

		public void setGridSize(Vector2 size)
		{
			this.getGridTransform().sizeDelta = size;
		}

		public void setScrollVertical(bool ver)
		{
			if (ver)
			{
				// Sets which axis the GridLayoutGroup fills first; it does not change the
				// ScrollRect directions.
				this.getGridComponent().startAxis = GridLayoutGroup.Axis.Vertical;
			}
			else
			{
				this.getGridComponent().startAxis = GridLayoutGroup.Axis.Horizontal;
			}
		}

		public void setSize(Vector2 size)
		{
			// Root and grid get the same size.
			this.setSizeDelta(size);
			this.setGridSize(size);
		}
	}
}
