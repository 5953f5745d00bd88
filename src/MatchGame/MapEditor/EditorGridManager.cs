/*
 * Owns the editor board: 12 columns by 9 rows of grids, each with one clickable block on each of 9
 * layer backgrounds. A block click runs the action registered under the selected piece's name, or
 * else places that piece on its layer. refreshFromJson loads floor flags and per-layer piece ids
 * from the level. updateToJson writes the floor string back and has each floor grid store its
 * pieces.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using ClientCore;

namespace MatchGame.MapEditor
{
	public class EditorGridManager : EditorModuleBase
	{
		/// <summary>
		/// Spacing in pixels between block centres.
		/// </summary>
		private float gap = 48;
        private UIImage[] imgBoardBg = new UIImage[9];
        public EditorGrid[,] m_grids;
		private Dictionary<string, Action<EditorGrid>> blockActions;

		public EditorGridManager (EditorMain main) : base (main)
		{
			blockActions = new Dictionary<string, Action<EditorGrid>> ();
            this.createBoardBg();
            this.createGrids();
			selectBoard(1);
			initBasicBlockFunctions ();
		}
		public void createBoardBg()
		{
			for (int i = 0; i < 9; i++) {
				UIImage imgBoard = new UIImage (new Color (1f, 1f, 1f), new Vector2 (560, 420), new Vector3 (-330, -20, 0), new Vector2 (0.5f, 0.5f), new Vector2 (0.5f, 0.5f), main.moduleManager.GetModule<EditorLayerManager> ().gridParent);
				imgBoard.setColor (new Color (1, 1, 1, 0));
				if (i < 4) {
					// Layers 0 to 3 are created in reverse, so for i = 0 the image fills slot 3
					// and for i = 3 it fills slot 0; later siblings draw on top, so layer 0 sits
					// above layers 1 to 3, and layers 4 to 8 sit above all of them.
					imgBoardBg [3 - i] = imgBoard;
				} else
					imgBoardBg [i] = imgBoard;
			}
		}
        public void createGrids()
		{
            m_grids = new EditorGrid[12, 9];
			for (int i = 0; i < 9; i++) {
				for (int j = 0; j < 12; j++) {
					EditorGrid grid = new EditorGrid (j, i, main);
					m_grids [j, i] = grid;
					for (int l = 0; l < 9; l++) {
						// Column j sits at (j - 6.5) * 48 and row i at (i - 4) * 48; for example
						// column 0 is at -312, column 11 at 216, row 0 at -192 and row 8 at 192.
						UIBoardBlock uiGrid = new UIBoardBlock (new Vector2 (40, 40), new Vector3 ((j - 6.5f) * gap, (i - 4f) * gap, 0), new Vector2 (0.5f, 0.5f), new Vector2 (0.5f, 0.5f), imgBoardBg [l].getTransform ());
						setBoardBlockClickFunction (grid, uiGrid, l);
					}
				}
			}
		}
        public void fillRandom()
		{
			int layer = main.moduleManager.GetModule<EditorPieceManager> ().pieceSelected.layer;
			for (int i = 0; i < 9; i++) {
				for (int j = 0; j < 12; j++) {
                    // Only floor grids whose slot on the selected piece's layer is 0 get the
                    // selected piece; filled slots are kept.
                    if (m_grids[j, i].getFloorEnabled() && m_grids[j, i].getPieceForLayer(layer) == 0)
					{
                        m_grids[j, i].setPieceForLayer(layer, main.moduleManager.GetModule<EditorPieceManager>().pieceSelected.id, main.moduleManager.GetModule<EditorPieceManager>().pieceSelected.name);
					}
				}
			}
		}
		private void initBasicBlockFunctions()
		{
			registerBlockFunction ("clear", (EditorGrid grid) => {
				// Clears the layer picked in EditorLayerManager, not the selected piece's layer.
				grid.setPieceForLayer(main.moduleManager.GetModule<EditorLayerManager> ().layerSelected,
					0 ,string.Empty);
			});
			registerBlockFunction ("floor", (EditorGrid grid) => {
				grid.setFloorEnable(!grid.getFloorEnabled());
			});
		}
		public override void refreshFromJson()
		{
			refreshGrids ();
		}
		public void refreshGrids()
		{
			char[] chars = main.level.grid.ToCharArray ();
			for (int i = 0; i < 9; i++) {
				for (int j = 0; j < 12; j++) {
					for (int k = 0; k < main.level.piece.Length; k++) 
                    {
                        // A row shorter than 12 columns leaves the remaining grids untouched on
                        // that layer.
                        if (main.level.piece[k].row[i].col.Length > j)
						{
                            int id = main.level.piece[k].row[i].col[j];
						    string path = string.Empty;
                            if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow(id))
						    {
							    path = TSingleton<TableDB>.Singleton.PieceTable[id].m_PiecePrefab;
						    }
                            // If both tables hold the id, the obstacle path wins; an id in neither
                            // gets an empty path.
                            if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow(id))
						    {
                                path = TSingleton<TableDB>.Singleton.ObstacleTable[id].m_ObstaclePath;
						    }
                            m_grids[j, i].setPieceForLayer(k, id, path);
						}
					}
					// The floor string is row-major, 12 characters per row, so row 2, column 5
					// reads character 29.
					m_grids [j, i].setFloorEnable (chars [i * 12 + j] == '1');
				}
			}
		}
		public void registerBlockFunction(string name, Action<EditorGrid> action)
		{
			// The first registration under a name is kept; later ones are ignored.
			if (!blockActions.ContainsKey (name)) {
				blockActions.Add (name, action);
			}
		}
		public void selectBoard(int layer)
		{
			for (int i = 0; i < 9; i++) {
				for (int j = 0; j < 12; j++) {
					for (int k = 0; k < 9; k++) 
                    {
                        if (k < 4)
                        {
                            // Unselected layers 0 to 3 fade by depth to 0.2, 0.4, 0.6 and 0.8; the
                            // selected layer is fully opaque.
                            m_grids[j, i].setAlphaForLayer(k, string.Empty, (k != layer ? ((k + 1) * 0.2f) : 1));
                        }
                        else
                        {
                            m_grids[j, i].setAlphaForLayer(k, string.Empty, (k != layer ? 0.2f : 1));
                        }
					}
				}
			}
		}
        public void setBoardBlockClickFunction(EditorGrid grid, UIBoardBlock block, int layer)
		{
            grid.addBlockForLayer(layer, block);
			block.addOnClickListener (() => {
				if (main.moduleManager.GetModule<EditorPieceManager>().pieceSelected != null) {
					if (blockActions.ContainsKey (main.moduleManager.GetModule<EditorPieceManager>().pieceSelected.name)) {
                        blockActions[main.moduleManager.GetModule<EditorPieceManager>().pieceSelected.name](grid);
					} else {
                        // Ids 71 to 76 also open the sub-level popup for this grid, and the piece
                        // is still placed below.
                        if (main.moduleManager.GetModule<EditorPieceManager>().pieceSelected.id >= 71 && main.moduleManager.GetModule<EditorPieceManager>().pieceSelected.id <= 76)
                        {
                            //  子关卡弹出编辑面板
                            main.moduleManager.GetModule<EditorDigitalControl>().showNewLevelPopup(grid.x, grid.y);
                        }

                        grid.setPieceForLayer(
                            main.moduleManager.GetModule<EditorPieceManager>().pieceSelected.layer,
                            main.moduleManager.GetModule<EditorPieceManager>().pieceSelected.id, 
                            main.moduleManager.GetModule<EditorPieceManager>().pieceSelected.name
                        );
					}
				}
			});
		}
		public void updateEntryFloorToJson()
		{
			string json = string.Empty;
			for (int i = 0; i < 9; i++) 
			{
				for (int j = 0; j < 12; j++) 
				{
                    // Same row-major order that refreshGrids reads: '1' for floor, '0' otherwise.
                    json += (!m_grids[j, i].getFloorEnabled() ? "0" : "1");
                    // Pieces are written only for floor grids; grids without floor are left as
                    // they are in the level.
                    if (m_grids[j, i].getFloorEnabled())
					{
						for (int k = 0; k < main.level.piece.Length; k++) {
                            m_grids[j, i].updateLevelJson(k, m_grids[j, i].getPieceForLayer(k));
						}
					}
				}
			}
			main.level.grid = json;
			if (main.target != null) {
				main.target.grid = json;
			}
		}
		public override void updateToJson()
		{
			updateEntryFloorToJson ();
		}
	}
}
