/*
 * A mutable integer grid coordinate; the +, binary - and unary - operators return new Points, and
 * vector2 converts to a float Vector2.
 */
using UnityEngine;

namespace ClientCore
{
	public class Point
	{
		public Point (int _x, int _y)
		{
			x = _x;
			y = _y;
		}

		//addition 
		public static Point operator +(Point a, Point b) 
		{ 
			return new Point (a.x + b.x, a.y + b.y); 
		} 

		//subtraction 
		public static Point operator -(Point a, Point b) 
		{ 
			return new Point (a.x - b.x, a.y - b.y); 
		} 

		public static Point operator -(Point a) 
		{ 
			return new Point (-a.x, -a.y); 
		} 
		public override string ToString() 
		{ 
			return StringUtils.LinkText(x, ",", y); 
		} 

		/// <summary>
		/// Compares coordinates, so two separate Point objects at (2,3) count as equal.
		/// </summary>
		public static bool Equals (Point one, Point two)
		{
			return (one.x == two.x && one.y == two.y);
		}
		public int x { get; set; }
		public int y { get; set; }
		public  Vector2 vector2 {
			get {
				return  new Vector2((float)this.x, (float)this.y);
			}
		}

	}

}
