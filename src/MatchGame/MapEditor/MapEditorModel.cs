/*
 * Plain serializable data classes for parts of a map editor level: grid points, piece rows, hidden
 * items, bosses, weekly parameters, conveyors, grid obstacles, portals and ports. They hold no
 * logic. Larger types nest smaller ones, and EditorModelPoint supplies the x and y coordinates for
 * several of them.
 */
using System;
using UnityEngine;

namespace MatchGame.MapEditor
{
	[Serializable]
	public class EditorModelHidden
	{
		public int count;

		public EditorModelHiddenItem[] list;

		public int type;
	}

	[Serializable]
	public class EditorModelHiddenItem
	{
		public EditorModelPoint from;

		public EditorModelPoint to;
	}

	[Serializable]
	public class EditorModelPoint
	{
		public int x;

		public int y;

		public EditorModelPoint(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	[Serializable]
	public class EditorModelPieceRow
	{
		public int[] col;
	}

	[Serializable]
	public class EditorModelBossItem
	{
		public string boss;

		public int hp;

		public EditorModelPieceItem[] target;
	}

	[Serializable]
	public class EditorWeeklyParams
	{
		public string param1;

		public string param2;

		public string param3;
	}

	[Serializable]
	public class EditorModelConveyorItem
	{
		public EditorModelPoint[] list;
	}

	[Serializable]
	public class EditorModelGridObstacleItem
	{
		public EditorModelPoint start;

		public EditorModelPoint end;
	}

	/// <summary>
	/// Unlike the other types, a portal stores its entry and exit coordinates as four separate
	/// integers rather than as EditorModelPoint values.
	/// </summary>
	[Serializable]
	public class EditorModelPortal
	{
		public int in_x;

		public int in_y;

		public bool isHidden;

		public int out_x;

		public int out_y;
	}

	[Serializable]
	public class EditorModelPort
	{
		public EditorModelPieceItem[] pieces;

		public int[] postion;

		public int type;
	}
}
