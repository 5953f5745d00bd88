/*
 * Turns pointer presses on a map object into clicks and hold reports for subclasses. Awake hooks
 * pointer down and up and camera drags, Start registers the object with MapObjectManager, and
 * OnHoldPress fires only when outside code calls Step. _startPressTime holds the press start time
 * while a press is in progress, -2 after a release or cancel (Step then reports OnHoldPress(-1)
 * once), and -1 when idle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SharpCore.Diagnostics;
using SharpCore.Messaging;
using System;

public class MapObject : MonoBehaviour {
	//配置表id
	public int cfgId;
	//是否暂停
	protected bool _pause = false;
	//实例id
	public int instanceId;
	//长按开始的时间，当为负的时候表示不长按(-1表示不长按，-2表示取消长按）
	float _startPressTime = 0f;
	
	protected virtual void Awake()
	{
		EventTriggerListenner listenner = EventTriggerListenner.Get(gameObject);
		listenner.onDown = OnPointerDown;
		listenner.onUp = OnPointerUp;

		Messenger.Default.Subscribe<MapCamera>(MapCamera.DragStartEvent, OnCameraDragAndScaleEvent);
	}

	void OnCameraDragAndScaleEvent(MapCamera message)
	{
		CancelLongPress();
	}

	protected virtual void Start () 
	{
        Debug.LogFormat("Add MapObject:{0},{1}", this.cfgId, this.instanceId);
		MapObjectManager.instance.AddObject(this);
	}
	protected virtual void Destroy()
	{
		MapObjectManager.instance.RemoveObject(this, false);
	}

	void OnPointerDown(GameObject obj)
	{
		_startPressTime = Time.unscaledTime;
	}

	void OnPointerUp(GameObject obj)
	{
        // A camera drag sets the value to -2 first, so lifting the finger after a drag gives no
        // click.
        if (_startPressTime > 0)
        {
            if (!_pause)
            {
                Click();
            }
            _startPressTime = -2;
        }
	}

	protected virtual void OnHoldPress(float holdTime)
	{
		
	}

	void Click()
	{
		OnClick();
	}

	protected virtual void OnClick()
	{

	}

	void CancelLongPress()
	{
		if(_startPressTime > 0)
		{
			_startPressTime = -2;
		}
	}

	public void Step()
	{
		if(_startPressTime == -2f)
		{
			//当不确定是短按还是长按时需要触发短按
			OnHoldPress(-1);
			_startPressTime = -1;
		}
		else if(_startPressTime > 0)
		{
			//长按中
			float now = Time.unscaledTime;
			float pressTime = (now - _startPressTime);
			// For example, with a press at 10.0, a Step at 10.1 does nothing and a Step at 10.3
			// calls OnHoldPress(0.3).
			if(pressTime > 0.2f)
			{
				OnHoldPress(now - _startPressTime);
			}
		}
	}
}
