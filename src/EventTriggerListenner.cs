/*
 * A component that turns pointer click, down and up events into optional delegates, each called
 * with this GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerListenner : EventTrigger {
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onUp;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;

    #region

    /// <summary>
    /// Each handler ignores the event data and does nothing while its delegate is null.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null) onDown(gameObject);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null) onUp(gameObject);
    }

    /// <summary>
    /// Returns the listener already on the object, or adds one, so each object has at most one
    /// listener.
    /// </summary>
    static public EventTriggerListenner Get(GameObject go)
    {
        EventTriggerListenner listener = go.GetComponent<EventTriggerListenner>();
        if (listener == null) listener = go.AddComponent<EventTriggerListenner>();
        return listener;
    }
    #endregion


}
