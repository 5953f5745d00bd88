/*
 * Reads the current Unix time in milliseconds every frame and polls the S key.
 */
using UnityEngine;
using Org.BouncyCastle.Utilities.Date;
using BestHTTP;
using ClientCore;

public class TestRequest : MonoBehaviour 
{
	private HTTPRequest _restQ = null;
	private BaseGameRequest _req = null;

	
	// Use this for initialization
	void Start () 
	{
	
	}

	void SendTest()
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		long log = DateTimeUtilities.CurrentUnixMs ();
		if(Input.GetKeyDown(KeyCode.S))
		{
		}
	}
}
