/*
 * Editor panel for a level's falling collectibles, where each row holds six integer fields that
 * map to one EditorModelCollectItem. refreshFromJson rebuilds the rows from target_collect, and
 * updateToJson writes them back, setting the level type to "collect" while the toggle is checked.
 * The toggle shows or hides the panel and clears the rows. Reordering flushes the rows to the
 * level, swaps two entries and rebuilds.
 */
using ClientCore;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MatchGame.MapEditor
{
	public class EditorTargetFallen : EditorModuleBase
	{
		/// <summary>
		/// Starting values for the six fields of a new row, in field index order.
		/// </summary>
		private int[] default_values;

		/// <summary>
		/// Holds one single-entry dictionary per row, keyed by the row's background image; its six
		/// fields are read by index.
		/// </summary>
		private List<Dictionary<UIImage, UIInputField[]>> items;

		private EditorTargetManager manager;

		private UIScrollView scrollview;

		private UIToggle toggle;

		public EditorTargetFallen(EditorMain main, EditorTargetManager manager) : base(main)
		{
			this.items = new List<Dictionary<UIImage, UIInputField[]>>();
			this.default_values = new int[]
			{
				1,
				-1,
				-1,
				-1,
				1,
				0
			};
			this.manager = manager;
			this.createUI();
		}

		private void btnAddElement()
		{
			UIImage bg = new UIImage(new Color(1f, 1f, 1f, 0f), new Vector2(400f, 40f), new Vector3(0f, 0f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), this.scrollview.getGridTransform());
			this.scrollview.addItem(bg);
			Dictionary<UIImage, UIInputField[]> item = new Dictionary<UIImage, UIInputField[]>();
			// Fields by index: needPrevious, needScore, needStep, isRandom, combineMode, type;
			// index 5 is placed leftmost, at x -154.
			item.Add(bg, new UIInputField[6]);
			item[bg][0] = new UIInputField("上", new Vector2(18f, 30f), new Vector2(30f, 30f), new Vector3(-102f, -20f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			item[bg][1] = new UIInputField("分", new Vector2(18f, 30f), new Vector2(60f, 30f), new Vector3(-40f, -20f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			item[bg][2] = new UIInputField("步", new Vector2(18f, 30f), new Vector2(40f, 30f), new Vector3(30f, -20f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			item[bg][3] = new UIInputField("随", new Vector2(18f, 30f), new Vector2(40f, 30f), new Vector3(90f, -20f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			item[bg][4] = new UIInputField("组", new Vector2(18f, 30f), new Vector2(40f, 30f), new Vector3(150f, -20f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			item[bg][5] = new UIInputField("类", new Vector2(18f, 30f), new Vector2(40f, 30f), new Vector3(-154f, -20f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			new UIButton("删", new Vector2(30f, 30f), new Vector3(250f, -20f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform()).addOnClickListener(delegate
			{
				this.scrollview.removeItem(bg);
				this.items.Remove(item);
			});
			// Rows are appended, so refreshFromJson finds the row just built at the end of items.
			this.items.Add(item);
			for (int i = 0; i < 6; i++)
			{
				// New rows show 1, -1, -1, -1, 1, 0 until refreshFromJson overwrites them with a
				// stored item.
				item[bg][i].setText(this.default_values[i].ToString());
			}
			UIButton btn_up = new UIButton("↑", new Vector2(30f, 30f), new Vector3(190f, -20f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			btn_up.addOnClickListener(delegate
			{
				// The index is looked up at click time, because deletions and rebuilds shift rows.
				this.switchOrder(btn_up, this.items.IndexOf(item), true);
			});
			UIButton btn_down = new UIButton("↓", new Vector2(30f, 30f), new Vector3(220f, -20f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), bg.getTransform());
			btn_down.addOnClickListener(delegate
			{
				this.switchOrder(btn_down, this.items.IndexOf(item), false);
			});
		}

		private void createUI()
		{
			this.toggle = new UIToggle("收集下落", 24, new Vector2(200f, 30f), new Vector3(380f, -40f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), this.main.canvasParent);
			this.manager.registerToggle(this.toggle);
			UIPanel panel = new UIPanel(new Vector2(480f, 240f), new Vector3(340f, 312f, 0f), this.manager.main.canvasParent);
			this.scrollview = new UIScrollView(new Vector2(480f, 200f), new Vector3(0f, -100f, 0f), new Vector2(0.5f, 1f), new Vector2(0.45f, 1f), panel.getTransform());
			this.scrollview.setDirection(false, true);
			this.scrollview.setScrollVertical(true);
			this.scrollview.setCellSize(new Vector2(400f, 40f));
			UIButton addButton = new UIButton("添加一个收集物", new Vector2(120f, 30f), new Vector3(0f, -220f, 0f), new Vector2(0.5f, 1f), new Vector2(0.5f, 1f), panel.getTransform());
			addButton.addOnClickListener(delegate
			{
				this.btnAddElement();
			});
			// Both showing and hiding drop all rows; refreshFromJson fills them again.
			this.toggle.addOnValueChangedListener(delegate(bool show)
			{
				panel.setEnable(show);
				this.removeAllItems();
			});
			// The toggle starts unchecked; refreshFromJson checks it for collect levels.
			this.toggle.setChecked(false);
		}

		public override void refreshFromJson()
		{
			this.removeAllItems();
			// Rows are loaded when the level type is "collect" or the level already has collect
			// items; otherwise the toggle is left as is and the list stays empty.
			if ((this.main.level.leveltype != null && this.main.level.leveltype == "collect") || (this.main.level.target_collect != null && this.main.level.target_collect.Length > 0))
			{
				this.toggle.setChecked(true);
				for (int i = 0; i < this.main.level.target_collect.Length; i++)
				{
					// Each item first gets a fresh row with default values, and then its six
					// fields are overwritten.
					this.btnAddElement();
					EditorModelCollectItem collectItem = this.main.level.target_collect[i];
					Dictionary<UIImage, UIInputField[]> row = this.items[this.items.Count - 1];
					foreach (KeyValuePair<UIImage, UIInputField[]> item in row)
					{
						item.Value[0].setText(collectItem.needPrevious.ToString());
						item.Value[1].setText(collectItem.needScore.ToString());
						item.Value[2].setText(collectItem.needStep.ToString());
						item.Value[3].setText(collectItem.isRandom.ToString());
						item.Value[4].setText(collectItem.combineMode.ToString());
						item.Value[5].setText(collectItem.type.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Clears both the visible cells and items so that the two stay in step.
		/// </summary>
		private void removeAllItems()
		{
			this.scrollview.removeAllItems();
			this.items.Clear();
		}

		private void switchOrder(UIButton btn, int index, bool moveup)
		{
			// Moving the first row up or the last row down does nothing. Otherwise the rows are
			// flushed so that indices match; for example, index 0 moving down uses offset 1 and
			// swaps entries 0 and 1.
			if ((index != 0 || !moveup) && (index != this.items.Count - 1 || moveup))
			{
				this.updateToJson();
				int offset = (!moveup) ? 1 : (-1);
				EditorModelCollectItem swapped = this.main.level.target_collect[index + offset];
				this.main.level.target_collect[index + offset] = this.main.level.target_collect[index];
				this.main.level.target_collect[index] = swapped;
				this.refreshFromJson();
			}
		}

		public override void updateToJson()
		{
			// The arrays are replaced rather than resized, so the level holds exactly one item per
			// current row, and main.target gets the same item objects.
			this.main.level.target_collect = new EditorModelCollectItem[this.items.Count];
			if (this.main.target != null)
			{
				this.main.target.target_collect = new EditorModelCollectItem[this.items.Count];
			}
			for (int i = 0; i < this.items.Count; i++)
			{
				EditorModelCollectItem collectItem = new EditorModelCollectItem();
				Dictionary<UIImage, UIInputField[]> row = this.items[i];
				foreach (KeyValuePair<UIImage, UIInputField[]> item in row)
				{
					collectItem.needPrevious = StringUtils.StringToInt(item.Value[0].getText());
					collectItem.needScore = StringUtils.StringToInt(item.Value[1].getText());
					collectItem.needStep = StringUtils.StringToInt(item.Value[2].getText());
					collectItem.isRandom = StringUtils.StringToInt(item.Value[3].getText());
					collectItem.combineMode = StringUtils.StringToInt(item.Value[4].getText());
					collectItem.type = StringUtils.StringToInt(item.Value[5].getText());
				}
				this.main.level.target_collect[i] = collectItem;
				if (this.main.target != null)
				{
					this.main.target.target_collect[i] = collectItem;
				}
			}
			// An unchecked toggle leaves leveltype unchanged.
			if (this.toggle.isChecked())
			{
				this.main.level.leveltype = "collect";
				if (this.main.target != null)
				{
					this.main.target.leveltype = "collect";
				}
			}
		}
	}
}
