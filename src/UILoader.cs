/*
 * Loading screen for scene changes. OnShow resets its flags, starts the dot animation, picks a
 * random tip and asks GameSceneManager to load the scene's table id. Update drives the scene
 * manager while visible and reveals the tip once the intro animation ends. On completion it
 * preloads bundles, activates the scene and closes. Hall scenes destroy the window after a delayed
 * UI preload. Game scenes destroy it from the close-sound coroutine.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using ClientCore;

public class UILoader : BaseWindow
{
    /// <summary>
    /// Points to the most recently awakened loader. It is cleared in OnLoadingEnd before the window
    /// is destroyed.
    /// </summary>
    public static UILoader current;

    private bool loadingEnd = false;

    public ClientVoidDelegate onLoadingEnd;

    [SerializeField]
    private Text loadText;

    private bool preloadObj = false;
    private bool preloadUI = false; 
    private bool callIsDone = false;
    private AsyncOperation check;

    bool isAniEnd = false;
    Animator animator;
    AnimatorStateInfo stateInfo;
    public RectTransform[] PicTips;
    public Text TipsText;

    int ran;

    string[] loadStr = { "Loading", "Loading.", "Loading..", "Loading..." };

    private GameSceneManager _gameSceneMgr;

    private bool isLoadingEnd = false;

    private void Awake()
    {
        current = this;
    }

    protected override void OnShow(params object[] param)
    {
        isLoadingEnd = false;
            loadingEnd = false;
            callIsDone = false;
            preloadObj = false;
            isAniEnd = false;

            StartCoroutine(LoadTextAni());

            animator = GetComponent<Animator>();
            for (int i = 0; i < PicTips.Length; i++)
            {
                PicTips[i].gameObject.SetActive(false);
            } 
            TipsText.gameObject.SetActive(false);
            loadText.gameObject.SetActive(false);
            // The int Random.Range excludes its upper bound, so 5 rows give ran 0–4. Table rows
            // are read 1-based, hence +1. The same ran indexes PicTips, which needs at least as
            // many entries as the table has rows.
            ran = UnityEngine.Random.Range(0, TSingleton<TableDB>.Singleton.LoadingTable.RowCount());
            TipsText.text = TSingleton<TableDB>.Singleton.LoadingTable[ran + 1].m_Text;

            _gameSceneMgr = context.GetService<GameSceneManager>();

            int fromSceneID = TSingleton<Scene>.Singleton.fromSceneID;
            int curSceneID = (int)TSingleton<Scene>.Singleton.SceneType;

            // True only when leaving scene id 3 for a different scene. The loader receives its
            // negation.
            var needUnload = fromSceneID == 3 && (curSceneID != fromSceneID);

            _gameSceneMgr.LoadScene(
                TSingleton<Scene>.Singleton.SceneTableID,
                OnLoadingProgress,
                OnLoadingCompleted,
                !needUnload);

            GSoundManager.instance.PlayAudio((int)GSoundManager.GAMESOUND.TRANS, 0);

            if (TSingleton<Scene>.Singleton.SceneType == SceneType.HALL)
                AdManager.instance.LoadInterstitial((int)AD_TYPE.CHAPTERBANNER);
    }


    private void OnLoadingProgress(float p)
    {
    }

    private void OnLoadingCompleted()
    {
        var curSceneType = TSingleton<Scene>.Singleton.SceneType;

        AssetBundleManager bundleManager = context.GetService<AssetBundleManager>();
        TSingleton<PrefabPoolManager>.Singleton.PreLoadEffect("E_LinePower_Fly", 3, EffectType.Common);

        // The callback runs after the scene type's bundles are preloaded. It activates the scene
        // before creating the background and switching sound, then closes, which triggers OnClose.
        bundleManager.PreLoadBundles((int)curSceneType, () =>
        {
            _gameSceneMgr.ActiveScene();

            if (curSceneType == SceneType.GAME)
            {
                GridManager.Instance().createManager.CreateBackground();
            }

            GSoundManager.instance.SwitchScene(curSceneType);

            TSingleton<Scene>.Singleton.OnLoadingEnd();

            Close();

            // Reads SceneType again rather than curSceneType. The game branch preloads objects
            // before UI, with initOther running between them.
            switch (TSingleton<Scene>.Singleton.SceneType)
            {
                case SceneType.GAME:
                    GSoundManager.instance.music.Stop();
                    TSingleton<Scene>.Singleton.PreLoadObject();
                    if (GridManager.Instance().createManager != null)
                        GridManager.Instance().createManager.initOther();
                    TSingleton<Scene>.Singleton.PreLoadUI();
                    break;
                case SceneType.HALL:
                    // The hall path finishes in the PreLoadUI coroutine, which destroys the
                    // window.
                    StartCoroutine(PreLoadUI());
                    break;
            }
        }, false);
    }

    IEnumerator PreLoadUI()
    {
        // Waits one second, then preloads UI and fades in before destroying the window.
        yield return new WaitForSeconds(1f);
        TSingleton<Scene>.Singleton.PreLoadUI();
        UIBlackScreen.FadeIn(null, false);
        OnLoadingEnd();
    }

    void Update()
    {
        if (!visible)
            return;

        // Drives the scene manager's Update every frame while the window is visible.
        _gameSceneMgr.Update();

        if (!isAniEnd)
        {
            stateInfo = animator.GetCurrentAnimatorStateInfo(0);

            // normalizedTime reaching 1 means the current state on layer 0 has played through
            // once. isAniEnd stops the reveal from repeating.
            if (stateInfo.normalizedTime >= 1.0f)
            {
                PicTips[ran].gameObject.SetActive(true);
                loadText.gameObject.SetActive(true);
                TipsText.gameObject.SetActive(true);
                isAniEnd = true;
            }
        }
    }

    private void OnLoadingEnd()
    {
        switch (TSingleton<Scene>.Singleton.SceneType)
        {
            case SceneType.GAME:
                break;
            case SceneType.HALL:
                break;
        }

        // The static reference is cleared before the window destroys its own GameObject by name.
        current = null;
        TSingleton<UIManager>.Singleton.DestroyWindow(this.gameObject.name, false);
    }

    protected override void OnClose()
    {
        base.OnClose();

        PicTips[ran].gameObject.SetActive(false);
        TipsText.gameObject.SetActive(false);
        loadText.gameObject.SetActive(false);
        // Hides the tip widgets, then after 0.3 s plays the close sound. In game scenes that
        // coroutine also destroys the window.
        StartCoroutine(waitForAudio());
    }

    IEnumerator waitForAudio()
    {
        yield return new WaitForSeconds(0.3f);
        GSoundManager.instance.PlayAudio((int)GSoundManager.GAMESOUND.CLOSE, 0);
        if (TSingleton<Scene>.Singleton.SceneType == SceneType.GAME)
            OnLoadingEnd();
    }

    protected override void OnHide()
    {
        base.OnHide();
    }

    private void OperationDone()
    {
        // Unused assets are unloaded one second later, while GC.Collect runs right away.
        StartCoroutine(UnloadUnused());

        TSingleton<Scene>.Singleton.OperationIsDone();

        GC.Collect();
    }

    IEnumerator UnloadUnused()
    {
        yield return new WaitForSeconds(1f);
        Resources.UnloadUnusedAssets();
    }

    protected override void OnDestroy()
    {
        // Stops the endless LoadTextAni loop and any pending delay coroutines before the base
        // teardown.
        StopAllCoroutines();
        base.OnDestroy();
    }

    IEnumerator LoadTextAni()
    {
        int i = 0;
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            // i % 4 cycles through the four strings, adding one dot every 0.2 s and wrapping back
            // to none.
            loadText.text = loadStr[i % 4];
            i++;
        }
    }
}
