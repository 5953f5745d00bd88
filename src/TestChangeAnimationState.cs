/*
 * Drives the Animator's "state" integer from the keyboard: C applies stateIndex, and R re-enables
 * the animator and returns it to state 0.
 */
using UnityEngine;

public class TestChangeAnimationState : MonoBehaviour 
{
	public Animator curAnimator;
	public int stateIndex = 0;
	public float dropSpeed = 65f;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.C))
    	{
    		curAnimator.SetInteger("state",stateIndex);
    	}

    	if(Input.GetKeyDown(KeyCode.R))
    	{
    		// Sets enabled first, so R also revives an animator that something has switched off.
    		curAnimator.enabled = true;
    		curAnimator.SetInteger("state",0);
    	}
	}
}
