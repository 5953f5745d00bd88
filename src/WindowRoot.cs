/*
 * Sets up the UI root. Start keeps this root's parent and the found event system across scene
 * loads, and it hands LoadRoot to the UI manager. InitRoot creates the container for UI prefab
 * instances under this object, on its layer. The static current and _eventSystem let other code
 * reach the root and switch input on or off.
 */
using ClientCore;
using System;
using UnityEngine;

public class WindowRoot : WObject
{
    private static GameObject _eventSystem;
    public static WindowRoot current;
    public Transform LoadRoot;

    void Awake()
    {
        current = this;
    }

    public void InitRoot()
    {
        
        // The lookup by name means a later call, from this root or another, skips creation once
        // the container exists.
        if (GameObject.Find("_UIPrefabPoolInstance") == null)
        {
            // 1.创建UI预设体实例的容器，注意添加UI层
            GameObject poolManager = new GameObject("_UIPrefabPoolInstance");
            poolManager.transform.SetParent(this.transform);
            poolManager.transform.localScale = Vector3.one;
            ClientCore.ToolsFunctions.SetLayer(poolManager, this.gameObject.layer, true);
			
			
            ClientCore.PrefabPool.m_UIRootInstance = poolManager;
        }
    }


    void OnDestroy()
    {
        current = null;
    }

    public void SetEventSystemEnabled(bool bEnabled)
    {
        // Does nothing when Start found no event system.
        if (_eventSystem != null)
        {
            _eventSystem.SetActive(bEnabled);
        }
    }

    // Use this for initialization
    void Start()
    {
        current = this;
        UnityEngine.Object.DontDestroyOnLoad(transform.parent.gameObject);
        
        UIManager.Singleton.m_lRootTrans = LoadRoot;
        
        _eventSystem = RPrefab.Singleton.Find("Event");
        if (_eventSystem != null)
        {
            UnityEngine.Object.DontDestroyOnLoad(_eventSystem);
        }
        if (_eventSystem == null)
        {
            ClientCore.ToolsFunctions.LogError("can not find event system!");
        }
    }
}
