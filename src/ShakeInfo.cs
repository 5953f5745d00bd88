/*
 * Holds a shake's direction, magnitude and time; offset is the direction scaled by magnitude, with
 * z left at 0.
 */
using UnityEngine;

public struct ShakeInfo{
	public Vector2 direction;
	public float magnitude;
	public float time;

	public ShakeInfo (Vector2 dir, float time, float magnitude){
		this.direction = dir;
		this.time = time;
		this.magnitude = magnitude;
	}
	public Vector3 offset{
		get{
			float x = this.direction.x * this.magnitude;
			float y = this.direction.y * this.magnitude;
			return new Vector3(x, y, 0);
		}
	}
}
