/*
 * Key C sets the rainbow item count to 1, and CreateRainbow drives the main state machine into
 * rainbow preparation.
 */
using UnityEngine;
using ClientCore;

public class TestRainbow : MonoBehaviour 
{
	bool _lastLock = false;
	bool _start = false;
	// Use this for initialization
	void Start () 
	{

		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.C)) {
			TSingleton<ItemManager>.Singleton.rainbowCount = 1f;
		}
	}

	private void CreateRainbow(LogicMain logic)
	{
		// Only starts from the idle state.
		if(!(logic.GetFSM().CurrentState() is MainState_Idle))
		return;

		Debug.Log("create rainbow");
		_start = true;
		// The callback is set before the state change, so it is ready when preparation finishes
		// and the machine can return to idle.
		MainState_PrepareRainbow.instance.onCreated = () =>
		{
			logic.GetFSM().ChangeState(MainState_Idle.instance);
		};
		logic.GetFSM().ChangeState(MainState_PrepareRainbow.instance);
	}
}
