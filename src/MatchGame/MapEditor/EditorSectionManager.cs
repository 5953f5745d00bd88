/*
 * Section (page) controls for the map editor: a title showing the current page and a row of page
 * buttons. index.y is the page number, with 0 as the home page. Creating a section advances the
 * number, refreshes the title, flushes the grid editor to the level, and copies the level's piece
 * layers and grid into a new extend-piece model.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.Events;

namespace MatchGame.MapEditor
{
	public class EditorSectionManager : EditorModuleBase
	{
		public Point index;

		private UIText title;

		public EditorSectionManager(EditorMain main) : base(main)
		{
			this.index = new Point(0, 0);
			this.initUI();
			this.initButtons();
		}

		private void createSection()
		{
			this.index.y++;
			this.refreshPage();
			this.main.moduleManager.GetModule<EditorGridManager>().updateToJson();
			EditorModelExtendPiece extendPiece = new EditorModelExtendPiece
			{
				index = 0,
				piece = new EditorModelPieceLayer[4]
			};
			for (int i = 0; i < this.main.level.piece.Length; i++)
			{
				extendPiece.piece[i] = new EditorModelPieceLayer();
				for (int j = 0; j < this.main.level.piece[i].row.Length; j++)
				{
					extendPiece.piece[i].row[j] = new EditorModelPieceRow();
					for (int k = 0; k < this.main.level.piece[i].row[j].col.Length; k++)
					{
						// Cells are copied one by one, while grid is assigned directly below.
						extendPiece.piece[i].row[j].col[k] = this.main.level.piece[i].row[j].col[k];
					}
				}
			}
			extendPiece.grid = this.main.level.grid;
		}

		private void initButtons()
		{
			string[] labels = new string[]
			{
				"新建一页",
				"回到首页",
				"上一页",
				"下一页"
			};
			for (int i = 0; i < labels.Length; i++)
			{
				// Buttons sit 60 units apart starting at x 150 and are anchored to the top-left of
				// the canvas.
				UIButton button = new UIButton(labels[i], new Vector2(60f, 30f), new Vector3((float)(150 + i * 60), -120f, 1f), new Vector2(0f, 1f), new Vector2(0f, 1f), this.main.canvasParent);
				switch (i)
				{
				case 0:
					button.addOnClickListener(delegate
					{
						this.createSection();
					});
					break;
				case 1:
					button.addOnClickListener(delegate
					{
					});
					break;
				case 2:
					button.addOnClickListener(delegate
					{
					});
					break;
				case 3:
					button.addOnClickListener(delegate
					{
					});
					break;
				}
			}
		}

		private void initUI()
		{
			this.title = new UIText(string.Empty, 20, new Vector2(120f, 30f), new Vector3(180f, -90f, 1f), new Vector2(0f, 1f), new Vector2(0f, 1f), this.main.canvasParent);
			this.title.setPrefix("区域管理：");
			this.refreshPage();
		}

		public override void refreshFromJson()
		{
		}

		private void refreshPage()
		{
			// Page 0 is titled as the home page; any other page shows its number, so page 3 shows
			// "3".
			if (this.index.y == 0)
			{
				this.title.setText("首页");
			}
			else
			{
				this.title.setText(this.index.y.ToString());
			}
		}

		public override void updateToJson()
		{
		}
	}
}
