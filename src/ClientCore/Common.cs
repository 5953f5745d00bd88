/*
 * Static helpers for the match board: swipe-direction parsing, TableDB lookups from an ID to a
 * name, prefab path or reward item, conversion of board cells to world positions, many
 * name-membership tests, and two LeanTween-driven animations. Apart from IsCollectPiece, the name
 * tests read private lists copied once from Constants arrays on first use of the class, so later
 * edits to those arrays are not seen here. Position helpers read the current level from
 * GridManager.instance, so a level must be loaded before they are called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace ClientCore
{
	public static class Common
	{
		/// <summary>
		/// Picks a primary direction, preferring the horizontal axis whenever x differs, then may
		/// append one vertical direction after a comma. Example: from (5,5) to (3,2) gives primary
		/// left, then from.y &gt; to.y appends down, returning left,down. Equal points return an
		/// empty string, and a pure vertical move such as (0,0) to (0,3) returns just up.
		/// </summary>
		public static string getEventDirection (Vector2 from, Vector2 to)
		{
			string eventDirection = string.Empty;
	
			// swipe left, right
			if (from.x > to.x) {
				eventDirection = "left";
			} else if (from.x < to.x) {
				eventDirection = "right";
			} else if (from.y > to.y) {
				eventDirection = "down";
			} else if (from.y < to.y) {
				eventDirection = "up";
			}
	
			// 这里的判断主要是为了优化滑动的时候方向更好判断.
			// 不能直接用方向进行判断,因为获取滑动角度是水平开始,垂直开始会出现斜的情况.
			// 不存在多次添加的情况
			if (eventDirection != "down" && from.y > to.y)
				return eventDirection + ",down";
        
			if (eventDirection != "up" && from.y < to.y)
				return eventDirection + ",up";
        
			if (eventDirection != "left" && from.x > to.x)
				return eventDirection + ",left";
        
			if (eventDirection != "right" && from.x < to.x)
				eventDirection += ",right";
        
			return eventDirection;
		}
    
		/// <summary>
		/// 通过ID获取食物ID
		/// </summary>
		/// <returns>食物ID</returns>
		/// <param name="id">方块ID，或者障碍物ID</param>
		public static int getFoodAwardItemIDByID(int id)
		{
			// An ID found in both tables is read from the piece table. An ID found in neither is
			// logged and gives -1, so callers must treat -1 as no reward item.
			if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow (id)) {
				return TSingleton<TableDB>.Singleton.PieceTable [id].m_FoodAwardItemID;
			} else if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow (id)) {
				return TSingleton<TableDB>.Singleton.ObstacleTable [id].m_FoodAwardItemID;
			} else {
				ToolsFunctions.LogError (StringUtils.LinkText ("getPieceNoShadowNameByID error pieceID:", id));
			}
        
			return -1;
		}
    
		/// <summary>
		/// Each list below is built from its Constants array once, during static initialization,
		/// and is only read afterwards. Contains on them is a linear, case-sensitive exact match.
		/// </summary>
		private static List<string> fish_search_bottom_obstacle_list = Constants.fish_search_bottom_obstacle.ToList ();
	
		private static List<string> normal_colors_list = Constants.normal_colors_map.ToList ();
	
		private static List<string> obstacle_cross_cannot_hit_list = Constants.obstacle_cross_cannot_hit.ToList ();
	
		private static List<string> obstacle_hammer_cannot_hit_list = Constants.obstacle_hammer_cannot_hit.ToList ();
	
		private static List<string> obstacle_need_compute_list = Constants.obstacle_need_compute.ToList ();
	
		private static List<string> obstacle_pieces_hide_special_list = Constants.obstacle_pieces_hide_special.ToList ();
	
		private static List<string> obstacle_pieces_list = Constants.obstacle_pieces.ToList ();
    
		private static List<string> obstacle_canEliminate_list = Constants.obstacle_canEliminate.ToList ();
	
		private static List<string> obstacle_pieces_need_underline_in_prepare_ui_list = Constants.obstacle_pieces_need_underline_in_prepare_ui.ToList ();
	
		private static List<string> obstacle_switch_cannot_hit_list = Constants.obstacle_switch_cannot_hit.ToList ();
	
		private static List<string> special_pieces_list = Constants.special_pieces.ToList ();
	
		private static List<string> special_bombs_list = Constants.special_bombs.ToList ();
	
		private static List<string> obstacle_target_lsit = Constants.obstacle_target_shrink.ToList ();
    
		private static List<string> No_Souond_Box = Constants.No_Sound_Box.ToList ();
    
		private static List<string> special_piece_name = Constants.special_piece_name.ToList ();

		private static List<string> obstacle_moveable = Constants.obstacle_moveable.ToList();
		private static List<string> obstacle_nochange = Constants.obstacle_nochange.ToList();
		private static List<string> piece_CanhoneyPot = Constants.piece_CanhoneyPot.ToList();
		private static List<string> obstacle_NoMoveName = Constants.obstacle_NoMoveName.ToList();
		private static List<string> obstacle_bottomPiece = Constants.obstacle_bottomPiece.ToList();
		private static List<string> obstacle_middlePiece = Constants.obstacle_middlePiece.ToList();
		private static List<string> obstacle_topPiece = Constants.obstacle_topPiece.ToList();
		private static List<string> canCloseWindow = Constants.canCloseWindow.ToList();
		public static bool IsAObstacleCanEliminate (string name)
		{
			return obstacle_canEliminate_list.Contains (name);
		}

		#region Piece/Position

		/// <summary>
		/// 根据x y 分别算出方块,障碍物需要的偏移量.
		/// </summary>
		/// <returns>The grid position.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public static Vector3 getGridPosition (int x, int y)
		{
			// The offset cell is scaled by Constants.gap and shifted by Constants.boardOffset.
			// getPiecePosition does the same calculation, so both return equal positions for the
			// same cell.
			Vector3 position = GetOffsetPosition (x, y);
		
			return new Vector3 (position.x * Constants.gap, position.y * Constants.gap, 0) + Constants.boardOffset;
		}
	
		/// <summary>
		/// 根据 (x,y)计算 位置
		/// </summary>
		/// <returns>The piece position.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public static Vector3 getPiecePosition (int x, int y)
		{
			Vector3 position = GetOffsetPosition (x, y);
		
			return new Vector3 (position.x * Constants.gap, position.y * Constants.gap, 0) + Constants.boardOffset;
		}

		/// <summary>
		/// 获取x,y 根据范围求出来的,格子游戏的坐标
		/// </summary>
		/// <returns>The offset position.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		static Vector3 GetOffsetPosition (int x, int y)
		{
			Level level = GridManager.instance.level;
			GridRange gridRange = level.gridRang;
		
			// Each offset is the distance from 0 up to the range minimum minus the distance from
			// the range maximum up to 8 (11 for x), and halving it centres the used range.
			// Example: minX 3 and maxX 11 give offsetX 3 - 0 = 3, so x becomes x - 1.5. With minY
			// 1 and maxY 7, offsetY is 1 - 1 = 0, so y only gains the fixed 0.5.
			int offsetY = gridRange.minY - (8 - gridRange.maxY);
			int offsetX = gridRange.minX - (11 - gridRange.maxX);
		
			return new Vector3 (x - offsetX / 2f, y - offsetY / 2f + 0.5f);
		}

		/// <summary>
		/// 方块类型对应的颜色名称
		/// </summary>
		/// <returns>The piece color by type.</returns>
		/// <param name="type">Type.</param>
		public static string getPieceColorByType (int type)
		{
			// Types are 1-based: type 1 reads the first color. A type of 0, a negative type, or
			// one past the array length throws IndexOutOfRangeException.
			return Constants.normal_colors [type - 1];
		}
		
		static public string getPieceNameByID (int id)
		{
			// Both tables are checked without else, so an ID present in both returns the obstacle
			// name. An ID found in neither returns an empty string.
			string name = string.Empty;

			if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow (id)) {
				name = TSingleton<TableDB>.Singleton.PieceTable [id].m_PieceName;
			}

			if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow (id)) {
				name = TSingleton<TableDB>.Singleton.ObstacleTable [id].m_ObstacleName;
			}

			return name;
		}
		
		static public string getPiecePrefabNameByID (int id)
		{
			// As in getPieceNameByID, the obstacle path replaces the piece prefab when both rows
			// exist, and an unknown ID yields an empty string.
			string name = string.Empty;
		
			if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow (id)) {
				name = TSingleton<TableDB>.Singleton.PieceTable [id].m_PiecePrefab;
			}
		
			if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow (id)) {
				name = TSingleton<TableDB>.Singleton.ObstacleTable [id].m_ObstaclePath;
			}
		
			return name;
		}
	
		/// <summary>
		/// 方块颜色转方块类型
		/// 红色方块返回1
		/// 默认返回0
		/// </summary>
		/// <returns>The piece type by color.</returns>
		/// <param name="color">颜色名称</param>
		public static int getPieceTypeByColor (string color)
		{
			// Normal colors map to their 1-based list index. A name containing digitalBomb that is
			// not itself a normal color gets -1 + 1 = 0. Special pieces map to their index + 10,
			// and a name in neither list gets -1 + 10 = 9. A null color throws at color.Contains.
			if (normal_colors_list.Contains (color) || color.Contains ("digitalBomb")) {
				return normal_colors_list.IndexOf (color) + 1;
			} else {
				return special_pieces_list.IndexOf (color) + 10;
			}
		}
    
		/// <summary>
		/// 根据传送门出入口的游戏坐标计算位置
		/// </summary>
		/// <returns>The portal position.</returns>
		/// <param name="pos">坐标</param>
		/// <param name="isEntry">最外边</param>
		public static Vector3 getPortalPosition (Vector2 pos, bool isEntry)
		{
			// Entries sit half a gap plus 0.06 below the cell position at z 0.1, and exits sit the
			// same distance above at z -1.1. pos is truncated to int before the cell is converted.
			Vector3 offPos = new Vector3 (0, isEntry ? -Constants.gap / 2 - 0.06f : Constants.gap / 2 + 0.06f, isEntry ? 0.1f : -1.1f);
			return offPos + getGridPosition ((int)pos.x, (int)pos.y);
		}
    
		/// <summary>
		/// 根据方向移动P(x,y)
		/// </summary>
		/// <returns>The position by direction.</returns>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="direction">上下左右</param>
		public static Point getPosByDirection (int x, int y, string direction)
		{
			// Positive y is up, so up adds 1 to y. Any other string returns the point unchanged,
			// including combined values such as left,down from getEventDirection.
			if (direction == "left")
				return new Point (x - 1, y);
        
			if (direction == "right")
				return new Point (x + 1, y);
        
			if (direction == "up")
				return new Point (x, y + 1);
			
			if (direction == "down")
				return new Point (x, y - 1);
        
			return new Point (x, y);
		}
	
		/// <summary>
		/// 根据方向计算振动后的位置
		/// </summary>
		/// <returns>偏移后的位置</returns>
		/// <param name="original">原始位置</param>
		/// <param name="direction">上下左右</param>
		public static Vector3 getShockedPositionByDirection (Vector3 original, string direction)
		{
			// Nudges the position by Constants.gap divided by 10 along the direction. An unmatched
			// direction returns original unchanged.
			int rate = 10;
        
			if (direction == "left")
				original.x += -Constants.gap / rate;
			
			if (direction == "right")
				original.x += Constants.gap / rate;
        
			if (direction == "up")
				original.y += Constants.gap / rate;
        
			if (direction == "down")
				original.y += -Constants.gap / rate;
        
			return original;
		}
    
		/// <summary>
		/// 颜色判断
		/// </summary>
		/// <returns><c>true</c>, if string ais a color was detected, <c>false</c> otherwise.</returns>
		/// <param name="color">颜色</param>
		public static bool isStringAColor (string color)
		{
			return normal_colors_list.Contains (color);
		}
    
		/// <summary>
		/// 海底障碍物判断
		/// </summary>
		/// <returns><c>true</c>, if string ais a fish search bottom obstacle was ised, <c>false</c> otherwise.</returns>
		/// <param name="name">障碍物名称</param>
		public static bool isStringAFishSearchBottomObstacle (string name)
		{
			return fish_search_bottom_obstacle_list.Contains (name);
		}
    
		public static bool isStringAObstacle (string color)
		{
			return obstacle_pieces_list.Contains (color);
		}
		#endregion
    

		/// <summary>
		/// 如果关卡主目标是收集方块类型障碍(Props/Self)，则iscollectpiece返回true，否则返回false
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static bool IsCollectPiece (string name)
		{
			// Takes a fresh copy of the level targets on every call and compares each target's
			// piece name, resolved through getPieceNameByID, to name. A level with no targets
			// gives false.
			var targets = GridManager.instance.getLevelConfig ().getTargetCopy ();
        
			for (var i = 0; i < targets.Length; i++) {
				if (getPieceNameByID (targets [i].piece) == name)
					return true;
			}

			return false;
		}

		// 被十字消除砸不到的
		public static bool isStringAObstacleCrossCannotHit (string name)
		{
			return obstacle_cross_cannot_hit_list.Contains (name);
		}
	
		// 被锤子消除砸不到
		public static bool isStringAObstacleHammerCannotHit (string name)
		{
			return obstacle_hammer_cannot_hit_list.Contains (name);
		}
	
		// 需要计算的障碍
		public static bool isStringAObstacleNeedCompute (string color)
		{
			return obstacle_need_compute_list.Contains (color);
		}
	
		// 障碍物在变成特效的时候需要隐藏
		public static bool isStringAObstaclePiecesHideSpecial (string name)
		{
			return obstacle_pieces_hide_special_list.Contains (name);
		}
    
		public static bool isStringAObstaclePiecesNeedUnderlineInPrepareUI (string name)
		{
			return obstacle_pieces_need_underline_in_prepare_ui_list.Contains (name);
		}
	
		// 被交换砸不到的障碍
		public static bool isStringAObstacleSwitchCannotHit (string name)
		{
			return obstacle_switch_cannot_hit_list.Contains (name);
		}
	
		public static bool isStringASpecial (string color)
		{
			return special_pieces_list.Contains (color);
		}
	
		public static bool isStringBombs (string color)
		{
			return special_bombs_list.Contains (color);
		}
    
		public static bool isStringObstacleTarget (string color)
		{
			return obstacle_target_lsit.Contains (color);
		}
    
		/// <summary>
		/// 判断两个点是否相等
		/// </summary>
		/// <returns><c>true</c>, if vector2 same was ised, <c>false</c> otherwise.</returns>
		/// <param name="v1">第一个点</param>
		/// <param name="v2">第二个点</param>
		public static bool isVector2Same (Vector2 v1, Vector2 v2)
		{
			// Compares the components exactly, unlike Unity's Vector2 == operator, which tolerates
			// tiny differences.
			return v1.x == v2.x && v1.y == v2.y;
		}
    
		/// <summary>
		/// 是否在声音排除列表
		/// </summary>
		/// <returns><c>true</c>, if string No Souond was ised, <c>false</c> otherwise.</returns>
		/// <param name="name">障碍物名称</param>
		public static bool isStringNoSound (string name)
		{
			return No_Souond_Box.Contains (name);
		}
    
		/// <summary>
		/// 是否是特殊方块
		/// </summary>
		/// <returns><c>true</c> if this instance is a special name.</returns>
		public static bool isSpecialName (string name)
		{
			return special_piece_name.Contains (name);
		}

		public static bool isObstacleMoveable (string name)
		{
			return obstacle_moveable.Contains (name);
		}

		public static bool isObstacleNoChange (string name)
		{
			return obstacle_nochange.Contains (name);
		}

		public static bool isPiece_CanhoneyPot (string name)
		{
			return piece_CanhoneyPot.Contains (name);
		}

		public static bool isObstacle_NoMoveName (string name)
		{
			return obstacle_NoMoveName.Contains (name);
		}

		public static bool isObstacle_BottomPiece (string name)
		{
			return obstacle_bottomPiece.Contains (name);
		}

		public static bool isObstacle_MiddlePiece (string name)
		{
			return obstacle_middlePiece.Contains (name);
		}
		public static bool isObstacle_TopPiece (string name)
		{
			return obstacle_topPiece.Contains (name);
		}

		public static bool isCanCloseWindow (string name)
		{
			return canCloseWindow.Contains (name);
		}

		#region GameObject
		/// <summary>
		/// 改变某物体的大小,iTween有拷贝 飘字的变换大小类似,一样的写法,做放大缩小使用
		/// </summary>
		/// <param name="obj">物体</param>
		/// <param name="scale">缩放的大小</param>
		/// <param name="time">时间</param>
		/// <param name="counter">记录次数</param>
		/// <param name="stop_counter">次数上限</param>
		public static void scaleGameObjectMoveHelper (GameObject obj, Vector3 scale, float time, int counter = 0, int stop_counter = 65535)
		{
			// Alternates between the given scale and unit scale: even counters tween to scale, odd
			// ones back to (1,1,1). Each completion calls this method again with the counter
			// incremented, until it reaches stop_counter. Example: counter 0 scales up, 1
			// restores, 2 scales up again. Nothing starts if obj is already tweening or its name
			// is in the special piece list.
			if (!LeanTween.isTweening (obj) && !isSpecialName (obj.name)) {
				LeanTween.scale (obj, counter % 2 != 0 ? new Vector3 (1, 1, 1) : scale, time).setOnComplete (() => {
					if (++counter < stop_counter) {
						scaleGameObjectMoveHelper (obj, scale, time, counter, stop_counter);
					}
				});
			}
		}
			
		/// <summary>
		/// 振动的方法
		/// </summary>
		/// <param name="obj">操作的物体</param>
		/// <param name="originPos">当前位置</param>
		/// <param name="distence">运动的距离</param>
		/// <param name="time">运动时间</param>
		/// <param name="repeat">重复次数</param>
		public static void shakeGameObject (GameObject obj, Vector3 originPos, float distence, float time, int repeat)
		{
			if (obj != null) {
				float delay = 0;

				// Only a call that finds obj exactly at originPos gets a random delay of 0.02
				// times GetRandom(1, 10). Recursive calls start away from the origin, so they get
				// no delay.
				if (obj.transform.position == (originPos)) {
					delay = ToolsFunctions.GetRandom (1, 10) * 0.02f;
				}

				LeanTween.move (obj, (originPos) + new Vector3 (distence, 0, 0), time).setDelay (delay);

				if (repeat > 0) {
					// The moveZ tween targets the current z, so it only acts as a timer lasting
					// time + delay. On completion the shake reverses direction with one repeat
					// fewer. Once repeat is 0, the object is tweened back to originPos.
					LeanTween.moveZ (obj, obj.transform.position.z, time + delay).setOnComplete (() => {
						shakeGameObject (obj, originPos, -distence, time, --repeat);
					});
				} else {
					LeanTween.move (obj, originPos, time);
				}
			}
		}
		#endregion

	}
}
