/*
 * Base component for UI objects that can be hidden either by deactivating their GameObject or by
 * moving them far away. The first call to SetActive or SetActiveForPosition runs Init, which marks
 * the object started and saves its current local position, so a later off-screen move can be
 * undone.
 */
using UnityEngine;

public class WObject : MonoBehaviour
{
    bool start = false;
    //UI位置，用来备份数降便于显示隐藏
    Vector3 position = Vector3.zero;
    public void Display(bool visible)
    {
        SetActive(visible);
    }
    /// <summary>
    /// Adds up local positions along the parent chain and ignores parent rotation and scale.
    /// </summary>
    public static Vector3 GetAbsPosition(Transform local)
    {
        Vector3 tmp = local.localPosition;
        Transform parent = local.parent;
        while (parent != null)
        {
            tmp += parent.localPosition;
            parent = parent.parent;
        }
        return tmp;
    }
    public virtual void Hide()
    {
        Display(false);
    }
    protected virtual void Init()
    {
        start = true;
        position = transform.localPosition;
    }
    protected bool IsStart()
    { return start; }
    public void SetActive(bool bActive)
    {
        if(!IsStart())
        {
            Init();
        }
        if (gameObject.activeSelf != bActive)
        {
            gameObject.SetActive(bActive);
        }
    }
    //位置隐藏控制
    public void SetActiveForPosition(bool bActive)
    {
        if (!IsStart())
        {
            Init();
        }
        // Hiding here keeps the GameObject active and parks it at a distant local position;
        // showing restores the position Init saved.
        if (!bActive)
        {
            transform.localPosition = new Vector3(32767, 32767, 32767);
        }
        else
        {
            transform.localPosition = position;
        }
    }
    public virtual void Show()
    {
        Display(true);
    }

    public bool activeInHierarchy
    {
        get { return gameObject.activeSelf && gameObject.activeInHierarchy; }
    }
}
