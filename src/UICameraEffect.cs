/*
 * Lifts chosen UI objects above a blurred backdrop: their layers move to 15, they are parented
 * under the highLightCanvas-tagged object, and the highLightCamera-tagged camera is enabled. Each
 * blurred Show records its objects as a group; only the newest group stays on layer 15, and older
 * groups drop to layer 5. Hide removes a group and re-lifts the new last one; when no group
 * remains it schedules the blur off at end of frame, and a Show in that same frame cancels it.
 * Enabling adds a PreBlurOnce to the camera, deferred while UILoader.current exists.
 */
using UnityEngine;
using LogUtil;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// UI模糊效果处理
/// </summary>
public class UICameraEffect : MonoBehaviour
{
    /// <summary>
    /// Objects lifted together; the stored array is what Equal compares when Hide looks the group
    /// up.
    /// </summary>
    public class UIEffectObject
    {
        private GameObject[] gObjects;

        public GameObject[] GObjects
        {
            get { return gObjects; }
        }

        /// <summary>
        /// 初始化UI物体
        /// </summary>
        /// <param name="targetLayer">目标Layer</param>
        /// <param name="gos"></param>
        /// <returns></returns>
        public UIEffectObject Init(int targetLayer, params GameObject[] gos)
        {
            gObjects = gos;
            for (int i = 0; i < gos.Length; i++)
            {
                if (gos[i] != null)
                {
                    //当前设置会包含孩子空物体
                    SetLayer(gos[i], targetLayer);
                }
            }
            return this;
        }
        /// <summary>
        /// Matches only when lengths are equal and the same objects sit at the same positions, so
        /// order counts; a position that is null on both sides counts as matching.
        /// </summary>
        public bool Equal(params GameObject[] gos)
        {
            if (gos.Length != gObjects.Length)
            {
                return false;
            }
            for (int i = 0; i < gos.Length; i++)
            {
                if (gos[i] != null || gObjects[i] != null)
                {
                    //当前设置会包含孩子空物体
                    if (!object.Equals(gos[i], gObjects[i]))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        public void Reset()
        {
            for (int i = 0; i < gObjects.Length; i++)
            {
                if (gObjects[i] != null)
                {
                    //当前设置会包含孩子空物体
                    SetLayer(gObjects[i], 5);
                }
            }
        }
        /// <summary>
        /// 设置UI的Layer
        /// </summary>
        /// <param name="go"></param>
        /// <param name="layer"></param>
        /// <param name="includeChild">是否同时修改孩子的</param>
        private static void SetLayer(GameObject go, int layer, bool includeChild = true)
        {
            // With children, walks every Transform, including inactive ones and the root, but
            // retags only those now on layer 5 or 15. A child on layer 8 keeps it while its
            // layer-5 siblings move. Without children only the root is set, whatever its layer.
            if (includeChild)
            {
                Transform[] all = go.GetComponentsInChildren<Transform>(true);
                for (int i = 0, imax = all.Length; i < imax; ++i)
                {
                    Transform t = all[i];
                    if (t.gameObject.layer == 5 || t.gameObject.layer == 15)
                        t.gameObject.layer = layer;
                }
            }
            else
            {
                go.layer = layer;
            }
        }

        /// <summary>
        /// 批量设置Layer（包含孩子物体）
        /// </summary>
        /// <param name="targetLayer"></param>
        /// <param name="gos"></param>
        public static void SetLayer(int targetLayer, params GameObject[] gos)
        {
            for (int i = 0; i < gos.Length; i++)
            {
                if (gos[i] != null)
                {
                    //当前设置会包含孩子空物体
                    SetLayer(gos[i], targetLayer);
                }
            }
        }
    }
    public Camera hlCamera;
    private bool isStart = false;
    /// <summary>
    /// Lifted groups in Show order; the last one is the top group kept on layer 15. The list is
    /// created by Init.
    /// </summary>
    private List<UIEffectObject> list;
    private Camera mainCamera;
    /// <summary>
    /// Set while an end-of-frame hide is pending; Show and Clear reset it to cancel that hide.
    /// </summary>
    private bool nextFrameHideBlur = false;
    public static GameObject parent;
    private bool tweenBlur = false;
    /// <summary>
    /// Set when enabling happens while UILoader.current exists; Update then adds the blur once
    /// UILoader.current is null.
    /// </summary>
    private bool waitLoadEndBlur;
    private static UICameraEffect hlObject;
    public static bool IsCreate
    {
        get { return hlObject != null; }
    }

    public Camera MainCamera
    {
        get
        {
            if (mainCamera == null)
            {
                mainCamera = Camera.main;
            }
            return mainCamera;
        }
        set
        {
            mainCamera = value;
        }
    }

    /// <summary>
    /// First access adds this component to the highLightCamera-tagged object, or returns null if
    /// there is none, and caches the highLightCanvas object as parent. list stays null until Init,
    /// which Show calls.
    /// </summary>
    public static UICameraEffect Singleton
    {
        get
        {
            if (hlObject == null)
            {
                GameObject go = GameObject.FindWithTag("highLightCamera") as GameObject;
                if (go != null)
                {
                    hlObject = go.AddComponent<UICameraEffect>();
                    hlObject.name = hlObject.GetType().Name;
                }
            }
            if (parent == null)
            {
                parent = GameObject.FindWithTag("highLightCanvas") as GameObject;
            }
            return hlObject;
        }
    }

    private void ActiveBlur(bool bActive)
    {
        hlCamera.enabled = bActive;
        this.enabled = bActive;
    }
    /// <summary>
    /// The deferred path runs only while enabled and finishes at end of frame; the immediate path
    /// switches the blur off and deactivates the camera object at once.
    /// </summary>
    private void DelayHide(bool immediate = false)
    {
        if (immediate == false)
        {
            if (this.enabled)
            {
                StartCoroutine(SyncHide());
            }
        }
        else
        {
            ActiveBlur(false);
            ShowEffect(false);
        }
    }
    private UIEffectObject CheckEffectObject(params GameObject[] gos)
    {
        for (int i = 0, imax = list.Count; i < imax; i++)
        {
            if (list[i].Equal(gos))
            {
                return list[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 清理当前UIObject队列
    /// </summary>
    public void Clear()
    {
        // Acts only when the list exists and this component is enabled: every group returns to
        // layer 5, the list empties, the blur is switched on and any pending hide is cancelled.
        if (list != null && this.enabled)
        {
            for (int i = 0, imax = list.Count; i < imax; i++)
            {
                list[i].Reset();
            }
            list.Clear();
            ActiveBlur(true);
            ShowEffect(true);
            nextFrameHideBlur = false;
        }
    }
    private UIEffectObject GetEffectObject()
    {
        UIEffectObject obj = new UIEffectObject();
        list.Add(obj);
        return obj;
    }
    /// <summary>
    /// Needs list, so Show or Init must run first. With showBlur false, the objects drop to layer 5
    /// while groups remain; with no groups left, the blur is hidden instead.
    /// </summary>
    public void Hide(bool showBlur, bool immediate, params GameObject[] gameObjects)
    {
        if (!showBlur)
        {
            if (list.Count > 0)
            {
                UIEffectObject.SetLayer(5, gameObjects);
            }
            else
            {
                DelayHide(immediate);
            }
        }
        else
        {
            UIEffectObject obj = CheckEffectObject(gameObjects);

            if (obj != null)
            {
                obj.Reset();
                list.Remove(obj);
                if (list.Count <= 0)
                    DelayHide(immediate);
            }

            // Example: with groups A, B, C, hiding C removes it and re-lifts B, which Show had
            // dropped to layer 5 when C came.
            if (list.Count > 0)
            {
                UIEffectObject tempObj = list[list.Count - 1];
                tempObj.Init(15, tempObj.GObjects);

            }
            if (list.Count == 0)
                DelayHide(immediate);

            foreach (GameObject go in gameObjects)
            {
                go.transform.SetParent(WindowRoot.current.transform);
            }
        }
    }
    /// <summary>
    /// Runs once, guarded by isStart, and needs Singleton to have set hlObject and parent. It
    /// places the camera 10 depth units above MainCamera and keeps parent across scene loads.
    /// </summary>
    public void Init()
    {
        if (!isStart)
        {
            isStart = true;
            list = new List<UIEffectObject>();
            hlCamera = hlObject.gameObject.GetComponent<Camera>();
            hlCamera.depth = MainCamera.depth + 10f;
            hlCamera.transform.localScale = Vector3.one;
            if (isActiveAndEnabled)
            {
                OnEnable();
            }
            DontDestroyOnLoad(parent);
            ActiveBlur(true);
            ShowEffect(true);
        }
    }

    public bool IsBulrEnable()
    {
        if (hlObject == null || list == null) return false;
        return hlObject.isActiveAndEnabled && list.Count > 0;
    }
    private void OnDestroy()
    {
        hlObject = null;
    }
    /// <summary>
    /// Removes every PreBlurOnce on the camera and returns all groups to layer 5, while keeping
    /// them in the list.
    /// </summary>
    private void OnDisable()
    {
        if (hlCamera != null)
        {
            PreBlurOnce[] blurs = hlCamera.gameObject.GetComponents<PreBlurOnce>();
            for (int i = 0; i < blurs.Length; i++)
            {
                Destroy(blurs[i]);
            }
        }
        for (int i = 0; list != null && i < list.Count; i++)
        {
            list[i].Reset();
        }
    }
    private void OnEnable()
    {
        if (UILoader.current != null)
        {
            waitLoadEndBlur = true;
        }
        else
        {
            OnShowBulr();
        }
    }
    private void OnShowBulr()
    {
        if (hlCamera != null)
        {
            var blur = hlCamera.gameObject.AddComponent<PreBlurOnce>();
            blur.TweenBlur = this.tweenBlur;
        }
    }
    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="showBlur"></param>
    public void Show(bool showBlur, bool immediate, params GameObject[] gameObjects)
    {
        if (!isStart)
        {
            Init();
        }
        // With showBlur false the objects only get a layer, 15 if any group is lifted and 5
        // otherwise, and no group is recorded.
        if (!showBlur)
        {
            int targetLayer = list.Count > 0 ? 15 : 5;
            UIEffectObject.SetLayer(targetLayer, gameObjects);
            return;
        }
        else
        {
            // Every earlier group drops to layer 5 first, so only this call's group ends up on
            // layer 15.
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].Reset();
                }
            }

            var obj = CheckEffectObject(gameObjects);
            if (obj == null)
            {
                GetEffectObject().Init(15, gameObjects);
            }
            else
            {
                obj.Init(15, gameObjects);
            }

            if (showBlur)
            {
                //屏蔽的物体都可以fix到canvas下不受蒙层影响
                foreach (GameObject go in gameObjects)
                {
                    go.transform.SetParent(parent.transform);
                }
                // A hide scheduled earlier in this frame is cancelled instead of the blur being
                // restarted.
                if (nextFrameHideBlur)
                {
                    nextFrameHideBlur = false;
                }
                else
                {
                    tweenBlur = !immediate;
                    ActiveBlur(true);
                    ShowEffect(true);
                }
            }
        }
    }
    private void ShowEffect(bool enable)
    {
        if (hlCamera != null)
        {
            hlCamera.gameObject.SetActive(enable);

        }
    }
    /// <summary>
    /// Hides only if nothing cleared the flag by end of frame. It turns off the camera component
    /// and this behaviour but leaves the camera object active.
    /// </summary>
    private IEnumerator SyncHide()
    {
        nextFrameHideBlur = true;
        yield return new WaitForEndOfFrame();
        if (nextFrameHideBlur)
        {
            ActiveBlur(false);
            ShowEffect(true);
            nextFrameHideBlur = false;
        }
    }
    private void Update()
    {
        if (waitLoadEndBlur && UILoader.current == null)
        {
            waitLoadEndBlur = false;
            OnShowBulr();
        }
    }
}
