/*
 * Returns the target's existing TimerBehaviour and adds one only when it is absent, so repeated
 * calls share a single component.
 */
using UnityEngine;

public class TimerManagerEx
{
    
    public static TimerBehaviour  GetTimer(GameObject target)
    {
        TimerBehaviour timer = target.GetComponent<TimerBehaviour>();
        if (timer == null)
        {
            timer = target.AddComponent<TimerBehaviour>();
        }
        return timer;
    }
}
