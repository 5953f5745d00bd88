/*
 * Loads and saves the entry ports and drop pockets of board cells and registers the entry tools.
 * Custom and tap settings go to EditorPortCustom and EditorPortTap, held in this module's own
 * module manager. Stored positions are [y, x] while m_grids is indexed [x, y], so refreshFromJson
 * reads postion[1] as x and updateToJson writes {y, x}.
 */
using System.Collections.Generic;

namespace MatchGame.MapEditor
{
	public class EditorPortManager : EditorModuleBase
	{
		/// <summary>
		/// Holds the custom and tap submodules, which the tool handlers look up.
		/// </summary>
		public EditorModuleManager moduleManager;

		public EditorPortManager(EditorMain main)
			: base(main)
		{
			// registerPieces can run before initModules because its handlers look up moduleManager
			// only when clicked.
			registerPieces();
			initModules();
		}

		private void initModules()
		{
			moduleManager = new EditorModuleManager();
			moduleManager.AddModule<EditorPortCustom>(new EditorPortCustom(main, this));
			moduleManager.AddModule<EditorPortTap>(new EditorPortTap(main, this));
		}

		/// <summary>
		/// Replays each saved port on its cell. Type 1 toggles the port, type 2 sets a custom piece
		/// list, and type 3 sets a tap map from piece id to count. Pocket type 1 is restored with
		/// dropUp.
		/// </summary>
		public override void refreshFromJson()
		{
			EditorGridManager module = main.moduleManager.GetModule<EditorGridManager>();
			for (int i = 0; i < main.level.portType.Length; i++)
			{
				EditorModelPort editorModelPort = main.level.portType[i];
				if (editorModelPort.type == 1)
				{
					module.m_grids[editorModelPort.postion[1], editorModelPort.postion[0]].togglePort();
				}
				if (editorModelPort.type == 2)
				{
					List<int> list = new List<int>();
					for (int j = 0; j < editorModelPort.pieces.Length; j++)
					{
						list.Add(editorModelPort.pieces[j].piece);
					}
					module.m_grids[editorModelPort.postion[1], editorModelPort.postion[0]].setCustomPort(list);
				}
				// Types other than 3 stop here; type 3 continues to the tap setup below.
				if (editorModelPort.type != 3)
				{
					continue;
				}
				// Dictionary.Add throws if the same piece id appears twice in one tap port.
				Dictionary<int, int> dictionary = new Dictionary<int, int>();
				for (int k = 0; k < editorModelPort.pieces.Length; k++)
				{
					dictionary.Add(editorModelPort.pieces[k].piece, editorModelPort.pieces[k].count);
				}
				module.m_grids[editorModelPort.postion[1], editorModelPort.postion[0]].setTapPort(dictionary);
			}
			for (int l = 0; l < main.level.pocketType.Length; l++)
			{
				EditorModelPocket editorModelPocket = main.level.pocketType[l];
				if (editorModelPocket.type == 1)
				{
					module.m_grids[editorModelPocket.postion[1], editorModelPocket.postion[0]].dropUp();
				}
			}
		}

		private void registerPieces()
		{
			EditorPieceManager module = main.moduleManager.GetModule<EditorPieceManager>();
			EditorGridManager module2 = main.moduleManager.GetModule<EditorGridManager>();
			string[] subNames = new string[6]
			{
				"_toggle",
				"_custom_set",
				"_custom_edit",
				"_tap_set",
				"_tap_edit",
				"_drop"
			};
			module.registerPiece("entry", 5, subNames);
			module.registerPieceNames("entry_toggle", "入口开关");
			module.registerPieceNames("entry_custom_set", "自定义设置");
			module.registerPieceNames("entry_custom_edit", "自定义编辑");
			module.registerPieceNames("entry_tap_set", "水龙头设置");
			module.registerPieceNames("entry_tap_edit", "水龙头编辑");
			module.registerPieceNames("entry_drop", "掉落东西");
			// entry_Shop acts like entry_drop, but it is not among the subNames registered above.
			module2.registerBlockFunction("entry_Shop", delegate(EditorGrid grid)
			{
				grid.dropUp();
			});
			module2.registerBlockFunction("entry_toggle", delegate(EditorGrid grid)
			{
				grid.togglePort();
			});
			module2.registerBlockFunction("entry_drop", delegate(EditorGrid grid)
			{
				grid.dropUp();
			});
			// The set tools apply the list last confirmed in the submodule's popup; clicking the
			// tool's button opens that popup.
			module2.registerBlockFunction("entry_custom_set", delegate(EditorGrid grid)
			{
				grid.setCustomPort(moduleManager.GetModule<EditorPortCustom>().list);
			});
			module.registerClickFunction("entry_custom_set", delegate
			{
				moduleManager.GetModule<EditorPortCustom>().showSettingPopup(null, false);
			});
			module2.registerBlockFunction("entry_custom_edit", delegate(EditorGrid grid)
			{
				moduleManager.GetModule<EditorPortCustom>().gridCustomPortEdit(grid);
			});
			module2.registerBlockFunction("entry_tap_set", delegate(EditorGrid grid)
			{
				grid.setTapPort(moduleManager.GetModule<EditorPortTap>().list);
			});
			module.registerClickFunction("entry_tap_set", delegate
			{
				moduleManager.GetModule<EditorPortTap>().showSettingPopup(null, false);
			});
			module2.registerBlockFunction("entry_tap_edit", delegate(EditorGrid grid)
			{
				moduleManager.GetModule<EditorPortTap>().gridTapPortEdit(grid);
			});
		}

		/// <summary>
		/// Makes two passes over the 12 by 9 board. The first counts entries and pockets so the
		/// arrays are sized exactly, and the second fills them in the same y-outer, x-inner order.
		/// A cell at x 3, y 7 is saved with postion {7, 3}.
		/// </summary>
		public override void updateToJson()
		{
			int num = 0;
			int num2 = 0;
			EditorGridManager module = main.moduleManager.GetModule<EditorGridManager>();
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 12; j++)
				{
					if (module.m_grids[j, i].isEntry())
					{
						num++;
					}
					if (module.m_grids[j, i].isDropPocket())
					{
						num2++;
					}
				}
			}
			main.level.portType = new EditorModelPort[num];
			num = 0;
			for (int k = 0; k < 9; k++)
			{
				for (int l = 0; l < 12; l++)
				{
					EditorGrid editorGrid = module.m_grids[l, k];
					if (editorGrid.isEntry())
					{
						EditorModelPort editorModelPort = new EditorModelPort();
						editorModelPort.postion = new int[2]
						{
							k,
							l
						};
						editorModelPort.type = editorGrid.portType.type;
						editorModelPort.pieces = editorGrid.portType.pieces;
						main.level.portType[num] = editorModelPort;
						num++;
					}
				}
			}
			main.level.pocketType = new EditorModelPocket[num2];
			num2 = 0;
			for (int m = 0; m < 9; m++)
			{
				for (int n = 0; n < 12; n++)
				{
					EditorGrid editorGrid2 = module.m_grids[n, m];
					if (editorGrid2.isDropPocket())
					{
						EditorModelPocket editorModelPocket = new EditorModelPocket();
						editorModelPocket.postion = new int[2]
						{
							m,
							n
						};
						editorModelPocket.type = editorGrid2.pocketType.type;
						editorModelPocket.pieces = editorGrid2.pocketType.pieces;
						main.level.pocketType[num2] = editorModelPocket;
						num2++;
					}
				}
			}
		}
	}
}
