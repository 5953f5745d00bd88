/*
 * A special piece that, when crushed, picks a target cell on the board, flies there along a curved
 * tween and crushes whatever sits on top of that cell. onCrush drives the sequence: findTarget
 * fills targetGrid, flyToTarget starts the animations, and the tween's completion callback calls
 * hitTarget and then onDisappear. findTarget sorts candidate cells into priority tiers and draws
 * from the first tier that is not empty through getRandomGrid. A grid's fishCount acts as a
 * reservation that other fish see, so fish crushed at the same time tend to pick different cells.
 * The stream state of the fish's own cell is captured on crush and can be passed on to the target.
 */
using System;
using System.Collections.Generic;
using ClientCore.MatchGame.Util;
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class Fish : NormalPiece
	{
		/// <summary>
		/// (-1, -1) means no custom target; any other x makes findTarget end on this cell, whatever
		/// the tiers chose.
		/// </summary>
		public Point customTarget;

		/// <summary>
		/// Trail effect spawned in the constructor and parented to the piece; it shows a copy of
		/// the piece's sprite while the piece's own renderer is hidden.
		/// </summary>
		protected GameObject effect;

		/// <summary>
		/// Name of the effect spawned for the flight in flyToTarget; a different effect is used for
		/// the idle trail.
		/// </summary>
		protected string effectName;

		/// <summary>
		/// Key that EffectManager maps to an effect file, which createHitEffect plays when the fish
		/// lands.
		/// </summary>
		public PIECE_EFFCT_TYPE hitEffect;

		/// <summary>
		/// Set only when flyToTarget froze a moveable target piece, so that hitTarget makes that
		/// piece moveable again before crushing it.
		/// </summary>
		private bool isTargetNeedMoveAfterHit;

		/// <summary>
		/// Starts null, which findTarget relies on: each tier is tried only while this is still
		/// null.
		/// </summary>
		protected Grid targetGrid;

		/// <summary>
		/// m_piece must be spawned and positioned before createEffect, because createEffect copies
		/// the piece's sprite and position.
		/// </summary>
		public Fish(int _x, int _y, string color) : base(_x, _y, "fish")
		{
			this.effectName = "E_huojian";
			this.hitEffect = PIECE_EFFCT_TYPE.FISH_HIT;
			this.customTarget = new Point(-1, -1);
			this.name = "fish";
			this.specialScore = Constants.score_special_fish;
			this.m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("yellow_fish", PREFAB_TYPE.PIECE, 1);
			this.setPosition(this.x, this.y);
			this.createEffect();
			this.id = 40;
			this.addWeeklyEnergy();
		}

		public void addWeeklyEnergy()
		{
		}

		private void checkStreamFish()
		{
			if (this.haveStream)
			{
			}
		}

		private void createEffect()
		{
			// The trail holds a "blue_fish" child whose sprite is replaced with the piece's
			// sprite, so the trail looks like the piece.
			this.effect = EffectManager.initEffectByName("E_huojian_hengshu");
			SpriteRenderer component = this.effect.transform.Find("blue_fish").GetComponent<SpriteRenderer>();
			component.sprite = this.m_piece.GetComponent<SpriteRenderer>().sprite;
			// Offset by 0.1 on z from the piece and parented to it, so the trail follows the piece
			// as it moves.
			this.effect.transform.position = this.getGameObject().transform.position + new Vector3(0f, 0f, 0.1f);
			this.effect.transform.SetParent(this.getGameObject().transform);
			// The piece's own renderer is hidden so that only the trail copy is visible;
			// flyToTarget enables it again when the fish lands.
			this.m_piece.GetComponent<SpriteRenderer>().enabled = false;
		}

		private void createHitEffect()
		{
			GameObject effect = EffectManager.initEffectByName(EffectManager.getFileNameFromPieceEffctTable(this.hitEffect));
			TSingleton<AudioMain>.Singleton.eventInit(AUDIOS.HIT_BY_FISH);
			effect.transform.position = this.getGameObject().transform.position + new Vector3(0f, 0f, 0.1f);
			// Parented to the piece's parent, not to the piece, so the effect stays in place after
			// onDisappear removes the piece.
			effect.transform.SetParent(this.getGameObject().transform.parent);
			// A move to the effect's current position changes nothing and serves as a one-second
			// timer that destroys the effect when it finishes.
			LeanTween.move(effect, effect.transform.position, 1f).setOnComplete(delegate()
			{
				UnityEngine.Object.Destroy(effect);
			});
		}

		public override void createPiece()
		{
		}

		/// <summary>
		/// Scans every valid cell except the fish's own, skipping empty cells and cells whose top
		/// piece is already crushing, and sorts them into tiers: list2 holds obstacles with a
		/// "top"-layer piece, list3 other obstacles that are not "collect", list4 cells with a
		/// fish-searchable bottom obstacle, list5 the level's fish targets, and list everything
		/// else.
		/// </summary>
		private void findTarget()
		{
			GridManager gridManager = GridManager.Instance();
			Level levelConfig = gridManager.getLevelConfig();
			List<Grid> list = new List<Grid>();
			List<Grid> list2 = new List<Grid>();
			List<Grid> list3 = new List<Grid>();
			List<Grid> list4 = new List<Grid>();
			List<Grid> list5 = new List<Grid>();
			List<Grid> list6 = new List<Grid>();
			List<string> fishTargets = gridManager.targetManager.getFishTargets();
			for (int i = 0; i < levelConfig.getColumn(); i++)
			{
				for (int j = 0; j < levelConfig.getRow(); j++)
				{
					if (i != this.x || j != this.y)
					{
						if (levelConfig.isValid(i, j))
						{
							if (gridManager.m_grids[i, j].getHighestPiece() != null)
							{
								if (!gridManager.m_grids[i, j].getHighestPiece().isCrushing)
								{
									// Obstacles go only to list2 or list3; the branches below that
									// feed list4, list5 and list are skipped for them.
									if (gridManager.m_grids[i, j].isObstacle())
									{
										if (gridManager.m_grids[i, j].getHighestPiece().layer == "top")
										{
											list2.Add(gridManager.m_grids[i, j]);
										}
										else if (gridManager.m_grids[i, j].getHighestPiece().name != "collect")
										{
											list3.Add(gridManager.m_grids[i, j]);
										}
									}
									else if (gridManager.m_grids[i, j].bottomPiece != null && Common.isStringAFishSearchBottomObstacle(gridManager.m_grids[i, j].bottomPiece.name))
									{
										// A bottom obstacle whose name is among the level's fish
										// targets goes into list5 as well as list4.
										list4.Add(gridManager.m_grids[i, j]);
										if (fishTargets.Contains(gridManager.m_grids[i, j].bottomPiece.name))
										{
											list5.Add(gridManager.m_grids[i, j]);
										}
									}
									else if (gridManager.m_grids[i, j].getHighestPiece().name == "normal" && fishTargets.Contains(((NormalPiece)gridManager.m_grids[i, j].getHighestPiece()).pieceColor))
									{
										// For a normal piece, fishTargets is matched against its
										// colour rather than its name.
										list5.Add(gridManager.m_grids[i, j]);
									}
									else
									{
										list.Add(gridManager.m_grids[i, j]);
									}
									// These checks run for obstacles and non-obstacles alike, so
									// one cell can enter list5 several times, which raises its
									// chance of being drawn.
									if (fishTargets.Contains(gridManager.m_grids[i, j].getHighestPiece().name))
									{
										list5.Add(gridManager.m_grids[i, j]);
									}
									if (fishTargets.Contains("jam") && gridManager.m_grids[i, j].jamPiece != null)
									{
										list5.Add(gridManager.m_grids[i, j]);
									}
									// With a stream, cells that have none yet count as targets, so
									// the fish can spread the stream.
									if (this.haveStream)
									{
										if (fishTargets.Contains("stream") && !gridManager.m_grids[i, j].haveStream())
										{
											list5.Add(gridManager.m_grids[i, j]);
										}
									}
									// For a "collect" piece at (i, j), the cell at row j-1 becomes
									// a target, unless its top piece is also "collect" or it is
									// missing.
									if (gridManager.m_grids[i, j].getHighestPiece().name == "collect")
									{
										if (gridManager.getLevelConfig().isValid(i, j - 1))
										{
											if (gridManager.m_grids[i, j - 1].getHighestPiece() != null)
											{
												if (gridManager.m_grids[i, j - 1].getHighestPiece().name != "collect")
												{
													// When row j-1 is the fish's own cell, the cell at
													// row j-2 is used instead, provided it is valid and
													// not "collect".
													if (i == this.x && j - 1 == this.y)
													{
														if (gridManager.getLevelConfig().isValid(i, j - 2))
														{
															if (gridManager.m_grids[i, j - 2].getHighestPiece() != null && gridManager.m_grids[i, j - 2].getHighestPiece().name != "collect")
															{
																list5.Add(gridManager.m_grids[i, j - 2]);
															}
														}
													}
													else
													{
														list5.Add(gridManager.m_grids[i, j - 1]);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			List<Bear> currentHiddens = gridManager.hiddenManager.getCurrentHiddens();
			for (int k = 0; k < currentHiddens.Count; k++)
			{
				Point from = currentHiddens[k].getFrom();
				Point to = currentHiddens[k].getTo();
				for (int l = (from.x >= to.x) ? to.x : from.x; l <= ((from.x >= to.x) ? from.x : to.x); l++)
				{
					for (int m = (from.y >= to.y) ? to.y : from.y; m <= ((from.y >= to.y) ? from.y : to.y); m++)
					{
						if (gridManager.m_grids[l, m].haveIce())
						{
							list6.Add(gridManager.m_grids[l, m]);
						}
					}
				}
			}
			for (int n = 0; n < fishTargets.Count; n++)
			{
				if (Common.isStringAObstacle(fishTargets[n]))
				{
					if (!Common.isStringAFishSearchBottomObstacle(fishTargets[n]) && fishTargets[n] != "stream")
					{
						break;
					}
				}
			}
			// Tiers are tried in order list2, list3, list4, list5, then list; a tier is used only
			// if every tier before it produced no grid.
			if (list2.Count > 0)
			{
				this.targetGrid = this.getRandomGrid(list2);
			}
			if (this.targetGrid == null && list3.Count > 0)
			{
				this.targetGrid = this.getRandomGrid(list3);
			}
			if (this.targetGrid == null && list4.Count > 0)
			{
				this.targetGrid = this.getRandomGrid(list4);
			}
			if (this.targetGrid == null && list5.Count > 0)
			{
				this.targetGrid = this.getRandomGrid(list5);
			}
			if (this.targetGrid == null)
			{
				this.targetGrid = this.getRandomGrid(list);
			}
			// When no tier gives a grid, the fish targets its own cell.
			if (this.targetGrid == null || this.targetGrid == this.getGrid())
			{
				this.targetGrid = this.getGrid();
			}
			// The custom target replaces anything picked above, without checking validity or
			// fishCount.
			if (this.customTarget.x != -1)
			{
				this.targetGrid = GridManager.Instance().m_grids[this.customTarget.x, this.customTarget.y];
			}
		}

		/// <summary>
		/// Plays a squash animation, then flies the piece along a Bezier path to targetGrid. The
		/// target is reserved at the end of the method, synchronously, before any tween callback
		/// runs.
		/// </summary>
		public void flyToTarget()
		{
			this.moveable = false;
			// Nudges the sprite down 0.1 before the squash, so the squash tween starts from the
			// shifted spot.
			this.m_piece.transform.position += new Vector3(0f, -0.1f);
			Vector3 from = this.getGameObject().transform.position;
			Vector3 to = Common.getPiecePosition(this.targetGrid.x, this.targetGrid.y);
			GameObject targetEffect = EffectManager.playFishTargetEffect(to);
			LeanTween.move(this.m_piece, this.m_piece.transform.position + new Vector3(0f, -0.02f, 0f), 0.2f).setEase(LeanTweenType.easeOutQuad);
			// Squash to (1.2, 0.8) over 0.2 s, then back to (1, 1) over 0.1 s; the flight starts
			// only after both tweens complete.
			LeanTween.scale(this.m_piece, new Vector3(1.2f, 0.8f, 1f), 0.2f).setEase(LeanTweenType.easeOutQuad).setOnComplete(delegate()
			{
				LeanTween.scale(this.m_piece, new Vector3(1f, 1f, 1f), 0.1f).setEase(LeanTweenType.easeInQuad).setOnComplete(delegate()
				{
					this.m_piece.GetComponent<SpriteRenderer>().sortingOrder = 3;
					this.m_piece.GetComponent<SpriteRenderer>().enabled = false;
					// The idle trail is returned to the pool; a wrapped CombianFish also returns
					// its extra "E_huojian_hengshu" child effect.
					TSingleton<PrefabPoolManager>.Singleton.DespawnObject(this.effect, PREFAB_TYPE.EFFECT);
					if (this is CombianFish && ((CombianFish)this).special == "wrapped" && this.m_piece.transform.Find("E_huojian_hengshu") != null)
					{
						TSingleton<PrefabPoolManager>.Singleton.DespawnObject(this.m_piece.transform.Find("E_huojian_hengshu").gameObject, PREFAB_TYPE.EFFECT);
					}
					GameObject effect = EffectManager.initEffectByName(this.effectName);
					// The flight effect stays inactive until one frame later, when its sprite,
					// position and parent set below are already in place.
					effect.SetActive(false);
					FrameScheduler.Instance().add(1, delegate()
					{
						effect.SetActive(true);
					});
					TSingleton<AudioMain>.Singleton.eventInit(AUDIOS.FISH_FLYING);
					effect.transform.Find("blue_fish").GetComponent<SpriteRenderer>().sprite = this.m_piece.GetComponent<SpriteRenderer>().sprite;
					effect.transform.position = this.getGameObject().transform.position + new Vector3(0f, 0f, 0.1f);
					effect.transform.SetParent(this.getGameObject().transform);
					// num is the height of the arc. It is raised when the target is not above the
					// fish, or is at most three gaps higher. Example: from (0, 0), to (2, -1)
					// gives max(0, -1) + gap * max(3, 2) = 3 * gap. A target more than three gaps
					// above uses to.y directly.
					float num = (from.y >= to.y || Mathf.Abs(from.y - to.y) <= Constants.gap * 3f) ? (Mathf.Max(from.y, to.y) + Constants.gap * Mathf.Max(3f, Mathf.Abs(from.x - to.x))) : to.y;
					Vector3 vector = new Vector3(to.x, num, 0f);
					Vector3 vector2 = new Vector3(from.x, num, 0f);
					// When both points share a column, both control points sit at the midpoint, so
					// the path becomes a straight line.
					if (from.x == to.x)
					{
						vector = new Vector3(from.x, (from.y + to.y) / 2f, 0f);
						vector2 = new Vector3(from.x, (from.y + to.y) / 2f, 0f);
					}
					Vector3[] pathPoints = new Vector3[]
					{
						from,
						vector,
						vector2,
						to
					};
					LTBezierPath ltbezierPath = new LTBezierPath(pathPoints);
					// On arrival the sprite is shown again, the hit effect plays, the target is
					// crushed and the fish disappears; then the flight and target-marker effects
					// are cleaned up.
					LeanTween.move(this.getGameObject(), ltbezierPath.pts, Constants.fishFlyTime).setOnComplete(delegate()
					{
						this.m_piece.GetComponent<SpriteRenderer>().enabled = true;
						this.createHitEffect();
						this.hitTarget();
						this.onDisappear();
						UnityEngine.Object.Destroy(effect);
						TSingleton<PrefabPoolManager>.Singleton.DespawnObject(targetEffect, PREFAB_TYPE.EFFECT);
					}).setEase(LeanTweenType.easeInQuad);
					// The effect spins ±180° by default, with the sign set by direction. Going up,
					// in the same column it spins 0°. Going up more than three gaps, it adds ±90°.
					// Example: a target to the right and far above gives 180 + 90 = 270°.
					float value = ((float)this.x <= (float)this.targetGrid.x) ? 180f : -180f;
					float num2 = 0f;
					if (from.y < to.y)
					{
						if (Mathf.Abs(from.y - to.y) > Constants.gap * 3f)
						{
							num2 = (((float)this.x <= (float)this.targetGrid.x) ? 90f : -90f);
							num2 = (((float)this.x != (float)this.targetGrid.x) ? num2 : 0f);
						}
						value = (((float)this.x != (float)this.targetGrid.x) ? value : 0f);
					}
					LeanTween.rotateZ(effect, value + num2, Constants.fishFlyTime).setEase(LeanTweenType.easeInQuad);
				});
			});
			// Incrementing fishCount reserves the cell, because getRandomGrid skips cells whose
			// count is not 0. The target piece is frozen so it cannot move away during the flight.
			if (this.targetGrid != null && this.targetGrid.getHighestPiece() != null)
			{
				this.targetGrid.fishCount++;
				if (this.targetGrid.getHighestPiece().moveable)
				{
					this.targetGrid.getHighestPiece().moveable = false;
					this.isTargetNeedMoveAfterHit = true;
				}
			}
		}

		/// <summary>
		/// Draws random entries until one has a top piece and fishCount 0. Rejected entries are
		/// removed from the caller's list, which is modified in place. Returns null when the list
		/// is empty or runs out.
		/// </summary>
		private Grid getRandomGrid(List<Grid> grids)
		{
			if (grids.Count == 0)
			{
				return null;
			}
			Grid grid = null;
			Grid grid2 = grids[ToolsFunctions.GetRandom(0, grids.Count)];
			while (grid == null && grids.Count > 0)
			{
				if (grid2.getHighestPiece() != null && grid2.fishCount == 0)
				{
					grid = grid2;
				}
				else
				{
					grids.Remove(grid2);
				}
				if (grids.Count > 0)
				{
					grid2 = grids[ToolsFunctions.GetRandom(0, grids.Count)];
				}
			}
			return grid;
		}

		/// <summary>
		/// Only the top piece is affected. An empty target cell is left unchanged, and its
		/// fishCount is not reset either.
		/// </summary>
		public virtual void hitTarget()
		{
			if (this.targetGrid.getHighestPiece() != null)
			{
				if (this.isTargetNeedMoveAfterHit)
				{
					this.targetGrid.getHighestPiece().moveable = true;
				}
				this.targetGrid.getHighestPiece().onCrush("Special");
				// The top piece is read again after onCrush, because the crush may have removed it
				// or revealed another piece.
				if (this.targetGrid.getHighestPiece() != null && this.targetGrid.getHighestPiece().name == "normal" && this.haveStream)
				{
					this.targetGrid.createStream();
				}
				// Releases the reservation that flyToTarget took, so later fish can target this
				// cell again.
				this.targetGrid.fishCount = 0;
			}
		}

		/// <summary>
		/// The isCrushing guard makes the crush run only once, even if several events reach this
		/// fish.
		/// </summary>
		public override void onCrush(string origin)
		{
			if (!this.isCrushing)
			{
				this.isCrushing = true;
				base.onCrush(origin);
				// Captured before findTarget, which uses it to add stream targets; hitTarget uses
				// it to create a stream on the landing cell.
				this.haveStream = GridManager.Instance().m_grids[this.x, this.y].haveStream();
				if (!this.noEffect)
				{
					this.checkStreamFish();
					this.findTarget();
					this.flyToTarget();
					// The four orthogonal neighbours are sent both "NormalAffect" and "Striped"
					// when the flight starts, not when it lands.
					SendEvent.sendEventToNeighbors(this.x, this.y, "NormalAffect");
					SendEvent.sendEventToNeighbors(this.x, this.y, "Striped");
				}
				else
				{
					// With noEffect the fish neither picks a target nor flies; it disappears in
					// place.
					this.onDisappear();
				}
			}
		}

		/// <summary>
		/// Rebuilds the sprite with NormalPiece.InstantiatePiece instead of the pool, and only when
		/// a sprite already exists.
		/// </summary>
		public override void refreshPiece()
		{
			if (this.m_piece != null)
			{
				UnityEngine.Object.Destroy(this.m_piece);
				this.m_piece = NormalPiece.InstantiatePiece("yellow_fish");
				this.setPosition(this.x, this.y);
			}
		}

		/// <summary>
		/// Returns the idle trail to the pool, for callers that remove the fish without letting it
		/// fly.
		/// </summary>
		public void removeEffect()
		{
			TSingleton<PrefabPoolManager>.Singleton.DespawnObject(this.effect, PREFAB_TYPE.EFFECT);
		}
	}
}
