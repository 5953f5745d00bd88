/*
 * Keeps the editor's list of digital cells in four parallel arrays, edits them through a popup for
 * one cell and syncs them with the level data. refreshFromJson fills the arrays from
 * main.level.digital_piece and flags each cell on the grid manager. The popup's confirm button
 * adds an entry or overwrites one, and updateToJson writes the first index entries back. A
 * bottom-left button clears the flags and empties the list.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.Events;

namespace MatchGame.MapEditor
{
	public class EditorDigitalControl : EditorModuleBase
	{
		/// <summary>
		/// Count of used slots; updateToJson ignores entries at or beyond it, even if they still
		/// hold old values.
		/// </summary>
		private int index;

		private EditorGridManager gridManager;

		/// <summary>
		/// 108 slots, one for each of the 12 by 9 cells that ClearDigital scans; slot i of all four
		/// arrays describes one cell.
		/// </summary>
		private int[] inputs = new int[108];

		private bool[] toggles = new bool[108];

		private int[] pointsX = new int[108];

		private int[] pointY = new int[108];

		public EditorDigitalControl(EditorMain _main) : base(_main)
		{
			this.gridManager = this.main.moduleManager.GetModule<EditorGridManager>();
			this.main = _main;
			this.createButtons();
		}

		public void showNewLevelPopup(int x, int y)
		{
			UIPanel uIPanel = new UIPanel(new Vector2(400f, 300f), new Vector3(0f, 0f, 1f), this.main.canvasParent);
			UIInputField input = new UIInputField("数字炸弹", new Vector2(60f, 24f), new Vector2(120f, 30f), new Vector3(0f, 20f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), uIPanel.getTransform());
			UIToggle toggle = new UIToggle(string.Empty, 24, new Vector2(30f, 30f), new Vector3(0f, -50f, 0f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), uIPanel.getTransform());
			string[] array = new string[]
			{
				"确定",
				"关闭"
			};
			for (int i = 0; i < array.Length; i++)
			{
				UIButton uIButton = new UIButton(array[i], new Vector2(60f, 30f), new Vector3((float)(-40 + 80 * i), -100f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), uIPanel.getTransform());
				int num = i;
				// Button 0 confirms and button 1 closes; with x = -40 + 80 * i they sit at -40 and
				// 40.
				if (num != 0)
				{
					if (num == 1)
					{
						uIButton.addOnClickListener(delegate
						{
							uIPanel.destroy();
						});
					}
				}
				else
				{
					uIButton.addOnClickListener(delegate
					{
						this.gridManager.m_grids[x, y].isDigital = true;
						// A cell already in the list keeps its slot, otherwise the next free slot
						// is used. For example, with index 3 and the cell stored in slot 1, slot 1
						// is overwritten and index stays 3.
						int slot = this.index;
						for (int k = 0; k < this.index; k++)
						{
							if (this.pointsX[k] == x && this.pointY[k] == y)
							{
								slot = k;
							}
						}
						this.inputs[slot] = StringUtils.StringToInt(input.getText());
						this.toggles[slot] = toggle.isChecked();
						this.pointsX[slot] = x;
						this.pointY[slot] = y;
						// Only a new cell raises the count.
						if (slot == this.index)
						{
							this.index++;
						}
						uIPanel.destroy();
					});
				}
			}
		}

		public override void refreshFromJson()
		{
			this.index = this.main.level.digital_piece.Length;
			for (int i = 0; i < this.main.level.digital_piece.Length; i++)
			{
				EditorModelDigital editorModelDigital = this.main.level.digital_piece[i];
				this.inputs[i] = editorModelDigital.count;
				this.toggles[i] = editorModelDigital.isCreateDigital;
				this.pointsX[i] = editorModelDigital.postion[0];
				this.pointY[i] = editorModelDigital.postion[1];
				this.gridManager.m_grids[this.pointsX[i], this.pointY[i]].isDigital = true;
			}
		}

		public override void updateToJson()
		{
			int num = 0;
			// The array is sized to index, so calling this before any refresh or edit writes an
			// empty list.
			this.main.level.digital_piece = new EditorModelDigital[this.index];
			for (int i = 0; i < this.index; i++)
			{
				this.main.level.digital_piece[num] = new EditorModelDigital
				{
					count = this.inputs[num],
					isCreateDigital = this.toggles[num],
					postion = new int[]
					{
						this.pointsX[num],
						this.pointY[num]
					}
				};
				num++;
			}
		}

		private void ClearDigital()
		{
			for (int i = 0; i < 12; i++)
			{
				for (int j = 0; j < 9; j++)
				{
					if (this.gridManager.m_grids[i, j].isDigital)
					{
						// Removes the layer 1 piece drawn on each flagged cell as well as the
						// flag.
						this.gridManager.m_grids[i, j].setPieceForLayer(1, 0, string.Empty);
						this.gridManager.m_grids[i, j].isDigital = false;
					}
				}
			}
			// The arrays keep their old values; resetting index alone makes them unused.
			this.index = 0;
		}

		private void createButtons()
		{
			new UIButton("数字炸弹", new Vector2(60f, 30f), new Vector3(600f, 20f, 1f), new Vector2(0f, 0f), new Vector2(0f, 0f), this.main.canvasParent).addOnClickListener(delegate
			{
				this.ClearDigital();
			});
		}
	}
}
