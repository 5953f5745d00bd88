/*
 * Spawns, places and retires the board's visual effects, each drawn from the prefab pool under the
 * EFFECT category. Most public methods resolve a prefab name from a PieceEffctTable row through
 * getFileNameFromPieceEffctTable and pass it to one of the playEffectByName overloads, which spawn
 * the object, position and rotate it, and parent it under the scene object named "board" or a
 * supplied parent. Each effect's lifetime is driven by a LeanTween tween or delayedCall, or by a
 * FrameScheduler frame count. On completion the object is despawned back to the pool or destroyed,
 * and the caller's callback runs. Several methods return the spawned object without scheduling its
 * removal, so those are ended by the caller. The static bombFlyTime is written by
 * playBombFlyingEffect and read by the bomb start and disappear effects, so their timing depends
 * on the order of calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
	/// <summary>
	/// Holds only static state and static methods; instances carry no data of their own.
	/// </summary>
	public class EffectManager
	{
		/// <summary>
		/// Cache of holder names per effect type, filled only by switchEffect from the
		/// comma-separated m_PieceEffectHolders column of that type's table row. The entry is added
		/// on the first switch for a type and never replaced afterwards.
		/// </summary>
		private static Dictionary<PIECE_EFFCT_TYPE, string[]> m_effectHolders = new Dictionary<PIECE_EFFCT_TYPE, string[]>();
		/// <summary>
		/// Current position into the matching m_effectHolders array for each type. switchEffect
		/// keeps it in the range 0 to Length - 1 by wrapping it.
		/// </summary>
		private static Dictionary<PIECE_EFFCT_TYPE, int> m_effectIndexs = new Dictionary<PIECE_EFFCT_TYPE, int>();
		/// <summary>
		/// Last flight duration computed by playBombFlyingEffect, as distance divided by 12. It
		/// starts at 0, so bomb start or disappear effects played before any bomb flight run their
		/// tweens with a zero duration.
		/// </summary>
		public static float bombFlyTime = 0f;

		public EffectManager()
		{
		}

		/// <summary>
		/// Resolves the name through the same table lookup, so an unknown row gives the same logged
		/// error and empty result.
		/// </summary>
		public static string checkEffectNameNeedChange(PIECE_EFFCT_TYPE type)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(type);
			return fileNameFromPieceEffctTable;
		}

		/// <summary>
		/// Returns the object to the pool under the EFFECT category. The name argument plays no
		/// part in the call.
		/// </summary>
		public static void Dispawn(string name, GameObject perfab)
		{
			TSingleton<PrefabPoolManager>.Singleton.DespawnObject(perfab, PREFAB_TYPE.EFFECT);
		}

		/// <summary>
		/// Looks up a PieceEffctTable row keyed by the enum's integer value. When the row is
		/// missing it logs an error containing that id and returns string.Empty instead of
		/// throwing. Callers pass that result straight into playEffectByName without checking it.
		/// </summary>
		public static string getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE number)
		{
			// ContainsRow is checked first so the indexer below is only reached for a row that
			// exists.
			bool flag = !TSingleton<TableDB>.Singleton.PieceEffctTable.ContainsRow((int)number);
			string result;
			if (flag)
			{
				object[] args = new object[]
				{
					"Init Scene Error! PieceEffctTable id error! PieceEffctTable id is[",
					(int)number,
					"]"
				};
				// The parts are joined by StringUtils.LinkText. For id 42 the text would read
				// "...PieceEffctTable id is[42]".
				ToolsFunctions.LogError(StringUtils.LinkText(args));
				result = string.Empty;
			}
			else
			{
				result = TSingleton<TableDB>.Singleton.PieceEffctTable[(int)number].m_PieceEffectName;
			}
			return result;
		}

		/// <summary>
		/// Asks the pool for one instance of the named prefab in the EFFECT category.
		/// playEffectByName treats a null result as a failed spawn.
		/// </summary>
		public static GameObject initEffectByName(string name)
		{
			return TSingleton<PrefabPoolManager>.Singleton.SpawnObject(name, PREFAB_TYPE.EFFECT, 1);
		}

		/// <summary>
		/// The table row is picked by offsetting hp, with no range check. For example, hp = 2 gives
		/// row 87, and a row that does not exist falls into the logged-error path.
		/// </summary>
		public static void playBiscuitCrushEffect(Vector3 position, int hp, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable((PIECE_EFFCT_TYPE)(85 + hp));
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			GSoundManager.instance.PlayAudio(24, 0f, false);
			// moveZ tweens the effect's z toward 0 over 0.7 seconds. Apart from that z change, it
			// works as the timer for the effect. When it completes, the effect is returned to the
			// pool before action runs, so action must not use the effect.
			LeanTween.moveZ(effect, 0f, 0.7f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				// action is invoked without a null check, so callers must pass a delegate.
				action.Invoke();
			});
		}

		/// <summary>
		/// Returns the spawned effect without scheduling its removal, so the caller must despawn
		/// it.
		/// </summary>
		public static GameObject playBombEndEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WUGE_YUANSU_XIAO_03);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
		}

		/// <summary>
		/// _name is used directly as the prefab name, bypassing the table.
		/// </summary>
		public static void playEndEffect(Vector3 position, string _name, Action action)
		{
			string name = _name;
			GameObject effect = EffectManager.playEffectByName(name, position, Vector3.zero, "board");
			// Iterating a Transform visits only its direct children. Grandchildren keep whatever
			// active state the prefab or a previous pool use left them in.
			foreach (Transform transform in effect.transform)
			{
				transform.gameObject.SetActive(true);
			}
			// The two delayed calls are independent timers. action fires at 0.5 seconds while the
			// effect is still visible, and the effect is despawned at 1 second.
			LeanTween.delayedCall(0.5f, new Action(delegate()
			{
				action.Invoke();
			}));
			LeanTween.delayedCall(1f, new Action(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			}));
		}

		/// <summary>
		/// Flies the named effect from one point to another along a curve bowed by a
		/// board-dependent offset. When it arrives, the optional callback gets arg, and the object
		/// is despawned 25 frames later.
		/// </summary>
		public static void gameOverFlyingEffect(Vector3 from, Vector3 to, BasePiece piece, string _name, object arg, Action<object> action)
		{
			string name = _name;
			GameObject effect = EffectManager.playEffectByName(name, from, new Vector3(0f, 0f, 0f), "board");
			// A reused pooled object can still hold trail points from its previous position.
			// Clearing them stops the new flight from drawing a streak back to that spot.
			TrailRenderer[] componentsInChildren = effect.GetComponentsInChildren<TrailRenderer>();
			foreach (TrailRenderer trailRenderer in componentsInChildren)
			{
				trailRenderer.Clear();
			}
			GSoundManager.instance.PlayAudio(8, 0f, false);
			// Offset that pushes the curve's middle point off the straight line. It is 1 by
			// default, 0.2 for pieces with x < 6 and y > 2, and 0.3 for pieces with x < 6 and y <=
			// 2.
			float num = 1f;
			bool flag = piece.x < 6;
			if (flag)
			{
				bool flag2 = piece.y > 2;
				if (flag2)
				{
					num = 0.2f;
				}
				else
				{
					num = 0.3f;
				}
			}
			// The middle point is the midpoint shifted down-left by num on both axes, or shifted
			// up-right when the target has a positive x or y. For from (0,0), to (4,2) and num 1:
			// the target has positive x, so the point is (3,2) instead of (1,0).
			Vector3 vector = new Vector3((from.x + to.x) / 2f - num, (from.y + to.y) / 2f - num, 0f);
			bool flag3 = to.x > 0f || to.y > 0f;
			if (flag3)
			{
				vector = new Vector3((from.x + to.x) / 2f + num, (from.y + to.y) / 2f + num, 0f);
			}
			// from and to are each listed twice because the spline uses its first and last points
			// as end controls. The doubling makes the curve run through the real start and end.
			Vector3[] pts = new Vector3[]
			{
				from,
				from,
				vector,
				to,
				to
			};
			LTSpline path = new LTSpline(pts);
			// Duration grows with distance at 25 units per second. For example, a 5-unit flight
			// takes 0.2 seconds.
			float num2 = Vector3.Distance(from, to) / 25f;
			LTDescr ltdescr = LeanTween.moveSpline(effect, path, num2);
			// arg is handed back unchanged to the completion delegate as obj, then passed on to
			// action.
			ltdescr.setOnCompleteParam(arg);
			ltdescr.setOnComplete(delegate(object obj)
			{
				bool flag4 = action != null;
				if (flag4)
				{
					action.Invoke(obj);
				}
				// The callback runs first, and the effect stays active for 25 more frames before
				// being hidden and returned to the pool.
				FrameScheduler.Instance().add(25, delegate
				{
					effect.SetActive(false);
					TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				});
			});
		}

		/// <summary>
		/// Flies an effect from one point to another along a four-point bezier curve, plays audio
		/// event 14, and hands arg to the optional callback on arrival. The effect is despawned 25
		/// frames later.
		/// </summary>
		public static void playFlyingEffect(Vector3 from, Vector3 to, string _name, object arg, Action<object> action)
		{
			string name = _name;
			Vector3 vector = (from + to) / 2f;
			GameObject effect = EffectManager.playEffectByName(name, from, new Vector3(0f, 0f, 0f), "board");
			TSingleton<AudioMain>.Singleton.eventInit(14);
			// By default both control handles sit gapoffest below the start's height. vector2 is
			// at the target's x and pp at the start's x. The curve therefore dips before rising
			// when the effect flies upward or level.
			Vector3 vector2 = new Vector3(to.x, from.y - Constants.gapoffest, 0f);
			Vector3 pp = new Vector3(from.x, from.y - Constants.gapoffest, 0f);
			// When the start is higher than the target, both handles move gapoffest above the
			// start, so the path first arcs upward.
			bool flag = from.y > to.y;
			if (flag)
			{
				vector2 = new Vector3(to.x, from.y + Constants.gapoffest, 0f);
				pp = new Vector3(from.x, from.y + Constants.gapoffest, 0f);
			}
			// With equal x the handles would lie on the vertical line through both points and the
			// path would be straight. Shifting the end handle sideways by gapoffest, left or right
			// at random, makes it bow.
			bool flag2 = (double)from.x == (double)to.x;
			if (flag2)
			{
				// A random result of 0 picks +gapoffest, and any other result picks -gapoffest.
				vector2.x += ((ToolsFunctions.GetRandom(0, 2) != 0) ? (-Constants.gapoffest) : Constants.gapoffest);
			}
			// The points are ordered start, end handle, start handle, end, which is the order
			// LeanTween's bezier path expects for one curve.
			Vector3[] path = new Vector3[]
			{
				from,
				vector2,
				pp,
				to
			};
			LTBezierPath path2 = new LTBezierPath(path);
			// Travels at 12 units per second, so the flight is slower than gameOverFlyingEffect's
			// 25.
			float num = Vector3.Distance(from, to) / 12f;
			LTDescr ltdescr = LeanTween.move(effect, path2.pts, num);
			ltdescr.setOnCompleteParam(arg);
			ltdescr.setOnComplete(delegate(object obj)
			{
				bool flag3 = action != null;
				if (flag3)
				{
					action.Invoke(obj);
				}
				FrameScheduler.Instance().add(25, delegate
				{
					effect.SetActive(false);
					TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				});
			});
		}

		public static void playGoldShowEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.ZHADANSHENGCHENG);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.5f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Flies a fixed-name gold effect along GetPieceFlyPath at 10 units per second. On arrival
		/// it runs action, hides and despawns the flyer, plays audio 4, and starts the gold receive
		/// effect at the target.
		/// </summary>
		public static void playGoldFlyingEffect(Vector3 from, Vector3 to, Action action)
		{
			GameObject effect = EffectManager.playEffectByName("E_Gold_BombFly", from, Vector3.zero, "board");
			TrailRenderer[] componentsInChildren = effect.GetComponentsInChildren<TrailRenderer>();
			foreach (TrailRenderer trailRenderer in componentsInChildren)
			{
				trailRenderer.Clear();
			}
			LTBezierPath piecePath = EffectManager.GetPieceFlyPath(from, to);
			float time = Vector3.Distance(from, to) / 10f;
			// The order inside the completion matters. action runs before the flyer is despawned,
			// and the receive effect is spawned last.
			LeanTween.move(effect, piecePath.pts, time).setOnComplete(delegate()
			{
				action.Invoke();
				effect.SetActive(false);
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				GSoundManager.instance.PlayAudio(4, 0f, false);
				// An empty delegate is passed because playGoldEdnEffect invokes its callback
				// without a null check.
				EffectManager.playGoldEdnEffect(to, delegate()
				{
				});
			});
		}

		/// <summary>
		/// Plays the GOLD_RECEIVE effect for 0.6 seconds, then despawns it and invokes action,
		/// which must not be null.
		/// </summary>
		public static void playGoldEdnEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.GOLD_RECEIVE);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.6f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Builds a bezier path whose two handles both sit to the right of the rightmost endpoint,
		/// so the flight swings out sideways. The end handle's height is capped at eight gaps above
		/// the start. Both handles use z = -1.
		/// </summary>
		private static LTBezierPath GetPieceFlyPath(Vector3 curPos, Vector3 targetPos)
		{
			// Handle x is 1.5 gaps right of the rightmost point. With gapoffest 1, cur (0,0) and
			// target (2,10): x = 3.5.
			float num = Mathf.Max(curPos.x, targetPos.x) + 1.5f * Constants.gapoffest;
			// End-handle height is the lower of the target's y and cur.y + 8 gaps. In the same
			// example that is min(10, 8) = 8, giving handles (3.5,8,-1) and (3.5,1,-1).
			float num2 = Mathf.Min((float)targetPos.y, (float)curPos.y + 8f * Constants.gapoffest);
			Vector3 pp = new Vector3(num, curPos.y + Constants.gapoffest, -1f);
			Vector3 pp2 = new Vector3(num, num2, -1f);
			// Points are ordered start, end handle (pp2), start handle (pp), end, matching the
			// bezier layout used in playFlyingEffect.
			return new LTBezierPath(new Vector3[]
			{
				curPos,
				pp2,
				pp,
				targetPos
			});
		}

		/// <summary>
		/// Plays the bomb flight. isColoring picks between two table rows for the flyer. The
		/// computed flight time is stored in bombFlyTime for the start and disappear effects to
		/// reuse.
		/// </summary>
		public static void playBombFlyingEffect(Vector3 from, Vector3 to, Action action, bool isColoring)
		{
			string text = (!isColoring) ? EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WUGE_YUANSU_XIAO_02) : EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.LIUGE_YUANSU_XIAO_2);
			Vector3 vector = (from + to) / 2f;
			GameObject effect = EffectManager.playEffectByName(text, from, new Vector3(0f, 0f, 0f), "board");
			TrailRenderer[] componentsInChildren = effect.GetComponentsInChildren<TrailRenderer>();
			foreach (TrailRenderer trailRenderer in componentsInChildren)
			{
				trailRenderer.Clear();
			}
			// Set before the branch, so the coloring path also updates the shared time even though
			// it does not fly.
			EffectManager.bombFlyTime = Vector3.Distance(from, to) / 12f;
			// The effect is hidden for one frame and reactivated by FrameScheduler on the next.
			// Its first visible frame is therefore after it has been placed at from.
			effect.SetActive(false);
			FrameScheduler.Instance().add(1, delegate
			{
				effect.SetActive(true);
			});
			bool flag = !isColoring;
			if (flag)
			{
				// Straight-line move with quadratic ease-in, so the flyer accelerates toward the
				// target. action runs on arrival, and the object is despawned 25 frames later.
				LeanTween.move(effect, to, EffectManager.bombFlyTime).setOnComplete(delegate()
				{
					action.Invoke();
					FrameScheduler.Instance().add(25, delegate
					{
						effect.SetActive(false);
						TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
					});
				}).setEase(LeanTweenType.easeInQuad);
			}
			else
			{
				// With isColoring the flyer is shown at from and is not moved here, and action
				// runs at once.
				action.Invoke();
			}
		}

		/// <summary>
		/// Plays a start effect and schedules count staggered tween chains, 0.1 seconds apart, each
		/// lasting bombFlyTime. Only the chain with the last index adds a second bombFlyTime wait,
		/// then despawns the effect and invokes action. With count of 0 or less no chain is
		/// scheduled, so action is never called here.
		/// </summary>
		public static void playBombStartEffect(Vector3 position, int count, Action action, bool isColoring)
		{
			string text = (!isColoring) ? EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WUGE_YUANSU_XIAO_01) : EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.LIUGE_YUANSU_XIAO_1);
			GameObject effect = EffectManager.playEffectByName(text, position, Vector3.zero, "board");
			for (int j = 0; j < count; j++)
			{
				// A fresh RianbowArg is created inside the loop body. Every closure captures its
				// own index, while the single loop variable j would hold count by the time the
				// delayed calls run.
				RianbowArg arg = new RianbowArg
				{
					index = j
				};
				// Chain j starts at j * 0.1 seconds. With count 3 and bombFlyTime 0.5, the last
				// chain starts at 0.2, finishes its first wait at 0.7, and despawns and calls
				// action at 1.2 seconds.
				LeanTween.delayedCall((float)j * 0.1f, delegate()
				{
					LeanTween.moveZ(effect, 0f, EffectManager.bombFlyTime).setOnComplete(delegate()
					{
						// Only the chain started last reaches the despawn. All earlier chains just
						// tween z and end.
						bool flag = arg.index == count - 1;
						if (flag)
						{
							LeanTween.moveZ(effect, 0f, EffectManager.bombFlyTime).setOnComplete(delegate()
							{
								TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
								action.Invoke();
							});
						}
					});
				}).setOnCompleteParam(arg);
			}
		}

		/// <summary>
		/// Same staggered scheduling as playBombStartEffect but with the WUGE_YUANSU_XIAOSHI row,
		/// and it also depends on bombFlyTime set by an earlier bomb flight. With count of 0 or
		/// less, action is not called.
		/// </summary>
		public static void playBombDisppearEffect(Vector3 position, int count, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WUGE_YUANSU_XIAOSHI);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			for (int j = 0; j < count; j++)
			{
				// Per-iteration capture object, for the same reason as in playBombStartEffect.
				RianbowArg arg = new RianbowArg
				{
					index = j
				};
				LeanTween.delayedCall((float)j * 0.1f, delegate()
				{
					LeanTween.moveZ(effect, 0f, EffectManager.bombFlyTime).setOnComplete(delegate()
					{
						// The chain whose index equals count - 1 runs a second bombFlyTime wait
						// before despawning and calling action.
						bool flag = arg.index == count - 1;
						if (flag)
						{
							LeanTween.moveZ(effect, 0f, EffectManager.bombFlyTime).setOnComplete(delegate()
							{
								TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
								action.Invoke();
							});
						}
					});
				}).setOnCompleteParam(arg);
			}
		}

		public static void playBossHurtEffect(Vector3 position)
		{
		}

		/// <summary>
		/// Shows the JELLYMACHINE effect for 0.6 seconds. It is returned to the pool before action
		/// runs.
		/// </summary>
		public static void playJellyMachineEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.JELLYMACHINE);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.6f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Same pattern with the BLOCK_CHESS row: 0.6 seconds, then despawn, then action.
		/// </summary>
		public static void playChessCrushEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BLOCK_CHESS);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.6f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Returns the breathing effect to the caller, who owns its removal. action is not invoked
		/// here.
		/// </summary>
		public static GameObject playChocolateBreathEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHOCOLATE_BREATH);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
		}

		/// <summary>
		/// Plays audio 37 alongside the effect. The 0.42-second wait ends with despawn, then
		/// action.
		/// </summary>
		public static void playChocolateDisappearEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHOCOLATE_DESAPPEAR);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			GSoundManager.instance.PlayAudio(37, 0f, false);
			LeanTween.moveZ(effect, 0f, 0.42f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// The rotation argument is applied with Transform.Rotate after spawning, so the split can
		/// be oriented per call.
		/// </summary>
		public static void playChocolateSplitEffect(Vector3 position, Vector3 retate, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHOCOLATE_SPLIT);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, retate, "board");
			LeanTween.moveZ(effect, 0f, 0.45f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Uses the GameObject-parent overload with a zero local position, so the effect sits
		/// exactly on the piece. The position argument plays no part in the placement.
		/// </summary>
		public static GameObject playCollectEffect(Vector2 position, GameObject piece)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.COLLECT_EFFECT);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, Vector3.zero, Vector3.zero, piece);
		}

		/// <summary>
		/// isStraight true selects CHUANSONGDAI_ZHI and false selects CHUANSONGDAI_GUAI. The caller
		/// owns the returned object.
		/// </summary>
		public static GameObject playConveyorEffect(bool isStraight, Vector3 position)
		{
			string fileName = (!isStraight) ? EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHUANSONGDAI_GUAI) : EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHUANSONGDAI_ZHI);
			return EffectManager.playEffectByName(fileName, position, Vector3.zero, "board");
		}

		/// <summary>
		/// Attached to the given piece object; position becomes a local offset because that
		/// overload keeps local values when parenting. After 1 second, action runs and then the
		/// effect is despawned. The returned reference then points at a pooled object.
		/// </summary>
		public static GameObject playCoomBreathEffect(GameObject piece, Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.COOM_BREATH);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, piece);
			LeanTween.moveZ(effect, 0f, 1f).setOnComplete(delegate()
			{
				action.Invoke();
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
			return effect;
		}

		/// <summary>
		/// Same pattern as playCoomBreathEffect with the BEES_HUXI row: parented to the piece,
		/// callback first, then despawn after 1 second.
		/// </summary>
		public static GameObject playBeesBreathEffect(GameObject piece, Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_HUXI);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, piece);
			LeanTween.moveZ(effect, 0f, 1f).setOnComplete(delegate()
			{
				action.Invoke();
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
			return effect;
		}

		/// <summary>
		/// Plays audio 39 and keeps the effect for 1 second before despawning and calling action.
		/// </summary>
		public static void playCoomDisappearEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.COOM_DISAPPEAR);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			GSoundManager.instance.PlayAudio(39, 0f, false);
			LeanTween.moveZ(effect, 0f, 1f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Keeps the BEES_XIAOSHI effect for 1 second, then despawns it and calls action.
		/// </summary>
		public static void playBeesDisappearEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_XIAOSHI);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 1f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Only action is scheduled after 1 second. The effect is returned and not despawned here,
		/// so the caller must remove it.
		/// </summary>
		public static GameObject playBeesShakeEffect(Vector3 position, Vector3 rotate, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_DOUDONG);
			GameObject gameObject = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(gameObject, 0f, 1f).setOnComplete(delegate()
			{
				action.Invoke();
			});
			return gameObject;
		}

		/// <summary>
		/// Rotated split effect lasting 0.45 seconds, ended by despawn and then action.
		/// </summary>
		public static void playBeesSplitEffect(Vector3 position, Vector3 retate, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_FENLIE);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, retate, "board");
			LeanTween.moveZ(effect, 0f, 0.45f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// The caller chooses the table row directly through type. The rotation is applied and the
		/// effect lasts 1 second.
		/// </summary>
		public static void playBeesFenlieEffect(Vector3 position, Vector3 retate, Action action, PIECE_EFFCT_TYPE type)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(type);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, retate, "board");
			LeanTween.moveZ(effect, 0f, 1f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Rotated by ratate and kept for 0.65 seconds before despawn and action.
		/// </summary>
		public static void playFlipDoorEffect(Vector3 position, Vector3 ratate, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.FLIPDOOR_SHAN);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, ratate, "board");
			LeanTween.moveZ(effect, 0f, 0.65f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Idle effects are returned for the caller to keep and later despawn.
		/// </summary>
		public static GameObject playCoomIdleEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.COOM_IDLE);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
		}

		public static GameObject playBeesIdleEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_BUDONG);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
		}

		/// <summary>
		/// Moves the jump effect in a straight line to the target in 0.3 seconds, then despawns it
		/// before action.
		/// </summary>
		public static void playCoomJumpEffect(Vector3 from, Vector3 to, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.COOM_JUMP);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, from, Vector3.zero, "board");
			LeanTween.move(effect, to, 0.3f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Identical timing to playCoomJumpEffect, using the BEES_TIAODONG row.
		/// </summary>
		public static void playBeesJumpEffect(Vector3 from, Vector3 to, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_TIAODONG);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, from, Vector3.zero, "board");
			LeanTween.move(effect, to, 0.3f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Spawned rotated 90 degrees about z and despawned 60 frames later. The sound starts right
		/// after the effect is spawned.
		/// </summary>
		public static void playCreateSpecialEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.TESHU_QIZI_HECHENG);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, new Vector3(0f, 0f, 90f), "board");
			FrameScheduler.Instance().add(60, delegate
			{
				// Unity's overloaded null comparison also treats an object that has been destroyed
				// in the meantime as null, so a destroyed effect is not handed to the pool.
				bool flag = effect != null;
				if (flag)
				{
					TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				}
			});
			GSoundManager.instance.PlayAudio(14, 0f, false);
		}

		/// <summary>
		/// The prefab name is the table name with hp appended as text: a name N with hp 3 becomes
		/// "N3". The optional action runs after 0.5 seconds and the object is then destroyed, not
		/// returned to the pool.
		/// </summary>
		public static void playHoneyPotEffect(Vector3 position, int hp, Action action)
		{
			string name = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.HONRYPOT) + hp;
			GameObject effect = EffectManager.playEffectByName(name, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.5f).setOnComplete(delegate()
			{
				bool flag = action != null;
				if (flag)
				{
					action.Invoke();
				}
				UnityEngine.Object.Destroy(effect);
			});
		}

		/// <summary>
		/// Replaces the root SpriteRenderer's sprite with the one loaded for toName plus
		/// "_crystalBall". The prefab's root therefore needs a SpriteRenderer. After 0.5 seconds
		/// the optional action runs, then the object is despawned.
		/// </summary>
		public static void playCrystallBallEffect(string fromName, string toName, Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CRYSTALBALL);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			effect.GetComponent<SpriteRenderer>().sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(toName + "_crystalBall");
			LeanTween.moveZ(effect, 0f, 0.5f).setOnComplete(delegate()
			{
				bool flag = action != null;
				if (flag)
				{
					action.Invoke();
				}
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Does nothing when hp is 0 or negative, including skipping action. Otherwise it spawns
		/// the table name with hp appended and plays audio 40.
		/// </summary>
		public static void playCupcakeCrushEffect(Vector3 position, int hp, Action action)
		{
			bool flag = hp > 0;
			if (flag)
			{
				GSoundManager.instance.PlayAudio(40, 0f, false);
				string name = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CUPCAKE_CRUSH) + hp;
				GameObject effect = EffectManager.playEffectByName(name, position, Vector3.zero, "board");
				// Two concurrent z tweens on one object act as two timers. The optional action
				// fires at 0.5 seconds, and the object is destroyed at 1 second.
				LeanTween.moveZ(effect, 0f, 0.5f).setOnComplete(delegate()
				{
					bool flag2 = action != null;
					if (flag2)
					{
						action.Invoke();
					}
				});
				LeanTween.moveZ(effect, 0f, 1f).setOnComplete(delegate()
				{
					UnityEngine.Object.Destroy(effect);
				});
			}
		}

		/// <summary>
		/// The optional action runs after 0.8 seconds, then the object is destroyed rather than
		/// pooled.
		/// </summary>
		public static void playMouseRunEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.MOUSE_RUN);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.8f).setOnComplete(delegate()
			{
				bool flag = action != null;
				if (flag)
				{
					action.Invoke();
				}
				UnityEngine.Object.Destroy(effect);
			});
		}

		/// <summary>
		/// Same lifetime as playMouseRunEffect with the MOUSE_APPEAR row.
		/// </summary>
		public static void playMouseAppearEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.MOUSE_APPEAR);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.8f).setOnComplete(delegate()
			{
				bool flag = action != null;
				if (flag)
				{
					action.Invoke();
				}
				UnityEngine.Object.Destroy(effect);
			});
		}

		/// <summary>
		/// Uses a fixed prefab name and a 0.167-second lifetime. The optional action runs first,
		/// then the object is destroyed.
		/// </summary>
		public static void playMouseDisappearEffect(Vector3 position, Action action)
		{
			string name = "E_MouseDisappear";
			GameObject effect = EffectManager.playEffectByName(name, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.167f).setOnComplete(delegate()
			{
				bool flag = action != null;
				if (flag)
				{
					action.Invoke();
				}
				UnityEngine.Object.Destroy(effect);
			});
		}

		/// <summary>
		/// Plays audio 45 before spawning. The optional action fires at 1 second, while the effect
		/// keeps playing until it is despawned at 2.5 seconds.
		/// </summary>
		public static void playDoubleBombEffect(Vector3 position, Action action)
		{
			GSoundManager.instance.PlayAudio(45, 0f, false);
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.QUANPING_XIAO);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 1f).setOnComplete(delegate()
			{
				bool flag = action != null;
				if (flag)
				{
					action.Invoke();
				}
			});
			LeanTween.moveZ(effect, 0f, 2.5f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// The effect is placed 0.1 units nearer in z than the given position. It plays audio event
		/// 195 and is despawned after 1 second.
		/// </summary>
		public static void playDoubleWrappedEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BAOZHA_55);
			TSingleton<AudioMain>.Singleton.eventInit(195);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position + new Vector3(0f, 0f, -0.1f), Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 1f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Spawns by name and substitutes the "empty" prefab when the pool returns null. It sets
		/// world position, applies the rotation on top of the spawned rotation, and parents under
		/// the object found by name. GameObject.Find runs on every call and needs an active object
		/// with that name.
		/// </summary>
		public static GameObject playEffectByName(string name, Vector3 position, Vector3 rotation, string parent)
		{
			GameObject gameObject = EffectManager.initEffectByName(name);
			bool flag = gameObject == null;
			if (flag)
			{
				gameObject = EffectManager.initEffectByName("empty");
			}
			gameObject.transform.position = position;
			gameObject.transform.Rotate(rotation);
			// SetParent with the default worldPositionStays keeps the world position just
			// assigned.
			gameObject.transform.SetParent(GameObject.Find(parent).transform);
			return gameObject;
		}

		/// <summary>
		/// Same spawn and fallback as the string overload, but parented with worldPositionStays
		/// false. The transform's values are kept as local values, so position works as an offset
		/// from the parent.
		/// </summary>
		public static GameObject playEffectByName(string name, Vector3 position, Vector3 rotation, GameObject parent)
		{
			GameObject gameObject = EffectManager.initEffectByName(name);
			bool flag = gameObject == null;
			if (flag)
			{
				gameObject = EffectManager.initEffectByName("empty");
			}
			gameObject.transform.position = position;
			gameObject.transform.Rotate(rotation);
			gameObject.transform.SetParent(parent.transform, false);
			return gameObject;
		}

		/// <summary>
		/// The Vector2 position becomes a Vector3 with z = 0. The effect is despawned after 3
		/// seconds.
		/// </summary>
		public static void playFinishLevelEffect(Vector2 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.FINISH_LEVEL);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.delayedCall(3f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Returns the target effect with its removal left to the caller.
		/// </summary>
		public static GameObject playFishTargetEffect(Vector2 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.FISH_TARGET);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
		}

		/// <summary>
		/// Plays audio 23 and despawns the effect after 0.6 seconds, with no callback.
		/// </summary>
		public static void playIceCrushEffect(Vector2 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.ICE_CRUSH);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			GSoundManager.instance.PlayAudio(23, 0f, false);
			LeanTween.delayedCall(0.6f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Same 0.6-second lifetime as the crush effect, without sound.
		/// </summary>
		public static void playIceHitEffect(Vector2 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.ICE_HIT);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.delayedCall(0.6f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// The row is chosen by adding type to 134, with no range check. For example, type 2 gives
		/// row 136. The caller owns the result.
		/// </summary>
		public static GameObject playItemExchangeEffect(Vector2 position, int type)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable((PIECE_EFFCT_TYPE)(134 + type));
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
		}

		/// <summary>
		/// Despawns after 0.8 seconds. action is accepted but not invoked.
		/// </summary>
		public static void playItemHammerEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.ITEM_HAMMER);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.8f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Same as the hammer effect with a 1.5-second lifetime.
		/// </summary>
		public static void playItemBigHammerEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.ITEM_BIGHAMMER);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 1.5f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// The feather effect lasts 1.5 seconds and is despawned without calling action.
		/// </summary>
		public static void playFeatherEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.Feather);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 1.5f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Plays audio 9 first, then runs the lock effect for 0.61 seconds. It is despawned before
		/// action runs.
		/// </summary>
		public static void playLockDisappearEffect(Vector3 position, Action action)
		{
			GSoundManager.instance.PlayAudio(9, 0f, false);
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.LOCK_DISAPPEAR);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.61f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Only piece types 1 to 6 play anything. Each maps to
		/// Constants.NormalCrushEffects[pieceType - 1], for example type 3 to index 2. Other values
		/// are ignored silently. The effect is despawned after 48 frames.
		/// </summary>
		public static void playNormalCrushEffect(int pieceType, Vector3 position)
		{
			bool flag = pieceType >= 1 && pieceType <= 6;
			if (flag)
			{
				string name = Constants.NormalCrushEffects[pieceType - 1];
				GameObject effect = EffectManager.playEffectByName(name, position, Vector3.zero, "board");
				FrameScheduler.Instance().add(48, delegate
				{
					TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				});
			}
		}

		/// <summary>
		/// Same body as playNormalCrushEffect: the same name table, range check and 48-frame
		/// lifetime.
		/// </summary>
		public static void playNormalBaoZhaEffect(int pieceType, Vector3 position)
		{
			bool flag = pieceType >= 1 && pieceType <= 6;
			if (flag)
			{
				string name = Constants.NormalCrushEffects[pieceType - 1];
				GameObject effect = EffectManager.playEffectByName(name, position, Vector3.zero, "board");
				FrameScheduler.Instance().add(48, delegate
				{
					TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				});
			}
		}

		/// <summary>
		/// Attaches the follow effect to parent at local offset (0, 0, 0.1) through the GameObject
		/// overload. The caller owns removal.
		/// </summary>
		public static GameObject playPieceCollectFollowEffect(GameObject parent)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.YUANSU_COLLECT_FOLLOW);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, new Vector3(0f, 0f, 0.1f), Vector3.zero, parent);
		}

		public static GameObject playPieceLightBallFlyEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.YUANSU_BIANGUANGQIU_CHANGE_FLY);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
		}

		/// <summary>
		/// Copies the piece's current sprite onto the child "blue0_1". Both the piece and that
		/// child need a SpriteRenderer.
		/// </summary>
		public static GameObject playPieceMoveHelpEffect(Vector2 position, GameObject piece)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.PIECE_MOVE_HELP);
			GameObject gameObject = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			gameObject.transform.Find("blue0_1").GetComponent<SpriteRenderer>().sprite = piece.GetComponent<SpriteRenderer>().sprite;
			return gameObject;
		}

		/// <summary>
		/// entry true selects CHUANSONGMEN2 and false selects CHUANSONGMEN. The object is parented
		/// under "board" once more after playEffectByName has already done so.
		/// </summary>
		public static GameObject playPortalEffect(Vector3 position, bool entry)
		{
			string name = (!entry) ? EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHUANSONGMEN) : EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHUANSONGMEN2);
			GameObject gameObject = EffectManager.playEffectByName(name, position, Vector3.zero, "board");
			gameObject.transform.SetParent(GameObject.Find("board").transform);
			return gameObject;
		}

		/// <summary>
		/// Plays audio event 256 and waits 1.9 seconds, then despawns the effect before invoking
		/// action.
		/// </summary>
		public static void playSteamCollectEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.STREAM_COLLECT);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			TSingleton<AudioMain>.Singleton.eventInit(256);
			LeanTween.delayedCall(1.9f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Hides the effect for one frame, moves it to tar in a fixed 0.25 seconds, waits 7 more
		/// frames, then despawns it and invokes action. The time argument is not read.
		/// </summary>
		public static void playStepBonusEffect(Vector3 cur, Vector3 tar, float time, Action action)
		{
			TSingleton<AudioMain>.Singleton.eventInit(56);
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.SHENGYU_BUSHU);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, cur, Vector3.zero, "board");
			effect.SetActive(false);
			FrameScheduler.Instance().add(1, delegate
			{
				effect.SetActive(true);
			});
			LeanTween.move(effect, tar, 0.25f).setOnComplete(delegate()
			{
				FrameScheduler.Instance().add(7, delegate
				{
					TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
					action.Invoke();
				});
			});
		}

		/// <summary>
		/// Uses the FENPINGZI row and a 0.8-second lifetime, with despawn before action.
		/// </summary>
		public static void playStrawberryCrushEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.FENPINGZI);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.8f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Eased straight-line flight of 0.8 seconds regardless of distance, then despawn and
		/// action.
		/// </summary>
		public static void playStrawberryFlyEffect(Vector3 from, Vector3 to, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.PIGMENT);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, from, Vector3.zero, "board");
			LeanTween.move(effect, to, 0.8f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Creation effect returned to the caller, who removes it.
		/// </summary>
		public static GameObject playStreamCreateEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.STREAM_CREATE);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
		}

		/// <summary>
		/// Fly effect returned to the caller, who moves and removes it.
		/// </summary>
		public static GameObject playStreamFlyEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.STREAM_FLY);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
		}

		/// <summary>
		/// type selects Constants.hengxiao_effects[type - 1], so the default 1 reads index 0. A
		/// type of 0 or less would index out of range. Horizontal stripes are the vertical prefab
		/// rotated 90 degrees.
		/// </summary>
		public static void playStripedEffect(Vector3 position, bool vertical, int type = 1)
		{
			string name = Constants.hengxiao_effects[type - 1];
			GameObject effect = null;
			if (!vertical)
			{
				effect = EffectManager.playEffectByName(name, position, new Vector3(0f, 0f, 90f), "board");
			}
			else
			{
				effect = EffectManager.playEffectByName(name, position, Vector3.zero, "board");
			}
			// Despawned 60 frames later, independent of how long the prefab's animation runs.
			FrameScheduler.Instance().add(60, delegate
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
			TSingleton<AudioMain>.Singleton.eventInit(10);
		}

		/// <summary>
		/// Parented to the given object through the local-offset overload and returned to the
		/// caller.
		/// </summary>
		public static GameObject playTreeFlashEffect(Vector3 position, GameObject parent)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.TREE_FLASH);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, parent);
		}

		/// <summary>
		/// The ease changes only how z approaches 0. The 1-second tween ends with despawn and no
		/// callback.
		/// </summary>
		public static void playTreeShakeEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.TREE_SHAKE);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 1f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Plays audio 38 and lasts 1 second, like the tree shake.
		/// </summary>
		public static void playTreeFlyEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.TREE_FLY);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			GSoundManager.instance.PlayAudio(38, 0f, false);
			LeanTween.moveZ(effect, 0f, 1f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// One-second eased lifetime, then despawn.
		/// </summary>
		public static void playGasFishAngryEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.GASFISH_ANGRY);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 1f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Same 1-second eased lifetime for the disappear row.
		/// </summary>
		public static void playGasFishDisappearEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.GASFISH_DISAPPEAR);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 1f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Starts audio event 16 before spawning. The combined stripe effect is kept for 3 seconds.
		/// </summary>
		public static void playTwoStripedEffect(Vector3 position)
		{
			TSingleton<AudioMain>.Singleton.eventInit(16);
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.STRIPED_COMBINE);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 3f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Spawns the explosion at 60% scale in x and y, plus a smoke effect one Constants.gap
		/// higher. The smoke stays hidden until 0.3 seconds, and both are despawned together at 1
		/// second.
		/// </summary>
		public static void playWeeklyFireworkExplosiveEffect(Vector2 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WEEKLY_FIREWORK_EXPLOSIVE);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			effect.transform.localScale = new Vector3(0.6f, 0.6f, 1f);
			// Adding the Vector2 offset to the Vector2 position gives a point with z = 0 once
			// converted for playEffectByName.
			GameObject smoke = EffectManager.playEffectByName(EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WEEKLY_FIREWORK_EXPLOSIVE_SMOKE), position + new Vector2(0f, Constants.gap), Vector3.zero, "board");
			smoke.SetActive(false);
			LeanTween.delayedCall(0.3f, delegate()
			{
				smoke.SetActive(true);
			});
			LeanTween.delayedCall(1f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(smoke, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Replaces the sprite of the nested child "E_huojianyun/yun_02" with the given one and
		/// despawns the effect after 0.6 seconds. action is not invoked.
		/// </summary>
		public static void playWeeklyRocketCloudEffect(Vector2 position, Sprite sprite, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WEEKLY_ROCKET_CLOUD);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			effect.transform.Find("E_huojianyun/yun_02").GetComponent<SpriteRenderer>().sprite = sprite;
			LeanTween.delayedCall(0.6f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// When isFive is false, "_1" is appended to the table name, so a second prefab variant is
		/// used. Either variant lasts 1 second.
		/// </summary>
		public static void playWeeklyRocketCollectEffect(Vector2 position, bool isFive)
		{
			string text = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WEEKLY_ROCKET_COLLECT);
			bool flag = !isFive;
			if (flag)
			{
				text += "_1";
			}
			GameObject effect = EffectManager.playEffectByName(text, position, Vector3.zero, "board");
			LeanTween.delayedCall(1f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Fire effect attached to parent and returned for the caller to manage.
		/// </summary>
		public static GameObject playWeeklyRocketFireEffect(Vector2 position, GameObject parent)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WEEKLY_ROCKET_FIRE);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, parent);
		}

		/// <summary>
		/// hp of exactly 1 selects WHITECHOC_BREATH, and any other value selects WHITECHOC_BREATH2.
		/// The caller owns the result.
		/// </summary>
		public static GameObject playWhitechocBreathEffect(Vector3 position, int hp, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable((hp != 1) ? PIECE_EFFCT_TYPE.WHITECHOC_BREATH2 : PIECE_EFFCT_TYPE.WHITECHOC_BREATH);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
		}

		/// <summary>
		/// upgrade true selects WHITECHOC_CHANGE1 and false selects WHITECHOC_CHANGE2. After 0.67
		/// seconds the effect is despawned and action runs.
		/// </summary>
		public static void playWhitechocChangeEffect(Vector3 position, bool upgrade, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable((!upgrade) ? PIECE_EFFCT_TYPE.WHITECHOC_CHANGE2 : PIECE_EFFCT_TYPE.WHITECHOC_CHANGE1);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.delayedCall(0.67f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Same 0.42-second lifetime as the chocolate disappear effect, without sound.
		/// </summary>
		public static void playWhitechocDisappearEffect(Vector3 position, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WHITECHOC_DISEAPPER);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 0.42f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// Smoke effect with a fixed 0.67-second lifetime and no callback.
		/// </summary>
		public static void playWhitechocSmokeEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WHITECHOC_SMOKE);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.delayedCall(0.67f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Rotated split lasting 0.45 seconds, then despawn and action.
		/// </summary>
		public static void playWhitechocSplitEffect(Vector3 position, Vector3 retate, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WHITECHOC_SPLIT);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, retate, "board");
			LeanTween.moveZ(effect, 0f, 0.45f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
		}

		/// <summary>
		/// The row is 81 plus hp, for example hp 1 gives row 82. hp 0 uses a 0.18-second lifetime
		/// and any other hp uses 0.52. The returned object is despawned when that time ends.
		/// </summary>
		public static GameObject playWifiCrushEffect(Vector3 position, int hp, Action action)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable((PIECE_EFFCT_TYPE)(81 + hp));
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			GSoundManager.instance.PlayAudio(35, 0f, false);
			LeanTween.moveZ(effect, 0f, (hp != 0) ? 0.52f : 0.18f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
				action.Invoke();
			});
			return effect;
		}

		/// <summary>
		/// Plays audio event 13. The name actually used comes from the second lookup through
		/// checkEffectNameNeedChange, which resolves the same BAOZHA row.
		/// </summary>
		public static void playWrappedEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BAOZHA);
			TSingleton<AudioMain>.Singleton.eventInit(13);
			fileNameFromPieceEffctTable = EffectManager.checkEffectNameNeedChange(PIECE_EFFCT_TYPE.BAOZHA);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.moveZ(effect, 0f, 1f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// The effect is rotated 45 degrees about z when vertical is false and 135 degrees when it
		/// is true. It is despawned after 1 second, with audio event 10.
		/// </summary>
		public static void playXshapeEffect(Vector3 position, bool vertical)
		{
			string text = (!vertical) ? EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.GAOJIEQIZI_2) : EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.GAOJIEQIZI_2);
			GameObject effect = null;
			if (!vertical)
			{
				effect = EffectManager.playEffectByName(text, position, new Vector3(0f, 0f, 45f), "board");
			}
			else
			{
				effect = EffectManager.playEffectByName(text, position, new Vector3(0f, 0f, 135f), "board");
			}
			LeanTween.moveZ(effect, 0f, 1f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
			TSingleton<AudioMain>.Singleton.eventInit(10);
		}

		/// <summary>
		/// Returns the fly effect for the caller to move and remove.
		/// </summary>
		public static GameObject playZsBaozhFlyEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.NEWYEAR_BAOZHU_FLY);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
		}

		/// <summary>
		/// Fire effect despawned after 0.6 seconds.
		/// </summary>
		public static void playZsBaozhuFireEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.NEWYEAR_BAOZHU_FIRE);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.delayedCall(0.6f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Parented to the given object and returned to the caller.
		/// </summary>
		public static GameObject playZsBaozhuPrefireEffect(Vector3 position, GameObject parent)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.NEWYEAR_BAOZHU_PREFIRE);
			return EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, parent);
		}

		/// <summary>
		/// Moves in a straight line to destination in 0.66 seconds, then despawns.
		/// </summary>
		public static void playZsDeerFireEffect(Vector3 position, Vector3 destination)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.XMAS_DEER_FIRE);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.move(effect, destination, 0.66f).setOnComplete(delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Flash effect kept for 1.2 seconds.
		/// </summary>
		public static void playZsDeerFlashEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.XMAS_DEER_FLASH);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.delayedCall(1.2f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Crush effect kept for 0.66 seconds.
		/// </summary>
		public static void playZsGiftCrushEffect(Vector3 position)
		{
			string fileNameFromPieceEffctTable = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.XMAS_GIFT_CRUSH);
			GameObject effect = EffectManager.playEffectByName(fileNameFromPieceEffctTable, position, Vector3.zero, "board");
			LeanTween.delayedCall(0.66f, delegate()
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}

		/// <summary>
		/// Advances the cyclic holder index for an effect type. On the first call for a type, the
		/// row's m_PieceEffectHolders is split on commas and cached with index 0, then advanced at
		/// once. With holders "a,b,c", successive calls leave the index at 1, 2, 0, 1, and so on. A
		/// single holder keeps it at 0.
		/// </summary>
		public static void switchEffect(PIECE_EFFCT_TYPE type)
		{
			// The key check keeps Dictionary.Add from throwing on repeat calls. It also means a
			// type's holders are read from the table only once.
			bool flag = !EffectManager.m_effectIndexs.ContainsKey(type);
			if (flag)
			{
				EffectManager.m_effectIndexs.Add(type, 0);
				EffectManager.m_effectHolders.Add(type, TSingleton<TableDB>.Singleton.PieceEffctTable[(int)type].m_PieceEffectHolders.Split(new char[]
				{
					','
				}));
			}
			// Increments while below the last index and wraps to 0 at or past it, so the index
			// stays within the cached array.
			EffectManager.m_effectIndexs[type] = ((EffectManager.m_effectIndexs[type] < EffectManager.m_effectHolders[type].Length - 1) ? (EffectManager.m_effectIndexs[type] + 1) : 0);
		}
	}
}
