/*
 * Serializable editor model of one piece layer as rows.
 */
using System;
using UnityEngine;

namespace MatchGame.MapEditor
{
	[Serializable]
	public class EditorModelPieceLayer
	{
		public EditorModelPieceRow[] row;
	}
}
