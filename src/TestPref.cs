/*
 * Each frame, stores the current Unix time in milliseconds as a float preference, reads it back,
 * and logs it cast to long beside long.MaxValue.
 */
using UnityEngine;
using Org.BouncyCastle.Utilities.Date;

public class TestPref : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		PlayerPrefs.SetFloat("TestPrefFloat",DateTimeUtilities.CurrentUnixMs());
		float value = PlayerPrefs.GetFloat("TestPrefFloat");

		Debug.Log("val:" + (long)value + ",max:" + long.MaxValue);
		float f = 1f;
		long v = (long)value;
	}
}
