/*
 * Describes a spawn port: its type code, queued piece IDs with matching counts, and position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
	public class PortType
	{
		public int type { get; set; }
		public List<int> pieces { get; set; }
		public List<int> counts { get; set; }
		public Vector2 position { get; set; }

		public PortType() 
		{
		}
	}
}
