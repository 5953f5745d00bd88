/*
 * A plain data carrier: an index, an event name, a grid column and row, string parameters, and
 * lists of positions, pieces and effects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
	public class RianbowArg{
		public int index;
		public string eventName;
		public bool haveStream;
		public int column;
		public int row;
		public string[] param;
        public List<Vector2> list = new List<Vector2>();
        public List<BasePiece> piece = new List<BasePiece>();
        public List<GameObject> effect = new List<GameObject>();
	}
}
