/*
 * Holds one hidden group's corner points and piece count.
 */
using System.Collections.Generic;

namespace ClientCore
{
	public class HiddenType
	{
		public List<Point> list;

		public int count { get; set; }

		public int type { get; set; }
	}
}
