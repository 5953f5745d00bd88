/*
 * Holds one board cell of the map editor as nine stacked layers, each with a UIBoardBlock, a piece
 * id and a piece name. setPieceForLayer stores a piece and redraws its block through
 * setAlphaForLayer. The port and pocket helpers draw markers on layer 5 and the portal helpers on
 * layer 4, all through that same call. updateLevelJson copies an id into the level data and also
 * into the target data when there is one. A block must be added for each layer with
 * addBlockForLayer before any method that draws.
 */
using System;
using UnityEngine;

namespace MatchGame.MapEditor
{
	public class EditorGrid
	{
		private UIBoardBlock[] blocks;

		private bool enable;

		public bool isConveyor;

		public bool isHidden;

		public bool isGridObstacle;

		private bool isPort;

		private bool isPocket;

		private EditorMain main;

		/// <summary>
		/// Piece id per layer; -1 marks a portal on layer 4, and 0 is written when a layer is
		/// cleared.
		/// </summary>
		private int[] pieces;

		private string[] pieces_str;

		private string portal;

		public int x;

		public int y;

		public bool isDigital;

		public EditorModelPort portType = new EditorModelPort();

		public EditorModelPocket pocketType = new EditorModelPocket();

		public EditorGrid(int x, int y, EditorMain main)
		{
			this.x = x;
			this.y = y;
			this.main = main;
			this.blocks = new UIBoardBlock[9];
			this.pieces = new int[9];
			this.pieces_str = new string[9];
			this.enable = true;
			this.isPort = false;
			this.isPocket = false;
			this.portal = string.Empty;
			this.isHidden = false;
			this.isConveyor = false;
			this.isDigital = false;
		}

		/// <summary>
		/// Attaching a block also resets that layer to id 0 and an empty name.
		/// </summary>
		public void addBlockForLayer(int layer, UIBoardBlock block)
		{
			this.blocks[layer] = block;
			this.pieces[layer] = 0;
			this.pieces_str[layer] = string.Empty;
		}

		public UIBoardBlock getBlockForLayer(int layer)
		{
			return this.blocks[layer];
		}

		public bool getFloorEnabled()
		{
			return this.enable;
		}

		public int getPieceForLayer(int layer)
		{
			return this.pieces[layer];
		}

		public string getPortal()
		{
			return this.portal;
		}

		public bool isEntry()
		{
			return this.isPort;
		}

		public bool isDropPocket()
		{
			return this.isPocket;
		}

		public void removePortal()
		{
			this.portal = string.Empty;
			this.setPieceForLayer(4, -1, this.portal);
		}

		public void setAlphaForLayer(int layer, string piece, float alpha)
		{
			string text = piece;
			// The piece argument is replaced here. The label comes from the stored name, then from
			// the piece table row matching the stored id, then from the obstacle table row, so the
			// obstacle table wins when both match.
			text = this.pieces_str[layer];
			int pieceForLayer = this.getPieceForLayer(layer);
			if (ClientCore.TSingleton<ClientCore.TableDB>.Singleton.PieceTable.ContainsRow(pieceForLayer))
			{
				text = ClientCore.TSingleton<ClientCore.TableDB>.Singleton.PieceTable[pieceForLayer].m_PieceName;
			}
			if (ClientCore.TSingleton<ClientCore.TableDB>.Singleton.ObstacleTable.ContainsRow(pieceForLayer))
			{
				text = ClientCore.TSingleton<ClientCore.TableDB>.Singleton.ObstacleTable[pieceForLayer].m_ObstacleName;
			}
			// An empty name hides the block and its text, except on layer 3, which keeps its color
			// with the given alpha.
			if (text == string.Empty && layer != 3)
			{
				this.getBlockForLayer(layer).setColor(new Color(1f, 1f, 1f, 0f));
				this.getBlockForLayer(layer).getTextComponent().color = new Color(0f, 0f, 0f, 0f);
			}
			else
			{
				Color color = this.getBlockForLayer(layer).getColor();
				color.a = alpha;
				this.getBlockForLayer(layer).setColor(color);
				this.getBlockForLayer(layer).getTextComponent().color = new Color(0f, 0f, 0f, alpha);
			}
		}

		public void setCustomPort(System.Collections.Generic.List<int> list)
		{
			// Only a cell that is not a port, or is already a custom port (type 2), changes; other
			// port types stay as they are. Each list value becomes one piece item with 1 as its
			// third argument.
			if (!this.isPort || this.portType.type == 2)
			{
				this.isPort = true;
				this.portType.type = 2;
				this.portType.pieces = new EditorModelPieceItem[list.Count];
				for (int i = 0; i < list.Count; i++)
				{
					this.portType.pieces[i] = new EditorModelPieceItem(0, list[i], 1);
				}
				this.setPieceForLayer(5, 0, "entry_custom");
			}
		}

		public void setFloorEnable(bool enable)
		{
			this.enable = enable;
			// Goes through all nine layers; disabling also clears every layer to id 0 and an empty
			// name.
			for (int i = 0; i < 9; i++)
			{
				this.getBlockForLayer(i).setEnable(enable);
				if (!enable)
				{
					this.setPieceForLayer(i, 0, string.Empty);
				}
			}
		}

		public void setPieceForLayer(int layer, int id, string piece)
		{
			this.pieces[layer] = id;
			this.pieces_str[layer] = piece;
			// The sprite is cleared first, so a random entry shows only text.
			this.getBlockForLayer(layer).setSprite(string.Empty);
			this.setAlphaForLayer(layer, piece, 1f);
			// Names containing "random" are shown as text. "random_3" gets the label 组3 and a
			// transparent block, and a name without an underscore gets 随机. A second part that
			// Common.isStringASpecial accepts clears the label instead.
			if (piece.Contains("random"))
			{
				char[] separator = new char[]
				{
					'_'
				};
				string[] array = piece.Split(separator);
				if (array.Length > 1)
				{
					this.getBlockForLayer(layer).setText("组" + array[1]);
				}
				else
				{
					this.getBlockForLayer(layer).setText("随机");
				}
				if (array.Length > 1 && ClientCore.Common.isStringASpecial(array[1]))
				{
					this.getBlockForLayer(layer).setText(string.Empty);
				}
				else
				{
					this.getBlockForLayer(layer).setColor(new Color(1f, 1f, 1f, 0f));
				}
			}
			else
			{
				this.getBlockForLayer(layer).setText(string.Empty);
				this.getBlockForLayer(layer).setSprite(piece);
			}
		}

		/// <summary>
		/// The portal type name is stored and drawn on layer 4 with id -1, then the block is tinted
		/// with the given color.
		/// </summary>
		public void setPortal(string type, Color color)
		{
			this.portal = type;
			this.setPieceForLayer(4, -1, this.portal);
			this.getBlockForLayer(4).setColor(color);
		}

		public void setTapPort(System.Collections.Generic.Dictionary<int, int> list)
		{
			// Same rule as setCustomPort, but for type 3; each dictionary key and value becomes
			// one piece item, in the dictionary's enumeration order.
			if (!this.isPort || this.portType.type == 3)
			{
				this.isPort = true;
				this.portType.type = 3;
				this.portType.pieces = new EditorModelPieceItem[list.Count];
				int num = 0;
				foreach (System.Collections.Generic.KeyValuePair<int, int> current in list)
				{
					this.portType.pieces[num] = new EditorModelPieceItem(0, current.Key, current.Value);
					num++;
				}
				this.setPieceForLayer(5, 0, "entry_tap");
			}
		}

		public void dropUp()
		{
			// Each call flips the pocket on or off and starts from a fresh EditorModelPocket, so
			// earlier pocket settings are dropped.
			this.isPocket = !this.isPocket;
			this.pocketType = new EditorModelPocket();
			if (this.isPocket)
			{
				this.setPieceForLayer(5, 0, "dropImage");
				this.pocketType.type = 1;
			}
			else
			{
				this.setPieceForLayer(5, 0, string.Empty);
			}
		}

		public void togglePort()
		{
			// Same toggle for the entry marker; switching on sets type 1, while setCustomPort and
			// setTapPort use 2 and 3.
			this.isPort = !this.isPort;
			this.portType = new EditorModelPort();
			if (this.isPort)
			{
				this.setPieceForLayer(5, 0, "entry");
				this.portType.type = 1;
			}
			else
			{
				this.setPieceForLayer(5, 0, string.Empty);
			}
		}

		public void updateLevelJson(int layer, int id)
		{
			// The level data is indexed row by y and column by x; a layer beyond the stored piece
			// arrays is skipped.
			if (this.main.level.piece.Length > layer)
			{
				this.main.level.piece[layer].row[this.y].col[this.x] = id;
			}
			if (this.main.target != null && this.main.target.piece.Length > layer)
			{
				this.main.target.piece[layer].row[this.y].col[this.x] = id;
			}
		}
	}
}
