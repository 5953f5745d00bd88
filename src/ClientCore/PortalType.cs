/*
 * Pairs a portal's entry and exit cells with a hidden flag.
 */
using UnityEngine;

namespace ClientCore
{
	public class PortalType
	{
		public bool isHidden { get; set; }
		public Vector2 portal_in { get; set; }
		public Vector2 portal_out { get; set; }

		public PortalType()
		{
		}
	}
}
