/*
 * Slides this object each frame by movHor on x and moveVec on y, looping x back to zero at endX.
 */
using UnityEngine;

public class TestAutoMove : MonoBehaviour 
{
	public float moveVec = 0f;
	public float movHor = 0.1f;
	public float endX = 10;
	// Use this for initialization
	void Start () 
	{
		// Needs a TrailRenderer on this object or a child.
		TrailRenderer trail = GetComponentInChildren<TrailRenderer>();
		trail.sortingOrder = 15;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 pos = transform.localPosition;

		pos += new Vector3(movHor,moveVec,0);
		// With movHor 0.1 and endX 10, x resets after about 100 frames.
		if(pos.x >= endX)
		{
			pos.x = 0;
		}

		transform.localPosition = pos;
	}
}
