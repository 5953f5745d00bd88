/*
 * Static helpers that deliver a named event to the top piece of board cells in a given shape:
 * rows, columns, diagonals, the four neighbours, squares, expanding diamonds and every cell of one
 * colour. Cells are looked up through getGrid, which rejects cells the level config marks invalid,
 * and each piece is reached through onEventHappen with a string array of event name, colour and
 * sometimes direction. Line shapes go through sendEventToGridByFrame, which staggers cells over
 * frames with FrameScheduler and carries stream state along the line. The expanding and colour
 * shapes run later through FrameSchedulerEx or LeanTween delays, so their effects land after the
 * call has returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
	public class SendEvent
	{
		/// <summary>
		/// "ToStriped" gets a random "H" or "V" suffix, chosen by whether GetRandom(0, 2) returns
		/// non-zero; any other name is returned unchanged.
		/// </summary>
		private static string composeEventName(string eventName)
		{
			if (eventName == "ToStriped")
			{
				return eventName + ((ToolsFunctions.GetRandom(0, 2) != 0) ? "H" : "V");
			}
			return eventName;
		}

		/// <summary>
		/// Coordinates are cast to int, which truncates them. Cells the level config marks invalid
		/// give null, so callers can pass positions off the board.
		/// </summary>
		public static Grid getGrid(Vector2 position)
		{
			if (GridManager.Instance().getLevelConfig().isValid((int)position.x, (int)position.y))
			{
				return GridManager.Instance().m_grids[(int)position.x, (int)position.y];
			}
			return null;
		}

		/// <summary>
		/// Sends two runs from the origin: one counting row down to 0, then one from row up to the
		/// last row. Each run is staggered separately, starting at frame 0.
		/// </summary>
		public static void sendEventToColumn(int column, int row, string eventName)
		{
			List<Vector2> list = new List<Vector2>();
			for (int i = row; i >= 0; i--)
			{
				list.Add(new Vector2((float)column, (float)i));
			}
			SendEvent.sendEventToGridByFrame(list, eventName, "down", string.Empty);
			list.Clear();
			for (int j = row; j < GridManager.Instance().getLevelConfig().getRow(); j++)
			{
				list.Add(new Vector2((float)column, (float)j));
			}
			SendEvent.sendEventToGridByFrame(list, eventName, "up", string.Empty);
		}

		/// <summary>
		/// Only the top piece receives the event, and an empty cell is ignored. The piece is moved
		/// by frame * 0.01 on z, so frame 6 adds 0.06.
		/// </summary>
		public static void sendEventToGrid(Grid grid, string eventName, string direction, string color, bool haveStream, int frame)
		{
			if (grid.getHighestPiece() != null)
			{
				grid.getHighestPiece().onEventHappen(new string[]
				{
					eventName,
					color
				});
				grid.getHighestPiece().m_piece.transform.position += new Vector3(0f, 0f, (float)frame * 0.01f);
				grid.isDroping = false;
				if (haveStream)
				{
					grid.createStream();
				}
			}
		}

		/// <summary>
		/// Positions are scheduled 3 frames apart in list order, e.g. the first three entries at
		/// frames 0, 3 and 6. The counter also advances past invalid cells, so a gap in the board
		/// still adds delay.
		/// </summary>
		public static void sendEventToGridByFrame(List<Vector2> list, string eventName, string direction, string color)
		{
			int frame = 0;
			bool haveStream = false;
			for (int i = 0; i < list.Count; i++)
			{
				Grid grid = SendEvent.getGrid(list[i]);
				if (grid != null)
				{
					// Stream state carries along the line: the first cell with a stream turns it
					// on for every later cell, and an obstacle turns it off again.
					if (grid.isObstacle())
					{
						haveStream = false;
					}
					else if (!haveStream && grid.haveStream())
					{
						haveStream = true;
					}
					// A copy of frame is needed because the lambda would otherwise read the shared
					// loop counter after it has moved on.
					int delayFrame = frame;
					if (haveStream)
					{
						FrameScheduler.Instance().add(frame, delegate
						{
							SendEvent.sendEventToGrid(grid, eventName, direction, color, true, delayFrame);
						});
					}
					else
					{
						FrameScheduler.Instance().add(frame, delegate
						{
							SendEvent.sendEventToGrid(grid, eventName, direction, color, false, delayFrame);
						});
					}
					// A shield blocks the line: it still gets its own event, but no cells after it
					// are scheduled.
					if (grid.getHighestPiece() != null && grid.getHighestPiece().name == "shield")
					{
						break;
					}
				}
				frame += 3;
			}
		}

		/// <summary>
		/// All cells get the event at once with no staggering. Pieces whose colour counts as
		/// special are skipped. A DaGongJi is told the origin position.
		/// </summary>
		public static void sendEventToGridList(Vector2 origin, List<Vector2> list, string eventName, string color, bool haveStream)
		{
			for (int i = 0; i < list.Count; i++)
			{
				Grid grid = SendEvent.getGrid(list[i]);
				if (grid != null && grid.getHighestPiece() != null && !Common.isStringASpecial(grid.getHighestPiece().pieceColor))
				{
					DaGongJi daGongJi = grid.getHighestPiece() as DaGongJi;
					if (daGongJi != null)
					{
						daGongJi.AffectOriginPos = origin;
					}
					grid.getHighestPiece().onEventHappen(new string[]
					{
						eventName,
						color
					});
					if (haveStream)
					{
						grid.createStream();
					}
				}
			}
		}

		/// <summary>
		/// Skips top pieces whose colour is "bomb". Unlike sendEventToGridList, a DaGongJi is given
		/// its own position as the origin, and specials are not skipped.
		/// </summary>
		public static void sendEventToGasFish(List<Vector2> list, string eventName, string color, bool haveStream)
		{
			for (int i = 0; i < list.Count; i++)
			{
				Grid grid = SendEvent.getGrid(list[i]);
				if (grid != null && grid.getHighestPiece() != null)
				{
					if (grid.getHighestPiece().pieceColor != "bomb")
					{
						string[] parameters = new string[]
						{
							eventName,
							color
						};
						DaGongJi daGongJi = grid.getHighestPiece() as DaGongJi;
						if (daGongJi != null)
						{
							daGongJi.AffectOriginPos = list[i];
						}
						grid.getHighestPiece().onEventHappen(parameters);
						if (haveStream)
						{
							grid.createStream();
						}
					}
				}
			}
		}

		/// <summary>
		/// The four orthogonal neighbours; positions off the board drop out in getGrid. No stream
		/// is passed.
		/// </summary>
		public static void sendEventToNeighbors(int column, int row, string eventName)
		{
			List<Vector2> list = new List<Vector2>
			{
				new Vector2((float)column, (float)(row - 1)),
				new Vector2((float)column, (float)(row + 1)),
				new Vector2((float)(column - 1), (float)row),
				new Vector2((float)(column + 1), (float)row)
			};
			Vector2 origin = new Vector2((float)column, (float)row);
			SendEvent.sendEventToGridList(origin, list, eventName, string.Empty, false);
		}

		public static void sendEventToNeighborsGasFish(int column, int row, string eventName)
		{
			List<Vector2> list = new List<Vector2>
			{
				new Vector2((float)column, (float)(row - 1)),
				new Vector2((float)column, (float)(row + 1)),
				new Vector2((float)(column - 1), (float)row),
				new Vector2((float)(column + 1), (float)row)
			};
			// The stream flag comes from the origin cell, which is read straight from m_grids, so
			// the origin must be on the board.
			SendEvent.sendEventToGasFish(list, eventName, string.Empty, GridManager.Instance().m_grids[column, row].haveStream());
		}

		/// <summary>
		/// Covers a square of side 2 * num + 1 around the origin, the origin included; num = 1
		/// gives 9 cells. Returns the positions that had a top piece when the event was sent.
		/// </summary>
		public static List<Vector2> sendEventToRound(int column, int row, int num, string eventName, string color, bool haveStream)
		{
			List<Vector2> list = new List<Vector2>();
			for (int i = column - num; i <= column + num; i++)
			{
				for (int j = row - num; j <= row + num; j++)
				{
					Vector2 position = new Vector2((float)i, (float)j);
					Grid grid = SendEvent.getGrid(position);
					if (grid != null && grid.getHighestPiece() != null)
					{
						list.Add(position);
						string[] parameters = new string[]
						{
							eventName,
							color,
							Common.getEventDirection(new Vector2((float)column, (float)row), position)
						};
						grid.getHighestPiece().onEventHappen(parameters);
						grid.isDroping = false;
						if (haveStream)
						{
							grid.createStream();
						}
					}
				}
			}
			return list;
		}

		private void OnRoundTrigger(int column, int row, int objInt)
		{
		}

		/// <summary>
		/// Schedules rings of growing Manhattan distance, with ring i at frame 6 * i. Ring 1 hits
		/// the origin and its 4 neighbours; ring 2 adds the 8 cells at distance 2. tempList stops
		/// any cell from being hit twice. The list is returned empty and fills as the rings fire;
		/// num = 0 schedules nothing.
		/// </summary>
		public static List<Vector2> sendEventToRoundEx(int column, int row, int num, string eventName, string color, bool haveStream)
		{
			List<Vector2> tempList = new List<Vector2>();
			for (int i = 1; i <= num; i++)
			{
				FrameSchedulerEx.Instance().Add(6 * i, i, delegate(int objInt)
				{
					for (int j = column - objInt; j <= column + objInt; j++)
					{
						for (int k = row - objInt; k <= row + objInt; k++)
						{
							if (Mathf.Abs(j - column) + Mathf.Abs(k - row) <= objInt)
							{
								Vector2 vector = new Vector2((float)j, (float)k);
								Grid grid = SendEvent.getGrid(vector);
								// Bomb pieces are skipped and are not added to tempList, so each
								// later ring checks them again.
								if (!tempList.Contains(vector) && grid != null && grid.getHighestPiece() != null && grid.getHighestPiece().name != "bomb")
								{
									tempList.Add(vector);
									if (SROptions.ENABLE_BOMB_EFFECT)
									{
										EffectManager.playNormalBaoZhaEffect(grid.getHighestPiece().Type(), Common.getPiecePosition(grid.getHighestPiece().x, grid.getHighestPiece().y));
									}
									string[] parameters = new string[]
									{
										eventName,
										color,
										Common.getEventDirection(new Vector2((float)column, (float)row), vector)
									};
									DaGongJi daGongJi = grid.getHighestPiece() as DaGongJi;
									if (daGongJi != null)
									{
										daGongJi.AffectOriginPos = vector;
									}
									grid.getHighestPiece().onEventHappen(parameters);
									grid.isDroping = false;
									if (haveStream)
									{
										grid.createStream();
									}
								}
							}
						}
					}
				});
			}
			return tempList;
		}

		/// <summary>
		/// Collects the same diamond as sendEventToRoundEx, all at once, and plays an explosion
		/// effect on each occupied cell. It sends no event, leaving that to the caller.
		/// </summary>
		public static List<Vector2> sendEventToZD(int column, int row, int num, string eventName, string color, bool haveStream)
		{
			List<Vector2> list = new List<Vector2>();
			for (int i = column - num; i <= column + num; i++)
			{
				for (int j = row - num; j <= row + num; j++)
				{
					if (Mathf.Abs(i - column) + Mathf.Abs(j - row) <= num)
					{
						Vector2 position = new Vector2((float)i, (float)j);
						Grid grid = SendEvent.getGrid(position);
						if (grid != null && grid.getHighestPiece() != null)
						{
							list.Add(position);
							EffectManager.playNormalBaoZhaEffect(grid.getHighestPiece().Type(), Common.getPiecePosition(grid.getHighestPiece().x, grid.getHighestPiece().y));
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// The horizontal version of sendEventToColumn: one run to the left edge, then one to the
		/// right edge.
		/// </summary>
		public static void sendEventToRow(int column, int row, string eventName)
		{
			List<Vector2> list = new List<Vector2>();
			for (int i = column; i >= 0; i--)
			{
				list.Add(new Vector2((float)i, (float)row));
			}
			SendEvent.sendEventToGridByFrame(list, eventName, "left", string.Empty);
			list.Clear();
			for (int j = column; j < GridManager.Instance().getLevelConfig().getColumn(); j++)
			{
				list.Add(new Vector2((float)j, (float)row));
			}
			SendEvent.sendEventToGridByFrame(list, eventName, "right", string.Empty);
		}

		/// <summary>
		/// Finds every cell other than the origin whose middle piece has colour param[0], then
		/// schedules each hit k * 0.1 s apart. When eventName contains "To", only crystalBall,
		/// digitalBomb, normal and lock pieces match; otherwise any top piece does. Obstacles are
		/// excluded unless Common marks them as needing compute. OnRainbowDisppear reads param[1],
		/// so two params are needed.
		/// </summary>
		public static List<Vector2> sendEventToSameColor(int column, int row, string eventName, bool haveStream, float time, params string[] param)
		{
			List<Vector2> list = new List<Vector2>();
			List<BasePiece> list2 = new List<BasePiece>();
			List<GameObject> list3 = new List<GameObject>();
			// flag is true when the event name has no "To"; any kind of top piece then qualifies.
			bool flag = !eventName.Contains("To");
			for (int i = 0; i < GridManager.Instance().getLevelConfig().getColumn(); i++)
			{
				for (int j = 0; j < GridManager.Instance().getLevelConfig().getRow(); j++)
				{
					Vector2 position = new Vector2((float)i, (float)j);
					Grid grid = SendEvent.getGrid(position);
					if (column != i || row != j)
					{
						if (grid != null && grid.getHighestPiece() != null)
						{
							if (!grid.isObstacle() || Common.isStringAObstacleNeedCompute(grid.getHighestPiece().name))
							{
								if (grid.getHighestPiece().name == "crystalBall" || grid.getHighestPiece().name == "digitalBomb" || grid.getHighestPiece().name == "normal" || grid.getHighestPiece().name == "lock" || flag)
								{
									if (grid.getMiddlePieceColor() == param[0])
									{
										list.Add(position);
									}
								}
							}
						}
					}
				}
			}
			for (int k = 0; k < list.Count; k++)
			{
				// Every argument shares the same list, piece and effect lists, so the delayed
				// callbacks add to common lists and can tell when all of them have landed.
				RianbowArg arg = new RianbowArg
				{
					index = k,
					list = list,
					piece = list2,
					effect = list3,
					eventName = eventName,
					haveStream = haveStream,
					column = column,
					row = row,
					param = param
				};
				LeanTween.delayedCall((float)k * 0.1f, new Action<object>(SendEvent.OnRainbowDisppear)).setOnCompleteParam(arg);
			}
			EffectManager.playBombStartEffect(Common.getPiecePosition(column, row) + new Vector3(0f, 0f, -0.1f), list.Count, delegate()
			{
			}, eventName == "Coloring");
			// Locks dropping while the delayed hits are pending; the shown code leaves releasing
			// the lock to other code.
			GridManager.Instance().dropLock = true;
			return list;
		}

		/// <summary>
		/// Runs for one matched cell, skipping it if the middle piece is gone or is a bomb. It
		/// flies an effect from the origin to the cell and marks the piece (Animator state 3). When
		/// the last effect lands, every marked piece is hit together.
		/// </summary>
		private static void OnRainbowDisppear(object arg)
		{
			RianbowArg rianbowArg = arg as RianbowArg;
			int index = rianbowArg.index;
			List<Vector2> list = rianbowArg.list;
			List<BasePiece> piece = rianbowArg.piece;
			List<GameObject> effect = rianbowArg.effect;
			string eventName = rianbowArg.eventName;
			bool haveStream = rianbowArg.haveStream;
			int column = rianbowArg.column;
			int row = rianbowArg.row;
			string[] param = rianbowArg.param;
			Grid grid = SendEvent.getGrid(list[index]);
			if (GridManager.Instance().m_grids[(int)list[index].x, (int)list[index].y].middlePiece != null && !Common.isStringBombs(grid.middlePiece.pieceColor))
			{
				EffectManager.playBombFlyingEffect(Common.getPiecePosition(column, row), Common.getPiecePosition((int)list[index].x, (int)list[index].y), delegate()
				{
					if (grid.middlePiece != null && grid.middlePiece.getGameObject().GetComponentInChildren<Animator>() != null)
					{
						piece.Add(grid.middlePiece);
						grid.middlePiece.animator.enabled = true;
						grid.middlePiece.animator.SetInteger("State", 3);
						effect.Add(EffectManager.playBombEndEffect(Common.getPiecePosition(grid.x, grid.y)));
					}
					// The batch fires once effect.Count reaches the number of matched cells, or
					// does so together with GridManager.rainbowCount.
					if (effect.Count == list.Count || GridManager.Instance().rainbowCount + effect.Count == list.Count)
					{
						LeanTween.moveZ(grid.getGameObject(), 0f, EffectManager.bombFlyTime).setOnComplete(delegate()
						{
							// rainbowCount is reset before the pieces are hit, so later batches
							// start counting from 0.
							GridManager.Instance().rainbowCount = 0;
							bool originAffected = false;
							for (int i = 0; i < piece.Count; i++)
							{
								if (piece[i] != null && piece[i].getGameObject() != null && piece[i].animator != null)
								{
									// Each marked piece moves to Animator state 4 and gets the
									// composed event with colour param[1]. The origin's neighbours
									// are hit only once, on the first piece; every piece's own
									// neighbours are hit too.
									piece[i].animator.SetInteger("State", 4);
									SendEvent.sendEventToGrid(SendEvent.getGrid(new Vector2((float)piece[i].x, (float)piece[i].y)), SendEvent.composeEventName(eventName), string.Empty, param[1], haveStream, 0);
									if (!originAffected)
									{
										SendEvent.sendEventToNeighbors(column, row, "NormalAffect");
										originAffected = true;
									}
									SendEvent.sendEventToNeighbors(piece[i].x, piece[i].y, "NormalAffect");
								}
							}
							for (int j = 0; j < effect.Count; j++)
							{
								if (effect[j] != null)
								{
									TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect[j], PREFAB_TYPE.EFFECT);
								}
							}
						});
					}
				}, eventName == "Coloring");
			}
		}

		/// <summary>
		/// Sends four diagonal runs from the origin, each one staggered from frame 0 by
		/// sendEventToGridByFrame. Only cells that have a top piece are listed, so empty cells add
		/// no delay. The origin belongs to all four runs.
		/// </summary>
		public static void sendEventToX(int column, int row, string eventName, string color)
		{
			List<Vector2> list = new List<Vector2>();
			int x = column;
			int y = row;
			while (x >= 0 && y >= 0)
			{
				Vector2 position = new Vector2((float)x--, (float)y--);
				Grid grid = SendEvent.getGrid(position);
				if (grid != null && grid.getHighestPiece() != null)
				{
					list.Add(position);
				}
			}
			SendEvent.sendEventToGridByFrame(list, eventName, "down", color);
			list.Clear();
			x = column;
			y = row;
			while (x >= 0 && y < GridManager.Instance().getLevelConfig().getRow())
			{
				Vector2 position = new Vector2((float)x--, (float)y++);
				Grid grid = SendEvent.getGrid(position);
				if (grid != null && grid.getHighestPiece() != null)
				{
					list.Add(position);
				}
			}
			SendEvent.sendEventToGridByFrame(list, eventName, "left", color);
			list.Clear();
			x = column;
			y = row;
			while (x < GridManager.Instance().getLevelConfig().getColumn() && y < GridManager.Instance().getLevelConfig().getRow())
			{
				Vector2 position = new Vector2((float)x++, (float)y++);
				Grid grid = SendEvent.getGrid(position);
				if (grid != null && grid.getHighestPiece() != null)
				{
					list.Add(position);
				}
			}
			SendEvent.sendEventToGridByFrame(list, eventName, "left", color);
			list.Clear();
			x = column;
			y = row;
			while (x < GridManager.Instance().getLevelConfig().getColumn() && y >= 0)
			{
				Vector2 position = new Vector2((float)x++, (float)y--);
				Grid grid = SendEvent.getGrid(position);
				if (grid != null && grid.getHighestPiece() != null)
				{
					list.Add(position);
				}
			}
			SendEvent.sendEventToGridByFrame(list, eventName, "left", color);
		}
	}
}
