/*
 * Builds the map editor's piece palette: three horizontal scroll views for pieces, obstacles and
 * floors, plus a button that asks the grid manager to fill randomly. Clicking a palette entry (a
 * UIPiece) first runs any action registered for its name. It then becomes the single selected
 * piece, which other code reads from pieceSelected. Obstacles come from the lists in
 * EditorPieceConfig and appear only once pieecFilterForLayer picks a layer. SetDaGongJi, once
 * registered through RegisterButtonFunc, paints the selected piece over a 2 by 2 block of cells.
 */
using ClientCore;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MatchGame.MapEditor
{
	public class EditorPieceManager : EditorModuleBase
	{
		/// <summary>
		/// Click actions keyed by piece name; only the first action registered for a name is kept.
		/// </summary>
		private Dictionary<string, Action> clickActions;

		/// <summary>
		/// Latest UIPiece per name; rebuilding the obstacle view replaces the earlier entries.
		/// </summary>
		public Dictionary<string, UIPiece> pieceBtns;

		private Dictionary<string, string> pieceNames;

		public UIPiece pieceSelected;

		private UIScrollView scrollviewFloor;

		private UIScrollView scrollviewObstacle;

		private UIScrollView scrollviewPiece;

		public EditorPieceManager(EditorMain main) : base(main)
		{
			// The dictionaries exist before initBasic receives this manager and before any palette
			// entry reads pieceNames.
			this.pieceNames = new Dictionary<string, string>();
			this.clickActions = new Dictionary<string, Action>();
			this.pieceBtns = new Dictionary<string, UIPiece>();
			this.main = main;
			EditorPieceConfig.initBasic(this);
			this.createPieceSelectUI();
			this.createObstacleSelectUI();
			this.createFloorSelectUI();
			this.createAdditionalUI();
		}

		public void RegisterButtonFunc()
		{
			EditorGridManager module = this.main.moduleManager.GetModule<EditorGridManager>();
			module.registerBlockFunction("DaGongJi_8", new Action<EditorGrid>(this.SetDaGongJi));
		}

		private void addPieceToScrollView(int id, string name, int layer, UIScrollView scrollview)
		{
			UIPiece piece = new UIPiece(name, new Vector2(40f, 40f), new Vector3(0f, 0f, 0f), new Vector2(0f, 0f), new Vector2(0f, 0f), scrollview.getGridTransform());
			scrollview.addItem(piece);
			this.resetPieceName(piece, name);
			// The registered action runs before selection, so pieceSelected still holds the
			// previously selected piece while it runs.
			piece.addOnClickListener(delegate
			{
				if (this.clickActions.ContainsKey(name))
				{
					this.clickActions[name]();
				}
				this.selectPiece(piece);
			});
			piece.setSprite();
			piece.layer = layer;
			piece.id = id;
			if (!this.pieceBtns.ContainsKey(name))
			{
				this.pieceBtns.Add(name, piece);
			}
			this.pieceBtns[name] = piece;
		}

		public void createAdditionalUI()
		{
			new UIButton("填充当前", new Vector2(80f, 30f), new Vector3(20f, 10f, 0f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), this.main.canvasParent).addOnClickListener(delegate
			{
				this.main.moduleManager.GetModule<EditorGridManager>().fillRandom();
			});
		}

		public void createFloorSelectUI()
		{
			new UIText("地板备选区", 24, new Vector2(220f, 30f), new Vector3(60f, -160f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), this.main.canvasParent);
			this.scrollviewFloor = new UIScrollView(new Vector2(460f, 60f), new Vector3(300f, -160f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), this.main.canvasParent);
			this.scrollviewFloor.setDirection(true, false);
			this.addPieceToScrollView(0, "clear", 3, this.scrollviewFloor);
			this.addPieceToScrollView(0, "floor", 3, this.scrollviewFloor);
			// Two items at 65 each give a width of 130, so this matches the size addItem already
			// computed, with height 60.
			this.scrollviewFloor.setGridSize(new Vector2(130f, 60f));
		}

		public void createObstacleSelectUI()
		{
			new UIText("障碍备选区", 24, new Vector2(220f, 30f), new Vector3(60f, -50f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), this.main.canvasParent);
			this.scrollviewObstacle = new UIScrollView(new Vector2(460f, 60f), new Vector3(300f, -50f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), this.main.canvasParent);
			// Items are added later by pieecFilterForLayer.
			this.scrollviewObstacle.setDirection(true, false);
		}

		public void createPieceSelectUI()
		{
			new UIText("棋子备选区", 24, new Vector2(220f, 30f), new Vector3(60f, 60f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), this.main.canvasParent);
			this.scrollviewPiece = new UIScrollView(new Vector2(460f, 60f), new Vector3(300f, 60f, 1f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), this.main.canvasParent);
			this.scrollviewPiece.setDirection(true, false);
			int i;
			for (i = 0; i < EditorPieceConfig.piece_additional.Length; i++)
			{
				this.addPieceToScrollView(EditorPieceConfig.piece_additional_id[i], EditorPieceConfig.piece_additional[i], 1, this.scrollviewPiece);
			}
			for (i = 0; i < EditorPieceConfig.piece_specials.Length; i++)
			{
				for (int j = 0; j < EditorPieceConfig.piece_colors.Length; j++)
				{
					// Each special is paired with each color. The id adds the color's piece type
					// to the special's base id, and the name is the color followed by the special
					// suffix.
					this.addPieceToScrollView(EditorPieceConfig.piece_specials_id[i] + Common.getPieceTypeByColor(EditorPieceConfig.piece_colors[j]), EditorPieceConfig.piece_colors[j] + EditorPieceConfig.piece_specials[i], 1, this.scrollviewPiece);
				}
			}
			for (i = 0; i < EditorPieceConfig.specials_colors.Length; i++)
			{
				// Every entry uses specials_piece_id[0] as its base id, with names of the form
				// color_color.
				this.addPieceToScrollView(EditorPieceConfig.specials_piece_id[0] + Common.getPieceTypeByColor(EditorPieceConfig.specials_colors[i]), EditorPieceConfig.specials_colors[i] + "_" + EditorPieceConfig.specials_colors[i], 1, this.scrollviewPiece);
			}
		}

		public void pieecFilterForLayer(int _layer)
		{
			// Existing obstacle items are destroyed before the matching ones are added.
			this.scrollviewObstacle.removeAllItems();
			for (int i = 0; i < EditorPieceConfig.obstacles.Count; i++)
			{
				string text = EditorPieceConfig.obstacles[i];
				// obstacles, obstacles_id and obstacle_layer are kept in step, so index i and the
				// name select the same entry.
				int num = EditorPieceConfig.obstacle_layer[text];
				if (num == _layer)
				{
					this.addPieceToScrollView(EditorPieceConfig.obstacles_id[i], text, num, this.scrollviewObstacle);
				}
			}
		}

		public void registerClickFunction(string name, Action action)
		{
			if (!this.clickActions.ContainsKey(name))
			{
				this.clickActions.Add(name, action);
			}
		}

		public void registerPiece(string name, int layer, params string[] forms)
		{
			if (!EditorPieceConfig.obstacles.Contains(name))
			{
				// Each form yields one entry named name plus form, with the given layer and id 0;
				// obstacle_layer.Add throws if a combined name is already a key.
				for (int i = 0; i < forms.Length; i++)
				{
					EditorPieceConfig.obstacles.Add(name + forms[i]);
					EditorPieceConfig.obstacle_layer.Add(name + forms[i], layer);
					EditorPieceConfig.obstacles_id.Add(0);
				}
			}
		}

		public void registerPieceNames(string piece, string name)
		{
			// The first display name registered for a piece is kept.
			if (!this.pieceNames.ContainsKey(piece))
			{
				this.pieceNames.Add(piece, name);
			}
		}

		private void resetPieceName(UIPiece piece, string name)
		{
			if (this.pieceNames.ContainsKey(name))
			{
				piece.setText(this.pieceNames[name]);
			}
			if (name.Contains("random"))
			{
				char[] separator = new char[]
				{
					'_'
				};
				string[] array = name.Split(separator);
				// Only names with exactly two parts get a group label, which replaces any
				// registered name unless the second part is a special.
				if (array.Length == 2)
				{
					if (!Common.isStringASpecial(array[1]))
					{
						piece.setText("组" + array[1]);
					}
				}
			}
		}

		public void selectPiece(UIPiece piece)
		{
			// Clears the highlight in all three views, so only one piece is selected at a time.
			for (int i = 0; i < this.scrollviewFloor.getItems().Count; i++)
			{
				((UIPiece)this.scrollviewFloor.getItems()[i]).setSelected(false);
			}
			for (int j = 0; j < this.scrollviewPiece.getItems().Count; j++)
			{
				((UIPiece)this.scrollviewPiece.getItems()[j]).setSelected(false);
			}
			for (int k = 0; k < this.scrollviewObstacle.getItems().Count; k++)
			{
				((UIPiece)this.scrollviewObstacle.getItems()[k]).setSelected(false);
			}
			piece.setSelected(true);
			this.pieceSelected = piece;
		}

		private void SetDaGongJi(EditorGrid grid)
		{
			EditorGridManager module = this.main.moduleManager.GetModule<EditorGridManager>();
			int x = grid.x;
			int y = grid.y;
			// The block reaches to x + 1 and y + 1; when either is outside the grid nothing is
			// painted, for example on the last column.
			if (x + 1 >= module.m_grids.GetLength(0) || y + 1 >= module.m_grids.GetLength(1))
			{
				return;
			}
			// Needs a selected piece; all four cells get layer 1 with its id and name.
			module.m_grids[x + 1, y].setPieceForLayer(1, this.pieceSelected.id, this.pieceSelected.name);
			module.m_grids[x + 1, y + 1].setPieceForLayer(1, this.pieceSelected.id, this.pieceSelected.name);
			module.m_grids[x, y + 1].setPieceForLayer(1, this.pieceSelected.id, this.pieceSelected.name);
			module.m_grids[x, y].setPieceForLayer(1, this.pieceSelected.id, this.pieceSelected.name);
		}
	}
}
