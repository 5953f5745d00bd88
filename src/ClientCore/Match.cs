/*
 * Finds every group of three or more connected pieces on the 12 by 9 grid (x 0–11, y 0–8) through
 * GridManager's ConnectedGraphs. Each group goes into elimList with a matching flag in streamList.
 * A group whose shape is not "3" also adds a special-piece entry to specialList and adds its
 * compose score. computeMap keeps a cell from being claimed by two groups. getNewResult and
 * getSinglePieceResult clear all results before searching, and the getters return the live lists,
 * which the next search empties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
	public class Match
	{
		/// <summary>
		/// Indexed [x, y]; true once a cell belongs to a found group or was skipped as not needing
		/// a check.
		/// </summary>
		private bool[,] computeMap;
		
		private List<List<Vector2>> elimList = new List<List<Vector2>>();
		
		private List<MatchSpecialType> specialList = new List<MatchSpecialType>();
		
		private List<bool> streamList = new List<bool>();
		
		/// <summary>
		/// (-1, -1) means there was no player swap; isManualCrush tests only pieceTo.
		/// </summary>
		private Vector2 pieceFrom = new Vector2(-1f, -1f);
		
		private Vector2 pieceTo = new Vector2(-1f, -1f);

		public Match()
		{
			this.computeMap = new bool[12, 9];
		}

		private void clearVars()
		{
			this.elimList.Clear();
			this.specialList.Clear();
			this.streamList.Clear();
		}

		public void compute()
		{
			// Cells are scanned column by column, so when groups touch, this order decides which
			// one claims a cell first.
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 12; j++)
				{
					if (GridManager.Instance().m_grids[j, i].middlePiece != null)
					{
						if (!isComputed(j, i))
						{
							// Striped and fish pieces are never used as starting cells here.
							if (GridManager.Instance().m_grids[j, i].middlePiece.name != "striped" && GridManager.Instance().m_grids[j, i].middlePiece.name != "fish")
							{
								findConnectedGraph(j, i, false);
							}
						}
					}
				}
			}
		}

		private void createSpecialPiece(List<Vector2> elimlist, ConnectedGraphs graph)
		{
			if (graph.shape != "3")
			{
				MatchSpecialType matchSpecialType = new MatchSpecialType();
				// Defaults to the group's first cell. After a swap, it uses the first cell in list
				// order that equals either swapped position. Otherwise it uses the cross position
				// when one exists (x not -1).
				matchSpecialType.position = elimlist[0];
				if (this.isManualCrush())
				{
					for(int i = 0; i < elimlist.Count; ++i)
					{
						if(Common.isVector2Same(elimlist[i], this.pieceTo))
						{
							matchSpecialType.position = elimlist[i];
							break;
						}
						else if(Common.isVector2Same(elimlist[i], this.pieceFrom))
						{
							matchSpecialType.position = elimlist[i];
							break;
						}
					}
				}
				else if (graph.getCrossPosition().x != -1f)
				{
					matchSpecialType.position = graph.getCrossPosition();
				}
				// If the chosen cell is an obstacle, no special entry, movement or score is
				// produced.
				if (!GridManager.Instance().m_grids[(int)matchSpecialType.position.x, (int)matchSpecialType.position.y].isObstacle())
				{
					NormalPiece normalPiece = (NormalPiece)GridManager.Instance().m_grids[(int)matchSpecialType.position.x, (int)matchSpecialType.position.y].middlePiece;
					for (int j = 0; j < elimlist.Count; j++)
					{
						// Every other normal piece in the group gets the chosen cell's world
						// position as its movePosition.
						if (elimlist[j] != matchSpecialType.position)
						{
							Vector2 vector = elimlist[j];
							Vector2 vector2 = elimlist[j];
							if (GridManager.Instance().m_grids[(int)vector.x, (int)vector2.y].middlePiece is NormalPiece)
							{
								Vector2 vector3 = elimlist[j];
								Vector2 vector4 = elimlist[j];
								((NormalPiece)GridManager.Instance().m_grids[(int)vector3.x, (int)vector4.y].middlePiece).movePosition = Common.getPiecePosition((int)matchSpecialType.position.x, (int)matchSpecialType.position.y);
							}
						}
					}
					matchSpecialType.type = graph.shape;
					matchSpecialType.color = GridManager.Instance().m_grids[(int)matchSpecialType.position.x, (int)matchSpecialType.position.y].middlePiece.pieceColor;
					normalPiece.specialType = graph.shape;
					this.specialList.Add(matchSpecialType);
					
					// Score parameters are the piece colour, "2" and the piece's grid coordinates.
					string[] param = new string[]{normalPiece.pieceColor, "2", normalPiece.x.ToString(), normalPiece.y.ToString()};
					GridManager.Instance().targetManager.addScore(SpecialPiece.getSpecialComposeScore(graph.shape, elimlist.Count), param);			
				}
			}
		}

		private void findConnectedGraph(int x, int y, bool single)
		{
			// Empty or no-compute cells are only marked, so the scan does not revisit them.
			if (GridManager.Instance().m_grids[x, y].getHighestPiece() == null || GridManager.Instance().m_grids[x, y].isNoNeedToCompute())
			{
				markComputed(x, y);
			}
			else
			{
				ConnectedGraphs graph = GridManager.Instance().GetConnectedGraphs(x, y);
				graph.Rebuild(x, y, single);
				List<Vector2> graph2 = graph.getGraph();
				if (graph2.Count >= 3)
				{
					this.createSpecialPiece(graph2, graph);
					this.createJuiceEffect(graph);
					// The middle cell carries the whole group's score: a 5-cell group puts
					// score_normal_piece × 5 on index 2.
					Vector2 vector = graph2[graph2.Count / 2];
					Vector2 vector2 = graph2[graph2.Count / 2];
					GridManager.Instance().m_grids[(int)vector.x, (int)vector2.y].middlePiece.crushScore = Constants.score_normal_piece * graph2.Count;
					bool value = false;

					for (int i = 0; i < graph2.Count; i++)
					{
						Vector2 vector3 = graph2[i];
						this.markComputed((int)vector3.x, (int)vector3.y);
						// The group's stream flag is true if any of its cells has a stream.
						if (GridManager.Instance().m_grids[(int)vector3.x, (int)vector3.y].haveStream())
						{
							value = true;
						}
					}
					// elimList and streamList grow together and stay index-aligned; specialList
					// grows only for non-"3" shapes, so it is not.
					this.elimList.Add(graph2);
					this.streamList.Add(value);
				}
			}
		}
		
		private void createJuiceEffect(ConnectedGraphs graph)
		{
			// Plays only when the player's juice feature is open.
			if (!PlayerData.instance.IsJuiceActiveOpen)
			{
				return;
			}
			Vector2 point;
			if (graph.getCrossPosition().x != -1f)
			{
				point = graph.getCrossPosition();
			}
			else
			{
				point = graph.getGraph()[0];
			}
			// The effect flies from the cross cell, or from the group's first cell, to the fixed
			// point (7.8, -0.9, 0).
			EffectManager.playFlyingEffect(Common.getPiecePosition((int)point.x, (int)point.y), new Vector3(7.8f, -0.9f, 0), "E_nengliang_huishou", null, delegate(object obj)
			{
			});
		}

		public List<List<Vector2>> getElemList()
		{
			return this.elimList;
		}

		public void getNewResult(BasePiece from, BasePiece to)
		{
			// When either argument is null, the swap positions are reset to (-1, -1) and the
			// search does not count as a manual crush.
			if(from != null && to != null)
			{
				this.pieceFrom = new Vector2(from.x,from.y);
				this.pieceTo = new Vector2(to.x,to.y);
			}
			else
			{
				this.pieceFrom = new Vector2(-1f, -1f);
				this.pieceTo = new Vector2(-1f, -1f);
			}
			this.clearVars();
			this.initComputeMap();
			this.compute();
		}

		public void getSinglePieceResult(BasePiece piece)
		{
			this.clearVars();
			this.initComputeMap();
			// Searches only the group containing this piece.
			this.findConnectedGraph(piece.x, piece.y, false);
		}

		public List<MatchSpecialType> getSpecialList()
		{
			return this.specialList;
		}

		public List<bool> getStreamList()
		{
			return this.streamList;
		}

		private void initComputeMap()
		{
			for (int i = 0; i < 9; i++)
			{
				for (int j = 0; j < 12; j++)
				{
					this.computeMap[j, i] = false;
				}
			}
		}

		private bool isComputed(int x, int y)
		{
			return this.computeMap[x, y];
		}

		private bool isManualCrush()
		{
			// Any pieceTo other than (-1, -1) counts as a player swap.
			return !Common.isVector2Same(this.pieceTo, new Vector2(-1f, -1f));
		}

		private void markComputed(int x, int y)
		{
			this.computeMap[x, y] = true;
		}
	}
}
