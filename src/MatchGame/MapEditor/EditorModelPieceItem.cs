/*
 * Serializable level-editor record pairing a piece with a count and a pet id.
 */
using System;
using UnityEngine;

namespace MatchGame.MapEditor
{
	[Serializable]
	public class EditorModelPieceItem
	{
		public int count;

		public int pet_id;

		public int piece;

		public string bombCount;

		public EditorModelPieceItem()
		{
		}

		/// <summary>
		/// bombCount is not set here and stays null.
		/// </summary>
		public EditorModelPieceItem(int _id, int _piece, int _count)
		{
			this.pet_id = _id;
			this.piece = _piece;
			this.count = _count;
		}
	}
}
