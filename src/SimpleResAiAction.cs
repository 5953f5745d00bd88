/*
 * Drives one character along its spline path. AiMovement starts the walk and chains waypoint
 * events that pause, turn and switch the PlayerAi animation value, with coroutines resuming after
 * five-second holds. AIAction continues the route from a later stop. The end-of-path event removes
 * the character and decrements the shared SimpleResCount. OnDisable clears coroutines and all
 * waypoint listeners, so a reactivated character can rerun AiMovement without stacked handlers.
 */
using ClientCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SimpleResAiAction : MonoBehaviour
{
    public SWS.splineMove Smove;
    private Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Start()
    {
    }

    public void AiMovement()
    {
        // Read up front so the end-of-path handler can remove this object by id.
        int objID = this.GetComponent<MapObject>().instanceId;

        //获取所有事件列表
        List<UnityEvent> events = Smove.events;

        Smove.timeValue = SWS.splineMove.TimeValue.speed;
        anim.SetBool("PlayerWalk", true);
        Smove.StartMove();

        // Waypoint 9 is mapped to its event slot. Reaching it pauses the walk, faces 0°, sets
        // PlayerAi 1 and schedules SecondMove.
        int firstPoint = Smove.pathContainer.GetWaypointIndex(9);
        //获取当前的事件
        UnityEvent firstEvent = events[firstPoint];
        firstEvent.AddListener(delegate
        {
            Smove.Pause(0);
            this.transform.rotation = Quaternion.Euler(0, 0, 0);
            anim.SetBool("PlayerWalk", false);
            anim.SetInteger("PlayerAi", 1);
            StartCoroutine(SecondMove());
        });
        int endPoint = Smove.pathContainer.GetWaypointCount() - 1;
        //获取当前的事件
        UnityEvent endEvent = events[endPoint];
        // Only the end event is cleared here; older listeners on the other waypoint events are
        // dropped by OnDisable.
        endEvent.RemoveAllListeners();

        endEvent.AddListener(delegate
        {
            // Drops the end event entry and removes the character. When SimpleResCount reaches 0,
            // the group is marked idle so StartAI may run it again.
            events.RemoveAt(endPoint);
            MapObjectManager.instance.RemoveObject(MapObjectManager.instance.GetMapObject(objID), false);            
            TSingleton<GoodsManager>.Singleton.SimpleResCount--;
            if(TSingleton<GoodsManager>.Singleton.SimpleResCount == 0)
            {
                TSingleton<GoodsManager>.Singleton.isInSimplePlayerActionAi = false;
            }
        });
    }

    IEnumerator SecondMove()
    {      
        // After a five-second stop, resumes facing -90° and arms waypoint 15. There the character
        // pauses, switches to PlayerAi 2 and starts EatAction.
        yield return new WaitForSeconds(5f);
        List<UnityEvent> events = Smove.events;

        Smove.Resume();
        this.transform.rotation = Quaternion.Euler(0, -90f, 0);
        anim.SetBool("PlayerWalk", true);
        anim.SetInteger("PlayerAi",-1);
        int secondPoint = Smove.pathContainer.GetWaypointIndex(15);
        UnityEvent secondEvent = events[secondPoint];
        secondEvent.AddListener(delegate
        {
            Smove.Pause(0);
            anim.SetBool("PlayerWalk", false);
            anim.SetInteger("PlayerAi", 2);
            StartCoroutine(EatAction());
        });
    }

    /// <summary>
    /// Resumes the paused path facing 90° and arms waypoint 22. There the character pauses in
    /// PlayerAi 1 and WalkAction restarts it five seconds later. If this is instance 21, the food
    /// is also cleared.
    /// </summary>
    public void AIAction()
    {
        Debug.LogError(GetComponent<SimpleResAiAction>().transform);
        List<UnityEvent> events = Smove.events;

        Smove.Resume();
        anim.SetInteger("PlayerAi", -1);
        this.transform.rotation = Quaternion.Euler(0, 90f, 0);
        anim.SetBool("PlayerWalk", true);

        int firstPoint = Smove.pathContainer.GetWaypointIndex(22);
        UnityEvent firstEvent = events[firstPoint];
        firstEvent.AddListener(delegate
        {
            Smove.Pause(0);
            this.transform.rotation = Quaternion.Euler(0, 0, 0);
            anim.SetBool("PlayerWalk", false);
            anim.SetInteger("PlayerAi", 1);
            StartCoroutine(WalkAction());
            if(GetComponent<MapObject>().instanceId == 21)
            {
                SimpleResAiProduce.instance.RemoveFood();
            }
        });
    }

    IEnumerator EatAction()
    {
        yield return new WaitForSeconds(5f);
        anim.SetInteger("PlayerAi", -1);
        anim.SetInteger("PlayerAi", 3);
        // Only instance 21 spawns the shared food set, so it appears once rather than once per
        // character.
        if(GetComponent<MapObject>().instanceId == 21)
        {
            SimpleResAiProduce.instance.AppearFood();
        }
    }

    IEnumerator WalkAction()
    {
        yield return new WaitForSeconds(5f);
        anim.SetInteger("PlayerAi", -1);
        Smove.Resume();
        this.transform.rotation = Quaternion.Euler(0, 90, 0);
        anim.SetBool("PlayerWalk", true);
    }

    private void OnDisable()
    {
        // Also runs when SimpleResAiProduce.StopAI deactivates the character.
        StopAllCoroutines();
        foreach (UnityEvent e in Smove.events)
            e.RemoveAllListeners();
    }
}
