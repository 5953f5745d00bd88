/*
 * Key C completes the current grid target through GridManager, and EnterLevel asks the Scene
 * singleton to enter scene 3, 1.
 */
using UnityEngine;
using ClientCore;


public class TestLevel : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Renderer _rndr = GetComponent<Renderer>();

		Material material = _rndr.material;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.C))
		{
			// Needs GridManager.instance and its targetManager to exist already, so C only works
			// inside a running level.
			ClientCore.GridManager.instance.targetManager.CompleteTarget();
		}
	}

	public void EnterLevel()
	{
		TSingleton<Scene>.Singleton.EnterScene(3,1);
	}
}
