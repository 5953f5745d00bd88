/*
 * A poolable callback holder with one stored value of each type: int, float, string and object.
 * Trigger calls every callback that is set, giving the int, float, string and object callbacks the
 * matching stored value. Clear resets all values and callbacks so a pooled instance can be reused
 * without carrying stale data. PoolIndex is storage that the pool reads and writes.
 */
using System;
using SharpCore.Collections;

/// <summary>
/// 事件触发器（对象池），在Update帧上触发事件回调
/// </summary>
public class FrameTrigger : IPoolable
{
    #region 【通用属性】

    /// <summary>
    /// 整形数据
    /// </summary>
    public int intVal = 0;
    /// <summary>
    /// 浮点数据
    /// </summary>
    public float floatVal = 0;
    /// <summary>
    /// 字符数据
    /// </summary>
    public string strVal = null;
    /// <summary>
    /// 对象数据
    /// </summary>
    public object objValue = null;

    #endregion

    #region 【事件】

    /// <summary>
    /// 触发事件回调
    /// </summary>
    public Action onTrigger;
    /// <summary>
    /// 触发事件回调，并且传递整形值
    /// </summary>
    public Action<int> onTriggerInt;
    /// <summary>
    /// 触发事件回调，并且传递浮点值
    /// </summary>
    public Action<float> onTriggerFloat;
    /// <summary>
    /// 触发事件回调，并且传递字符值
    /// </summary>
    public Action<string> onTriggerString;
    /// <summary>
    /// 触发事件回调，并且传递对象值
    /// </summary>
    public Action<object> onTriggerObject;

    #endregion


    /// <summary>
    /// 触发
    /// </summary>
    public void Trigger()
    {
        // Fires in a fixed order: plain, int, float, string, object. Several callbacks may be set
        // at once, and all of them fire in the same call.
        if (null != onTrigger)
        {
            onTrigger();
        }
        if (null != onTriggerInt)
        {
            onTriggerInt(intVal);
        }
        if (null != onTriggerFloat)
        {
            onTriggerFloat(floatVal);
        }
        if (null != onTriggerString)
        {
            onTriggerString(strVal);
        }
        if (null != onTriggerObject)
        {
            onTriggerObject(objValue);
        }
    }

    /// <summary>
    /// 清理
    /// </summary>
    public void Clear()
    {
        // Resets the fields to their declared defaults; releasing the callbacks also drops the
        // objects they capture.
        intVal = 0;
        floatVal = 0;
        strVal = null;
        objValue = null;
        onTrigger = null;
        onTriggerInt = null;
        onTriggerFloat = null;
        onTriggerString = null;
        onTriggerObject = null;
    }

    //=====================【实现池接口】===========================
    #region IPoolable Member

    public int PoolIndex
    {
        // Not reset by Clear; the pool itself owns this value.
        get;
        set;
    }

    #endregion
}
