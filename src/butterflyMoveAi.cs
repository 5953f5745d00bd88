/*
 * Flies a butterfly along randomly chosen paths. Start spawns ButterMove1 to ButterMoveN, one per
 * PathManagers slot. The coroutine waits 5 seconds, picks a path, turns the Butterfly animation on
 * and starts the spline. A listener on the last waypoint's event turns the animation off and
 * restarts the coroutine.
 */
using UnityEngine;
using System.Collections;
using SWS;
using ClientCore;
/// <summary>
/// 蝴蝶移动控制类
/// </summary>
public class ButterflyMoveAi : MonoBehaviour {

    public PathManager[] PathManagers;
	// Use this for initialization
	void Start () {
        for (int i = 0; i < PathManagers.Length; i++)
        {
            string sceneName = "ButterMove" + (i + 1);
            GameObject path = RPrefab.instance.Instantiate("Prefabs/PlayerMovePath/", sceneName, null);
            PathManagers[i] = path.GetComponent<PathManager>();
        }
	
		StartCoroutine(FlyAi());
	}

	private IEnumerator FlyAi()
	{
		yield return new WaitForSeconds(5);
        int index = Global.Srand.Next(0, PathManagers.Length);
        transform.GetComponent<splineMove>().pathContainer = PathManagers[index];
		transform.GetComponent<Animator>().SetBool("Butterfly", true);
		transform.GetComponent<splineMove>().StartMove ();
        int endPoint = transform.GetComponent<splineMove>().pathContainer.GetWaypointCount() - 1;
        System.Collections.Generic.List<UnityEngine.Events.UnityEvent> events = transform.GetComponent<splineMove>().events;
		UnityEngine.Events.UnityEvent myEvent = events[endPoint];
		// Clearing first leaves exactly one restart listener on the end waypoint's event for each
		// flight.
		myEvent.RemoveAllListeners();
		myEvent.AddListener(() => {
			transform.GetComponent<Animator>().SetBool("Butterfly", false);
			events.RemoveAt(endPoint);
			StartCoroutine(FlyAi());
		});
	}
}
