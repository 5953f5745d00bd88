/*
 * MonoBehaviour whose OnClickPush reports the custom push statistic event.
 */
using UnityEngine;
using ClientCore;

public class AndroidCallback : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
	public void OnClickPush(){
		StatManager.instance.Event(StatEvent.Custom_Push);
	}
}
