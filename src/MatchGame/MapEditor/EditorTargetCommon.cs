/*
 * Editor panel for a level's common targets: a list of pieces, each with a required count and pet
 * id. refreshFromJson builds the rows from the level, and updateToJson writes them back after
 * filling the zero counts of obstacle rows by counting matching obstacles on the grid. The toggle,
 * registered with the target manager, shows or hides the panel and clears its rows; when checked,
 * it marks the level type as "common". Reordering writes the rows out, swaps two array entries and
 * rebuilds the whole list.
 */
using ClientCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MatchGame.MapEditor
{
	public class EditorTargetCommon : EditorModuleBase
	{
		/// <summary>
		/// Holds one single-entry dictionary per row, mapping the piece id to its count and pet id
		/// fields; list order is target order.
		/// </summary>
		private List<Dictionary<int, UIInputField[]>> items;

		private EditorTargetManager manager;

		private UIScrollView scrollview;

		private UIToggle toggle;

		public EditorTargetCommon(EditorMain main, EditorTargetManager manager) : base(main)
		{
			this.items = new List<Dictionary<int, UIInputField[]>>();
			this.manager = manager;
			this.createUI();
		}

		private void addElementToScrollView(int id, string name, int count, int petid)
		{
			UIImage bg = new UIImage(new Color(1f, 1f, 1f, 0f), new Vector2(400f, 40f), new Vector3(0f, 0f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), this.scrollview.getGridTransform());
			this.scrollview.addItem(bg);
			UIImage icon = new UIImage(new Color(1f, 1f, 1f, 1f), new Vector2(40f, 40f), new Vector3(-180f, 0f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			icon.setSprite(name);
			icon.setPivot(new Vector2(0.5f, 1f));
			UIInputField countField = new UIInputField("数量：", new Vector2(60f, 30f), new Vector2(60f, 30f), new Vector3(-70f, 0f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			countField.setPivot(new Vector2(0.5f, 1f));
			UIInputField petIdField = new UIInputField("宠物ID：", new Vector2(60f, 30f), new Vector2(36f, 30f), new Vector3(40f, 0f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			petIdField.setPivot(new Vector2(0.5f, 1f));
			UIButton deleteButton = new UIButton("删除", new Vector2(60f, 30f), new Vector3(160f, 0f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			deleteButton.setPivot(new Vector2(0.5f, 1f));
			Dictionary<int, UIInputField[]> item = new Dictionary<int, UIInputField[]>();
			deleteButton.addOnClickListener(delegate
			{
				this.scrollview.removeItem(bg);
				this.items.Remove(item);
			});
			// Field 0 is the count and field 1 the pet id; getAutoCollect and updateToJson read
			// them by these indices.
			item.Add(id, new UIInputField[2]);
			this.items.Add(item);
			item[id][0] = countField;
			item[id][1] = petIdField;
			countField.setText(count.ToString());
			petIdField.setText(petid.ToString());
			UIButton btn_up = new UIButton("↑", new Vector2(30f, 30f), new Vector3(80f, 0f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			btn_up.setPivot(new Vector2(0.5f, 1f));
			btn_up.addOnClickListener(delegate
			{
				// The index is looked up at click time, because deleting or rebuilding rows shifts
				// positions.
				this.switchOrder(btn_up, this.items.IndexOf(item), true);
			});
			UIButton btn_down = new UIButton("↓", new Vector2(30f, 30f), new Vector3(110f, 0f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			btn_down.setPivot(new Vector2(0.5f, 1f));
			btn_down.addOnClickListener(delegate
			{
				this.switchOrder(btn_down, this.items.IndexOf(item), false);
			});
		}

		private void btnAddElement()
		{
			EditorPieceManager pieceManager = this.manager.main.moduleManager.GetModule<EditorPieceManager>();
			if (pieceManager.pieceSelected != null && pieceManager.pieceSelected.name != string.Empty)
			{
				// New rows start with count 0 and pet id 0, so a row for an obstacle id above 100
				// gets its count filled in by getAutoCollect on the next write.
				this.addElementToScrollView(pieceManager.pieceSelected.id, pieceManager.pieceSelected.name, 0, 0);
			}
		}

		private void createUI()
		{
			this.toggle = new UIToggle("收集材料", 24, new Vector2(200f, 30f), new Vector3(200f, -40f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), this.main.canvasParent);
			this.manager.registerToggle(this.toggle);
			UIPanel panel = new UIPanel(new Vector2(400f, 240f), new Vector3(300f, 312f, 0f), this.manager.main.canvasParent);
			this.scrollview = new UIScrollView(new Vector2(400f, 200f), new Vector3(0f, -100f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), panel.getTransform());
			this.scrollview.setDirection(false, true);
			this.scrollview.setScrollVertical(true);
			this.scrollview.setCellSize(new Vector2(400f, 40f));
			UIButton addButton = new UIButton("添加当前选择元素", new Vector2(120f, 30f), new Vector3(0f, -220f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), panel.getTransform());
			addButton.addOnClickListener(delegate
			{
				this.btnAddElement();
			});
			this.toggle.addOnValueChangedListener(delegate(bool show)
			{
				// Both showing and hiding drop all rows; refreshFromJson fills them again.
				panel.setEnable(show);
				this.removeAllItems();
			});
		}

		private void getAutoCollect()
		{
			EditorGridManager gridManager = this.main.moduleManager.GetModule<EditorGridManager>();
			for (int i = 0; i < this.items.Count; i++)
			{
				Dictionary<int, UIInputField[]> row = this.items[i];
				foreach (KeyValuePair<int, UIInputField[]> item in row)
				{
					// Only rows with count 0 and a piece id above 100 are counted; every other row
					// keeps its typed count.
					if (StringUtils.StringToInt(item.Value[0].getText()) != 0 || item.Key <= 100)
					{
						continue;
					}
					int found = 0;
					string obstacleName = TSingleton<TableDB>.Singleton.ObstacleTable[item.Key].m_ObstacleName;
					// Scans a 12 by 9 grid with 3 layers per cell and skips cells without an
					// enabled floor. Matching is by obstacle name, so different ids that share a
					// name all count. For example, a name present on two layers of one cell and
					// one layer of another gives 3.
					for (int j = 0; j < 12; j++)
					{
						for (int k = 0; k < 9; k++)
						{
							for (int l = 0; l < 3; l++)
							{
								if (!gridManager.m_grids[j, k].getFloorEnabled())
								{
									continue;
								}
								int pieceForLayer = gridManager.m_grids[j, k].getPieceForLayer(l);
								if (pieceForLayer > 100 && TSingleton<TableDB>.Singleton.ObstacleTable[pieceForLayer].m_ObstacleName == obstacleName)
								{
									found++;
								}
							}
						}
					}
					item.Value[0].setText(found.ToString());
				}
			}
		}

		public override void refreshFromJson()
		{
			this.removeAllItems();
			this.toggle.setChecked(true);
			for (int i = 0; i < this.main.level.target_common.Length; i++)
			{
				EditorModelPieceItem pieceItem = this.main.level.target_common[i];
				string pieceName = string.Empty;
				// The obstacle table is checked second, so an id found in both tables uses the
				// obstacle path as its sprite name; an id in neither table gets an empty name.
				if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow(pieceItem.piece))
				{
					pieceName = TSingleton<TableDB>.Singleton.PieceTable[pieceItem.piece].m_PiecePrefab;
				}
				if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow(pieceItem.piece))
				{
					pieceName = TSingleton<TableDB>.Singleton.ObstacleTable[pieceItem.piece].m_ObstaclePath;
				}
				this.addElementToScrollView(pieceItem.piece, pieceName, pieceItem.count, pieceItem.pet_id);
			}
		}

		private void removeAllItems()
		{
			this.scrollview.removeAllItems();
			this.items.Clear();
		}

		private void switchOrder(UIButton btn, int index, bool moveup)
		{
			// Moving the first row up or the last row down does nothing.
			if ((index != 0 || !moveup) && (index != this.items.Count - 1 || moveup))
			{
				// Flushing first makes the level array match the rows, so index lines up with
				// target_common; for index 2 moving up, offset -1 swaps entries 1 and 2.
				this.updateToJson();
				int offset = (!moveup) ? 1 : (-1);
				EditorModelPieceItem swapped = this.main.level.target_common[index + offset];
				this.main.level.target_common[index + offset] = this.main.level.target_common[index];
				this.main.level.target_common[index] = swapped;
				this.refreshFromJson();
			}
		}

		public override void updateToJson()
		{
			this.getAutoCollect();
			// When main.target is present, it gets arrays of the same length holding the same item
			// objects as the level.
			this.main.level.target_common = new EditorModelPieceItem[this.items.Count];
			if (this.main.target != null)
			{
				this.main.target.target_common = new EditorModelPieceItem[this.items.Count];
			}
			int slot = 0;
			for (int i = 0; i < this.items.Count; i++)
			{
				Dictionary<int, UIInputField[]> row = this.items[i];
				EditorModelPieceItem pieceItem = new EditorModelPieceItem();
				foreach (KeyValuePair<int, UIInputField[]> item in row)
				{
					pieceItem.piece = item.Key;
					pieceItem.count = StringUtils.StringToInt(item.Value[0].getText());
					pieceItem.pet_id = StringUtils.StringToInt(item.Value[1].getText());
					this.main.level.target_common[slot] = pieceItem;
					if (this.main.target != null)
					{
						this.main.target.target_common[slot] = pieceItem;
					}
					// slot advances once per dictionary entry, which equals the row index because
					// each row holds exactly one entry.
					slot++;
				}
			}
			// An unchecked toggle leaves leveltype as it was.
			if (this.toggle.isChecked())
			{
				this.main.level.leveltype = "common";
				if (this.main.target != null)
				{
					this.main.target.leveltype = "common";
				}
			}
		}
	}
}
