/*
 * Base for animated characters that move either along a spline path or by tweening straight to a
 * point, and report arrival through a callback. Subclasses must assign anim and Smove (in Awake)
 * and choose which animator state SetWalk and SetAnim select.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class AbstractCharactor : MonoBehaviour
{
    protected Animator anim;

    protected SWS.splineMove Smove;


    public abstract void SetWalk();

    public abstract void SetAnim(int value);

	public void MoveToPath(SWS.PathManager path, Action callback)
	{
        Smove.pathContainer = path;
        InitWayPointEvent();

        // Only the last waypoint's event carries the callback, so it fires once on arrival; the
        // path needs at least one waypoint.
        UnityEvent events = Smove.events[Smove.pathContainer.GetWaypointCount() - 1];
        events.RemoveAllListeners();
        events.AddListener(() => {
            if (callback != null)
			    callback();
		});
        SetWalk();
        Smove.StartMove();
    }

    public void MoveTo(Vector3 v3, float rotateTime, Action callback)
	{
        var vec = v3 - this.gameObject.transform.position;
        var rot = Quaternion.LookRotation(vec);
		LeanTween.rotate(this.gameObject, rot.eulerAngles, rotateTime);
		SetWalk();
        // The duration is distance / 1.2, a steady 1.2 units per second: a target 6 units away
        // takes 5 seconds.
        LeanTween.move(this.gameObject, v3, vec.magnitude / 1.2f).setOnComplete(() => {
            if (callback != null)
                callback();
        });
    }

    public void RotateTo(Vector3 v3, float rotateTime, Action callback = null)
	{
        LeanTween.rotate(this.gameObject, v3, rotateTime).setOnComplete(() => {
            if (callback != null)
                callback();
		});
    }

    protected void InitWayPointEvent() 
    {
        Smove.events.Clear();
        for (int i = 0; i < Smove.pathContainer.waypoints.Length; i++)
        {
            Smove.events.Add(new UnityEvent());
        }
	}

    public IEnumerator wait(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        action();
    }

}
