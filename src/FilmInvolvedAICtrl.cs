/*
 * Collects start and stop callbacks behind one scene-wide instance and runs them as an on/off
 * pair. Callers register with AddEvent, ExecuteStartEvent runs the start callbacks after five
 * seconds, and ExecuteStopEvent cancels a pending start and runs the stop callbacks. The isStop
 * flag ignores repeated calls until the opposite one arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FilmInvolvedAICtrl : MonoBehaviour
{
    public static FilmInvolvedAICtrl instance;
    /// <summary>
    /// Starts true, so the first start call proceeds and an early stop call does nothing.
    /// </summary>
    bool isStop = true;
    void Awake()
    {
        instance = this;
    }

    void Start()
    {

    }

    public void AddEvent(Action start, Action stop = null)
    {
        StartAI += start;
        StopAI += stop;
    }

    public void ExecuteStartEvent()
    {
        if (isStop)
        {
            isStop = false;

            if (StartAI != null)
            {
                StartCoroutine(startai());
            }
        }
    }

    public void ExecuteStopEvent()
    {
        if (!isStop)
        {
            isStop = true;

            // Cancels a start still in its five-second wait, so its callbacks never run.
            StopAllCoroutines();

            if (StopAI != null && StopAI.GetInvocationList().Length > 0)
            {
                foreach (Action item in StopAI.GetInvocationList())
                {
                    // Each stop callback runs on its own; one that throws is unregistered and the
                    // rest still run.
                    try
                    {
                        item();
                    }
                    catch
                    {
                        StopAI -= item;
                    }
                }
            }
        }
    }

    public void RemoveEvent(Action start = null, Action stop = null)
    {
        if (start != null)
        {
            StartAI -= start;
        }

        if (stop != null)
        {
            StopAI -= stop;
        }

    }

    IEnumerator startai()
    {
        yield return new WaitForSeconds(5f);
        if (StartAI != null)
        {
            StartAI();
        }
    }

    void OnDisable()
    {
        Destroy(this);
    }
	event Action StartAI;
    event Action StopAI;
}
