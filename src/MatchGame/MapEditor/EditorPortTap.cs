/*
 * Popup editor for a tap port's piece list in the map editor. gridTapPortEdit copies an entry
 * grid's port pieces into list (piece id to count), and showSettingPopup builds a row for each
 * entry. The confirm button reads the rows back into list, then either stores it on the grid or
 * selects the tap-setting tool. items holds one single-entry dictionary per visible row, pairing
 * its amount field with the piece id, while list survives between popups.
 */
using ClientCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MatchGame.MapEditor
{
	public class EditorPortTap : EditorModuleBase
	{
		/// <summary>
		/// Each row's dictionary holds exactly one entry, and the delete button removes that same
		/// dictionary by reference.
		/// </summary>
		private List<Dictionary<UIInputField, int>> items;

		public Dictionary<int, int> list;

		private EditorPortManager manager;

		public EditorPortTap(EditorMain main, EditorPortManager manager) : base(main)
		{
			this.items = new List<Dictionary<UIInputField, int>>();
			this.list = new Dictionary<int, int>();
			this.manager = manager;
		}

		private void addElementToScrollView(int id, string name, int amount, UIScrollView scrollview)
		{
			UIImage bg = new UIImage(new Color(1f, 1f, 1f, 0f), new Vector2(40f, 120f), new Vector3(0f, 0f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), scrollview.getGridTransform());
			scrollview.addItem(bg);
			// The icon sits at the top of the transparent 40 by 120 cell, with the amount field 50
			// units and the delete button 90 units below it.
			new UIImage(new Color(1f, 1f, 1f, 1f), new Vector2(40f, 40f), new Vector3(0f, 0f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform()).setSprite(name);
			UIInputField amountField = new UIInputField(string.Empty, new Vector2(40f, 30f), new Vector2(40f, 30f), new Vector3(0f, -50f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			amountField.setText(amount.ToString());
			UIButton deleteButton = new UIButton("删除", new Vector2(40f, 30f), new Vector3(0f, -90f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			Dictionary<UIInputField, int> item = new Dictionary<UIInputField, int>();
			deleteButton.addOnClickListener(delegate
			{
				scrollview.removeItem(bg);
				this.items.Remove(item);
			});
			item.Add(amountField, id);
			this.items.Add(item);
		}

		private void btnAddElement(UIScrollView scrollview)
		{
			EditorPieceManager pieceManager = this.manager.main.moduleManager.GetModule<EditorPieceManager>();
			// Nothing is added unless a piece with a non-empty name is selected; new rows start at
			// amount 1.
			if (pieceManager.pieceSelected != null && pieceManager.pieceSelected.name != string.Empty)
			{
				this.addElementToScrollView(pieceManager.pieceSelected.id, pieceManager.pieceSelected.name, 1, scrollview);
			}
		}

		public void gridTapPortEdit(EditorGrid grid)
		{
			// Only entry grids with port type 3 open the popup; piece ids must be distinct,
			// because Dictionary.Add throws on a repeated key.
			if (grid.isEntry() && grid.portType.type == 3)
			{
				this.list.Clear();
				for (int i = 0; i < grid.portType.pieces.Length; i++)
				{
					this.list.Add(grid.portType.pieces[i].piece, grid.portType.pieces[i].count);
				}
				this.showSettingPopup(grid, true);
			}
		}

		private void loadLastList(UIScrollView scrollview)
		{
			// Cleared so that rows from an earlier popup don't stay in items beside the reloaded
			// ones.
			this.items.Clear();
			foreach (KeyValuePair<int, int> item in this.list)
			{
				string piecePrefabNameByID = Common.getPiecePrefabNameByID(item.Key);
				this.addElementToScrollView(item.Key, piecePrefabNameByID, item.Value, scrollview);
			}
		}

		public void showSettingPopup(EditorGrid grid, bool isEdit)
		{
			UIPanel panel = new UIPanel(new Vector2(400f, 200f), new Vector3(0f, 0f, 1f), this.main.canvasParent);
			UIScrollView scrollview = new UIScrollView(new Vector2(380f, 140f), new Vector3(0f, 20f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());
			scrollview.setDirection(true, false);
			scrollview.setScrollVertical(false);
			scrollview.setCellSize(new Vector2(40f, 80f));
			string[] labels = new string[]
			{
				"确认",
				"取消",
				"添加"
			};
			for (int i = 0; i < labels.Length; i++)
			{
				// Buttons are spaced 80 units apart: confirm at -80, cancel at 0 and add at 80.
				UIButton button = new UIButton(labels[i], new Vector2(60f, 30f), new Vector3((float)(-80 + 80 * i), -80f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());
				switch (i)
				{
				case 0:
					button.addOnClickListener(delegate
					{
						this.list.Clear();
						for (int j = 0; j < this.items.Count; j++)
						{
							Dictionary<UIInputField, int> row = this.items[j];
							foreach (KeyValuePair<UIInputField, int> item in row)
							{
								// The indexer overwrites, so two rows for the same piece keep the
								// later row's amount.
								this.list[item.Value] = StringUtils.StringToInt(item.Key.getText());
							}
						}
						if (isEdit)
						{
							grid.setTapPort(this.list);
						}
						else
						{
							// When not editing an existing grid, list is kept and the editor
							// switches to layer 5 with the "entry_tap_set" piece button selected.
							this.main.moduleManager.GetModule<EditorLayerManager>().selectLayer(5);
							this.main.moduleManager.GetModule<EditorPieceManager>().selectPiece(this.main.moduleManager.GetModule<EditorPieceManager>().pieceBtns["entry_tap_set"]);
						}
						UnityEngine.Object.Destroy(panel.gameObject);
					});
					break;
				case 1:
					button.addOnClickListener(delegate
					{
						UnityEngine.Object.Destroy(panel.gameObject);
						this.items.Clear();
					});
					break;
				case 2:
					button.addOnClickListener(delegate
					{
						this.btnAddElement(scrollview);
					});
					break;
				}
			}
			this.loadLastList(scrollview);
		}
	}
}
