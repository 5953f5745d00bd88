/*
 * Inclusive rectangle of grid cells with helpers for its row and column counts.
 */
using UnityEngine;

public struct GridRange
{
	public int minX;

	public int minY;

	public int maxX;

	public int maxY;

	public int maxRowSpan
	{
		get
		{
			// Bounds are inclusive: minY 2 and maxY 4 give 3 rows.
			return this.maxY - this.minY + 1;
		}
	}

	public int maxColSpan
	{
		get
		{
			return this.maxX - this.minX + 1;
		}
	}

	public override string ToString()
	{
		return string.Format("minX;{0},minY:{1},maxX:{2},maxY:{3}", new object[]
		{
			this.minX,
			this.minY,
			this.maxX,
			this.maxY
		});
	}
}
