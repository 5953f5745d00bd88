/*
 * Moves characters by assigning a SWS spline path to a splineMove, or by LeanTween position and
 * rotation tweens, and runs optional callbacks when the motion starts and when it finishes.
 * MoveToPath calls InitWayPointEvent to size the splineMove event list to the new path before it
 * hooks the last waypoint.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using SWS;

public class CharactorMove : MonoBehaviour {
	/// <summary>
	/// 施加路径移动
	/// </summary>
	/// <param name="Smove"> 移动的角色 </param>
	/// <param name="path"> 需要移动的路径 </param>	
	public static void MoveToPath(splineMove Smove, PathManager path , Action walkaction = null , Action callback = null)
	{
		// The path must be assigned before InitWayPointEvent, which reads its waypoint count.
		Smove.pathContainer = path;

		InitWayPointEvent(Smove);

        // The final waypoint's event fires when the walker reaches the end of the path, so the
        // completion callback goes there; the null check lets callers omit it.
        UnityEvent endevent = Smove.events[Smove.pathContainer.GetWaypointCount() - 1];

        endevent.RemoveAllListeners();

        endevent.AddListener(() => { if (callback != null) callback(); });

        if(walkaction != null)
		    walkaction();

        Smove.StartMove();
    }
	/// <summary>
	/// 移动至指定坐标
	/// </summary>
	/// <param name="moveObj"> 移动的角色 </param>
	/// <param name="moveToPos"> 移动至的坐标 </param>
	public static void MoveTo(GameObject moveObj, Vector3 moveToPos, float rotateTime, Action walkaction = null , Action callback = null)
	{
        Vector3 direction = moveToPos - moveObj.transform.position;

        Quaternion newRo = Quaternion.LookRotation(direction);

        LeanTween.rotate(moveObj, newRo.eulerAngles, rotateTime);

        if (walkaction != null)
			walkaction();

        // The duration is the distance divided by 1.2, a constant speed of 1.2 units per second: a
        // target 6 units away takes 5 seconds. The rotate tween runs at the same time as the move,
        // not before it.
        LeanTween.move(moveObj, moveToPos, direction.magnitude / 1.2f).setOnComplete(callback);
    }

    public static void RotateTo(GameObject obj , Vector3 rotateTo , float rotateTime , Action callback = null)
	{
		LeanTween.rotate(obj, rotateTo, rotateTime).setOnComplete(callback);
	}

	public static void InitWayPointEvent(splineMove Smove)
	{
		// Clears the list and rebuilds one empty UnityEvent per waypoint, which drops every
		// listener from the previous path; a 5-waypoint path yields events 0 to 4.
		Smove.events.Clear();
		for (int i = 0; i < Smove.pathContainer.waypoints.Length; i++)
		{
			Smove.events.Add(new UnityEvent());
		}
	}
}
