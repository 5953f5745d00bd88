/*
 * Lets the editor mark rectangular buried regions on the board and group them for the level data.
 * A tool handler from registerPieces sets the mode. setHidden then takes two corner clicks into
 * first and second, and setSquareGridHidden paints the rectangle. addHiddenToList queues it in
 * list until list reaches countmax, and then addHidden packs list into one group in hiddens.
 * Random mode raises countmax to 999 so rectangles pile up until endRandom closes the group, while
 * refreshFromJson replays saved groups through the same path and updateToJson writes hiddens back
 * to the level.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientCore;

namespace MatchGame.MapEditor
{
	public class EditorHiddenManager : EditorModuleBase
	{
		/// <summary>
		/// Colour shared by the cells of the rectangle or group being built; a fresh one is drawn
		/// per rectangle outside random mode, and once per random group.
		/// </summary>
		private Color color;

		/// <summary>
		/// Rectangles added to the group being built; endRandom overwrites it with countrandom just
		/// before the group is stored.
		/// </summary>
		private int count;

		/// <summary>
		/// Rectangle count that closes a group in addHiddenToList: 1 for single placements, 999 in
		/// random mode.
		/// </summary>
		private int countmax;

		/// <summary>
		/// Zero outside random mode; while it is non-zero, setHidden keeps the current colour and
		/// startRandom places rectangles instead of opening the popup.
		/// </summary>
		private int countrandom;

		/// <summary>
		/// First corner clicked; null means the next setHidden click starts a new rectangle.
		/// </summary>
		private EditorModelPoint first;

		/// <summary>
		/// Finished groups, the data written by updateToJson.
		/// </summary>
		private List<EditorModelHidden> hiddens;

		/// <summary>
		/// Rectangles of the group still being built.
		/// </summary>
		private List<EditorModelHiddenItem> list;

		private EditorModelPoint second;

		/// <summary>
		/// Group type copied into each finished group: 1 or 2 from the placement tools, 1 in random
		/// mode, or the saved type on reload.
		/// </summary>
		private int type;

		public EditorHiddenManager(EditorMain main)
			: base(main)
		{
			hiddens = new List<EditorModelHidden>();
			list = new List<EditorModelHiddenItem>();
			registerPieces();
		}

		/// <summary>
		/// Snapshots list into a new group with the current type and count, then clears list so the
		/// next group starts empty.
		/// </summary>
		private void addHidden()
		{
			EditorModelHidden editorModelHidden = new EditorModelHidden
			{
				type = type,
				count = count,
				list = new EditorModelHiddenItem[list.Count]
			};
			for (int i = 0; i < list.Count; i++)
			{
				editorModelHidden.list[i] = list[i];
			}
			hiddens.Add(editorModelHidden);
			list.Clear();
		}

		/// <summary>
		/// Queues the first/second rectangle and closes the group once list reaches countmax; with
		/// countmax 1, for example, every rectangle becomes its own group at once. Clearing first
		/// and second afterwards makes the next click start a fresh rectangle.
		/// </summary>
		private void addHiddenToList()
		{
			EditorModelHiddenItem editorModelHiddenItem = new EditorModelHiddenItem
			{
				from = first,
				to = second
			};
			list.Add(editorModelHiddenItem);
			count++;
			if (list.Count == countmax)
			{
				addHidden();
				countmax = 0;
				count = 0;
			}
			first = null;
			second = null;
		}

		/// <summary>
		/// Closes a random group: the stored count becomes countrandom rather than the number of
		/// rectangles, and an empty list stores nothing. All counters reset, which also leaves
		/// random mode.
		/// </summary>
		private void endRandom()
		{
			count = countrandom;
			if (list.Count > 0)
			{
				addHidden();
			}
			countmax = 0;
			count = 0;
			countrandom = 0;
		}

		/// <summary>
		/// Rebuilds cells and hiddens from the loaded level. A group whose rectangle list is longer
		/// than its count is random: count 2 with 5 rectangles sets countrandom 2 and countmax 999,
		/// all 5 are queued, and when count reaches 5 endRandom stores one group of 5 with count 2.
		/// Otherwise countmax equals the saved count, so addHiddenToList closes the group itself.
		/// </summary>
		public override void refreshFromJson()
		{
			for (int i = 0; i < main.level.hidden.Length; i++)
			{
				EditorModelHidden editorModelHidden = main.level.hidden[i];
				type = editorModelHidden.type;
				countmax = editorModelHidden.count;
				count = 0;
				if (editorModelHidden.list.Length > editorModelHidden.count)
				{
					countrandom = editorModelHidden.count;
					color = new Color((float)ToolsFunctions.GetRandom(1, 255) / 255f, (float)ToolsFunctions.GetRandom(1, 128) / 255f, (float)ToolsFunctions.GetRandom(1, 255) / 255f);
					countmax = 999;
				}
				for (int j = 0; j < editorModelHidden.list.Length; j++)
				{
					// Outside random mode each rectangle gets its own colour; a random group keeps
					// the one drawn above.
					if (countrandom == 0)
					{
						color = new Color((float)ToolsFunctions.GetRandom(1, 255) / 255f, (float)ToolsFunctions.GetRandom(1, 128) / 255f, (float)ToolsFunctions.GetRandom(1, 255) / 255f);
					}
					first = editorModelHidden.list[j].from;
					second = editorModelHidden.list[j].to;
					setSquareGridHidden(false);
					addHiddenToList();
					if (countrandom > 0 && count >= editorModelHidden.list.Length)
					{
						endRandom();
					}
				}
			}
		}

		/// <summary>
		/// Registers the six hidden tools with their labels and binds their board and toolbar click
		/// handlers.
		/// </summary>
		private void registerPieces()
		{
			EditorPieceManager module = main.moduleManager.GetModule<EditorPieceManager>();
			EditorGridManager module2 = main.moduleManager.GetModule<EditorGridManager>();
			string[] subNames = new string[6]
			{
				"_1",
				"_remove",
				"_random_start",
				"_random_end",
				"_random_remove",
				"_2"
			};
			module.registerPiece("hidden", 6, subNames);
			module.registerPieceNames("hidden_1", "埋藏1");
			module.registerPieceNames("hidden_remove", "移除埋藏");
			module.registerPieceNames("hidden_random_start", "随机开始");
			module.registerPieceNames("hidden_random_end", "随机结束");
			module.registerPieceNames("hidden_random_remove", "随机移除");
			module.registerPieceNames("hidden_2", "埋藏火箭");
			module2.registerBlockFunction("hidden_1", delegate(EditorGrid grid)
			{
				// Single placement: countmax 1 makes each finished rectangle its own group of type
				// 1.
				count = 0;
				countmax = 1;
				type = 1;
				setHidden(grid);
			});
			module2.registerBlockFunction("hidden_2", delegate(EditorGrid grid)
			{
				count = 0;
				countmax = 1;
				type = 2;
				setHidden(grid);
			});
			module2.registerBlockFunction("hidden_remove", delegate(EditorGrid grid)
			{
				removeHidden(grid);
			});
			module2.registerBlockFunction("hidden_random_start", delegate(EditorGrid grid)
			{
				startRandom(grid);
			});
			module2.registerBlockFunction("hidden_random_remove", delegate(EditorGrid grid)
			{
				removeRandom(grid);
			});
			// Clicking the toolbar button opens the popup that arms random mode; board clicks with
			// this tool go to startRandom.
			module.registerClickFunction("hidden_random_start", delegate
			{
				showRandomPopup();
			});
			module.registerClickFunction("hidden_random_end", delegate
			{
				endRandom();
				showEndRandomPopup();
			});
		}

		/// <summary>
		/// Forgets all groups and resets every floor-enabled cell of the 12 by 9 board to no hidden
		/// piece and white; first, second and the counters keep their values.
		/// </summary>
		public void removeAllHiddens()
		{
			hiddens.Clear();
			list.Clear();
			EditorGridManager module = main.moduleManager.GetModule<EditorGridManager>();
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 12; j++)
				{
					if (module.m_grids[j, i].getFloorEnabled())
					{
						setGridHidden(module.m_grids[j, i], string.Empty, new Color(1f, 1f, 1f));
					}
				}
			}
		}

		/// <summary>
		/// Looks for a group with a rectangle that has a stored corner on the clicked cell, then
		/// clears every rectangle of that group and drops it from hiddens. Cells that are not
		/// hidden are ignored.
		/// </summary>
		public void removeHidden(EditorGrid grid)
		{
			int num = -1;
			if (grid.isHidden)
			{
				for (int i = 0; i < hiddens.Count; i++)
				{
					for (int j = 0; j < hiddens[i].list.Length; j++)
					{
						EditorModelHiddenItem editorModelHiddenItem = hiddens[i].list[j];
						if ((editorModelHiddenItem.from.x == grid.x && editorModelHiddenItem.from.y == grid.y) || (editorModelHiddenItem.to.x == grid.x && editorModelHiddenItem.to.y == grid.y))
						{
							first = editorModelHiddenItem.from;
							second = editorModelHiddenItem.to;
							setSquareGridHidden(true);
							num = i;
							break;
						}
					}
				}
			}
			if (num != -1)
			{
				for (int k = 0; k < hiddens[num].list.Length; k++)
				{
					first = hiddens[num].list[k].from;
					second = hiddens[num].list[k].to;
					setSquareGridHidden(true);
				}
				hiddens.RemoveAt(num);
			}
		}

		/// <summary>
		/// Uses the same corner lookup as removeHidden; the matching group is cleared rectangle by
		/// rectangle and removed.
		/// </summary>
		public void removeRandom(EditorGrid grid)
		{
			int num = -1;
			if (grid.isHidden)
			{
				for (int i = 0; i < hiddens.Count; i++)
				{
					for (int j = 0; j < hiddens[i].list.Length; j++)
					{
						EditorModelHiddenItem editorModelHiddenItem = hiddens[i].list[j];
						if ((editorModelHiddenItem.from.x == grid.x && editorModelHiddenItem.from.y == grid.y) || (editorModelHiddenItem.to.x == grid.x && editorModelHiddenItem.to.y == grid.y))
						{
							num = i;
							break;
						}
					}
				}
			}
			if (num != -1)
			{
				for (int k = 0; k < hiddens[num].list.Length; k++)
				{
					EditorModelHiddenItem editorModelHiddenItem2 = hiddens[num].list[k];
					first = editorModelHiddenItem2.from;
					second = editorModelHiddenItem2.to;
					setSquareGridHidden(true);
				}
				hiddens.RemoveAt(num);
			}
		}

		/// <summary>
		/// Only the piece name hidden sets isHidden, and any other name, such as empty, clears it.
		/// The piece and colour go into layer 6 of the cell.
		/// </summary>
		private void setGridHidden(EditorGrid grid, string piece, Color color)
		{
			if (piece == "hidden")
			{
				grid.isHidden = true;
			}
			else
			{
				grid.isHidden = false;
			}
			grid.setPieceForLayer(6, 0, piece);
			grid.getBlockForLayer(6).setColor(color);
		}

		/// <summary>
		/// Two-click rectangle entry that ignores cells already hidden. The first click records the
		/// corner and, outside random mode, draws a colour and marks that cell. The second click
		/// paints the whole rectangle and queues it.
		/// </summary>
		public void setHidden(EditorGrid grid)
		{
			if (!grid.isHidden)
			{
				if (first == null)
				{
					first = new EditorModelPoint(grid.x, grid.y);
					if (countrandom == 0)
					{
						color = new Color((float)ToolsFunctions.GetRandom(1, 255) / 255f, (float)ToolsFunctions.GetRandom(1, 128) / 255f, (float)ToolsFunctions.GetRandom(1, 255) / 255f);
						setGridHidden(grid, "hidden", color);
					}
				}
				else
				{
					second = new EditorModelPoint(grid.x, grid.y);
					setSquareGridHidden(false);
					addHiddenToList();
				}
			}
		}

		/// <summary>
		/// Paints or clears the rectangle between first and second inclusive, in either click
		/// order. For first (5,2) and second (3,4), x runs 3..5 and y runs 2..4, which is nine
		/// cells. Both corners must be set. Removal writes an empty piece and white.
		/// </summary>
		private void setSquareGridHidden(bool isRemove)
		{
			EditorGridManager module = main.moduleManager.GetModule<EditorGridManager>();
			int num = (first.x >= second.x) ? second.x : first.x;
			int num2 = (first.x >= second.x) ? first.x : second.x;
			int num3 = (first.y >= second.y) ? second.y : first.y;
			int num4 = (first.y >= second.y) ? first.y : second.y;
			for (int i = num; i <= num2; i++)
			{
				for (int j = num3; j <= num4; j++)
				{
					setGridHidden(module.m_grids[i, j], (!isRemove) ? "hidden" : string.Empty, (!isRemove) ? color : new Color(1f, 1f, 1f));
				}
			}
		}

		/// <summary>
		/// Shows a panel whose only button closes it.
		/// </summary>
		private void showEndRandomPopup()
		{
			UIPanel panel = new UIPanel(new Vector2(200f, 150f), new Vector3(0f, 0f, 1f), main.canvasParent);
			new UIButton("OK!", new Vector2(60f, 30f), new Vector3(0f, 0f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform()).addOnClickListener(delegate
			{
				panel.destroy();
			});
		}

		/// <summary>
		/// Popup that arms random mode. Its first button reads the typed count into countrandom,
		/// sets countmax to 999 so rectangles accumulate, resets count, uses type 1 and draws the
		/// colour the whole group will share. The other button only closes the panel.
		/// </summary>
		public void showRandomPopup()
		{
			UIPanel panel = new UIPanel(new Vector2(400f, 300f), new Vector3(0f, 0f, 1f), main.canvasParent);
			UIInputField input = new UIInputField("数量", new Vector2(60f, 24f), new Vector2(120f, 30f), new Vector3(0f, 20f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());
			string[] array = new string[2]
			{
				"新建",
				"关闭"
			};
			for (int i = 0; i < array.Length; i++)
			{
				UIButton uIButton = new UIButton(array[i], new Vector2(60f, 30f), new Vector3(-40 + 80 * i, -100f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), panel.getTransform());
				switch (i)
				{
				case 0:
					uIButton.addOnClickListener(delegate
					{
						countrandom = StringUtils.StringToInt(input.getText());
						countmax = 999;
						count = 0;
						type = 1;
						color = new Color((float)ToolsFunctions.GetRandom(1, 255) / 255f, (float)ToolsFunctions.GetRandom(1, 128) / 255f, (float)ToolsFunctions.GetRandom(1, 255) / 255f);
						panel.destroy();
					});
					break;
				case 1:
					uIButton.addOnClickListener(delegate
					{
						panel.destroy();
					});
					break;
				}
			}
		}

		/// <summary>
		/// While random mode is off, a board click opens the popup instead of placing anything.
		/// </summary>
		public void startRandom(EditorGrid grid)
		{
			if (countrandom == 0)
			{
				showRandomPopup();
			}
			else
			{
				setHidden(grid);
			}
		}

		/// <summary>
		/// Writes the finished groups to the level and, when main.target is set, to it as well; the
		/// group still in list is not included.
		/// </summary>
		public override void updateToJson()
		{
			main.level.hidden = new EditorModelHidden[hiddens.Count];
			for (int i = 0; i < hiddens.Count; i++)
			{
				main.level.hidden[i] = hiddens[i];
			}
			if (main.target != null)
			{
				main.target.hidden = new EditorModelHidden[hiddens.Count];
				for (int j = 0; j < hiddens.Count; j++)
				{
					main.target.hidden[j] = hiddens[j];
				}
			}
		}
	}
}
