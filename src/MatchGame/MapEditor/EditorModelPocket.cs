/*
 * Serializable editor model of a pocket: pieces, postion array, type.
 */
using System;
using UnityEngine;

namespace MatchGame.MapEditor
{
	[Serializable]
	public class EditorModelPocket
	{
		public EditorModelPieceItem[] pieces;
		public int[] postion;
		public int type;
	}
}
