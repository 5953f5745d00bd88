/*
 * Edits the piece list of a custom entry through a popup. list holds the chosen piece ids. The
 * entry_custom_set tool applies it to grids, and gridCustomPortEdit loads it from a grid. Each
 * popup first draws list into the scroll view, items tracks what is on screen, and the confirm
 * button rebuilds list from items.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientCore;

namespace MatchGame.MapEditor
{
	public class EditorPortCustom : EditorModuleBase
	{
		/// <summary>
		/// One single-entry dictionary per shown element, mapping its delete button to its piece
		/// id; the order matches the scroll view.
		/// </summary>
		private List<Dictionary<UIButton, int>> items;

		public List<int> list;

		private EditorPortManager manager;

		public EditorPortCustom(EditorMain main, EditorPortManager manager)
			: base(main)
		{
			items = new List<Dictionary<UIButton, int>>();
			list = new List<int>();
			this.manager = manager;
		}

		/// <summary>
		/// Adds a cell with the piece sprite and a delete button. Deleting removes the cell and its
		/// items entry, so the confirm button no longer includes that id.
		/// </summary>
		private void addElementToScrollView(int id, string name, UIScrollView scrollview)
		{
			UIImage bg = new UIImage(new Color(1f, 1f, 1f, 0f), new Vector2(40f, 80f), new Vector3(0f, 0f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), scrollview.getGridTransform());
			scrollview.addItem(bg);
			new UIImage(new Color(1f, 1f, 1f, 1f), new Vector2(40f, 40f), new Vector3(0f, -40f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform()).setSprite(name);
			UIButton uIButton = new UIButton("删除", new Vector2(40f, 30f), new Vector3(0f, -80f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			Dictionary<UIButton, int> item = new Dictionary<UIButton, int>();
			uIButton.addOnClickListener(delegate
			{
				scrollview.removeItem(bg);
				items.Remove(item);
			});
			item.Add(uIButton, id);
			items.Add(item);
		}

		/// <summary>
		/// Does nothing unless a piece is selected and its name is non-empty.
		/// </summary>
		private void btnAddElement(UIScrollView scrollview)
		{
			EditorPieceManager module = manager.main.moduleManager.GetModule<EditorPieceManager>();
			if (module.pieceSelected != null && module.pieceSelected.name != string.Empty)
			{
				addElementToScrollView(module.pieceSelected.id, module.pieceSelected.name, scrollview);
			}
		}

		/// <summary>
		/// Only entries of type 2 can be edited; their piece ids are copied into list before the
		/// popup opens.
		/// </summary>
		public void gridCustomPortEdit(EditorGrid grid)
		{
			if (grid.isEntry() && grid.portType.type == 2)
			{
				list.Clear();
				for (int i = 0; i < grid.portType.pieces.Length; i++)
				{
					list.Add(grid.portType.pieces[i].piece);
				}
				showSettingPopup(grid, true);
			}
		}

		private void loadLastList(UIScrollView scrollview)
		{
			// Clears items first so only the elements drawn from list are counted.
			items.Clear();
			for (int i = 0; i < list.Count; i++)
			{
				addElementToScrollView(list[i], Common.getPiecePrefabNameByID(list[i]), scrollview);
			}
		}

		/// <summary>
		/// grid may be null when isEdit is false. The first button turns items into list in display
		/// order. In edit mode it applies list to grid; otherwise it selects layer 5 and the
		/// entry_custom_set tool so later board clicks apply list. The second button discards items
		/// but leaves list as it was.
		/// </summary>
		public void showSettingPopup(EditorGrid grid, bool isEdit)
		{
			UIPanel panel = new UIPanel(new Vector2(400f, 200f), new Vector3(0f, 0f, 1f), main.canvasParent);
			UIScrollView scrollview = new UIScrollView(new Vector2(380f, 140f), new Vector3(0f, 20f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());
			scrollview.setDirection(true, false);
			scrollview.setScrollVertical(false);
			scrollview.setCellSize(new Vector2(40f, 80f));
			string[] array = new string[3]
			{
				"确认",
				"取消",
				"添加"
			};
			for (int i = 0; i < array.Length; i++)
			{
				UIButton uIButton = new UIButton(array[i], new Vector2(60f, 30f), new Vector3(-80 + 80 * i, -80f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());
				switch (i)
				{
				case 0:
					uIButton.addOnClickListener(delegate
					{
						list.Clear();
						for (int j = 0; j < items.Count; j++)
						{
							Dictionary<UIButton, int> dictionary = items[j];
							foreach (KeyValuePair<UIButton, int> item in dictionary)
							{
								list.Add(item.Value);
							}
						}
						if (isEdit)
						{
							grid.setCustomPort(list);
						}
						else
						{
							main.moduleManager.GetModule<EditorLayerManager>().selectLayer(5);
							main.moduleManager.GetModule<EditorPieceManager>().selectPiece(main.moduleManager.GetModule<EditorPieceManager>().pieceBtns["entry_custom_set"]);
						}
						Object.Destroy(panel.gameObject);
					});
					break;
				case 1:
					uIButton.addOnClickListener(delegate
					{
						Object.Destroy(panel.gameObject);
						items.Clear();
					});
					break;
				case 2:
					uIButton.addOnClickListener(delegate
					{
						btnAddElement(scrollview);
					});
					break;
				}
			}
			loadLastList(scrollview);
		}
	}
}
