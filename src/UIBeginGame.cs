/*
 * Startup window that fetches resource bundles, loads tables and the main scene, and then starts a
 * login. OnShow either runs the Download coroutine or waits one second; both paths end in
 * OnDownloadCompleted. That method preloads bundles and calls EnterGame, which loads scene 2 and
 * animates the loading text. When loading completes, an existing Facebook session logs in straight
 * away; otherwise the login buttons are shown for ClickPlay or ClickFB. Both click handlers
 * register an ILoginService in the application context before calling Login.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;
using System.Collections;
using Loxodon.Framework.Services;
using Loxodon.Framework.Bundles;
using Loxodon.Framework.Asynchronous;
using Loxodon.Framework.Contexts;
using System.Collections.Generic;

public class UIBeginGame : BaseWindow
{
    public Button fbButton;
    public Button localButton;
    public Animator animator;
    public Image imageProgress;
    public const float CHECK_TIMER_MAX = 3f;
    public Text loadText;
    string[] loadStr = new string[] { "Loading", "Loading.", "Loading..", "Loading..." };
    public Action onBeforeBegin;

    private bool _loadedCg;

    public Image fbGoldImage;

    /// <summary>
    /// Empty in debug builds, so OnCreated creates no downloader and OnShow takes the delayed path.
    /// </summary>
    private string downloadUrl
    {
        get
        {
            if (Debug.isDebugBuild)
            {
                return string.Empty;
            }
            // Resource base URL, then "Android/", the resource version and a trailing slash.
            return VersionManager.instance.resourceUrl + "Android/" + VersionManager.instance.resourceVersion + "/";
        }
    }

    private IDownloader downloader;
    private bool downloading;

    #region

    private GameSceneManager _gameSceneMgr;
    private float _checkTimer;
    private FacebookLogin _facebookLogin;

    #endregion

    protected override void OnCreated()
    {
        base.OnCreated();
        _gameSceneMgr = context.GetService<GameSceneManager>();
        if (!String.IsNullOrEmpty(downloadUrl))
            downloader = new UnityWebDownloader(new Uri(downloadUrl), false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        animator = null;
        fbButton.image.sprite = null;
        localButton.image.sprite = null;
    }

    #region 游戏开始
    private bool _isLoading;
    private bool _isLoaded;
    private int _progress;

    private void EnterGame()
    {
        _checkTimer = CHECK_TIMER_MAX;
        StatManager.instance.FirstEvent(StatEvent.FirstStart_Loading);
        StatManager.instance.Event(StatEvent.Start_Loading);
        Debug.Log("每次进入游戏进行预加载视频和插屏广告");
        AdManager.instance.LoadAd(7);
        AdManager.instance.LoadInterstitial(14);
        // Scene index 2 loads with progress feeding imageProgress and completion running
        // OnLoadingCompleted.
        _gameSceneMgr.LoadScene(2,
            this.OnLoadingProgress,
            this.OnLoadingCompleted, true);
        // Rewrites loadText every 0.2 seconds until the coroutine is stopped, replacing any text
        // set elsewhere.
        StartCoroutine(LoadTextAni());
        _loadedCg = false;
    }

    void OnLoadingProgress(float p)
    {
        imageProgress.fillAmount = p;
    }
    void OnLoadingCompleted()
    {
        TSingleton<PrefabPoolManager>.Singleton.Init();
        TSingleton<PrefabPoolManager>.Singleton.PreLoadEffect("E_LinePower_Fly", 3, EffectType.Common);
        GSoundManager.instance.SwitchScene(SceneType.HALL);
        GSoundManager.instance.PlayMusic(SceneType.HALL, "bgm_main", true);
        StatManager.instance.FirstEvent(StatEvent.FirstEnd_Loading);
        StatManager.instance.Event(StatEvent.End_Loading);
        imageProgress.transform.parent.gameObject.SetActive(false);

        // An existing Facebook session logs in directly; otherwise animator state 1 shows the
        // buttons, the same state that ShowButton sets.
        if(FB.IsLoggedIn)
        {
            ClickFB();
        }
        else 
        {
            animator.SetInteger("state", 1);
        }
    }
    #endregion
    #region
    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        // downloader is null whenever downloadUrl was empty in OnCreated.
        if (downloader != null)
            StartCoroutine(Download());
        else
            StartCoroutine(DelayOnDwonloadCompleted());
    }

    IEnumerator Download()
    {

        downloading = true;

        try
        {

            // 下载Manifest文件
            IProgressResult<Progress, BundleManifest> manifestResult = downloader.DownloadManifest(BundleSetting.ManifestFilename);
            yield return manifestResult.WaitForDone();

            // Every failure path still calls OnDownloadCompleted, so startup goes on with the
            // bundles already available.
            if (manifestResult.Exception != null)
            {
                Debug.LogFormat("Downloads BundleManifest failure.Error:{0}", manifestResult.Exception);
                OnDownloadCompleted();
                yield break;
            }

            BundleManifest manifest = manifestResult.Result;

            // 获取需要下载的Bundle列表
            IProgressResult<float, List<BundleInfo>> bundlesResult = downloader.GetDownloadList(manifest);
            yield return bundlesResult.WaitForDone();

            List<BundleInfo> bundles = bundlesResult.Result;
            // A null or empty list also continues startup instead of stopping it.
            if (bundles == null || bundles.Count <= 0)
            {
                Debug.LogFormat("Please clear cache and remove StreamingAssets,try again.");
                OnDownloadCompleted();
                yield break;
            }

            // 下载Bundle
            IProgressResult<Progress, bool> downloadResult = downloader.DownloadBundles(bundles);
            downloadResult.Callbackable().OnProgressCallback(p =>
            {
                float completed = p.GetCompletedSize(UNIT.KB);
                float total = p.GetTotalSize(UNIT.KB);
                string str = string.Format("Downloading {0:F2}KB/{1:F2}KB {2:F3}KB/S", completed, total, p.GetSpeed(UNIT.KB));
                loadText.text = str;
                // For example, 512 KB of 2048 KB fills the bar to 0.25.
                imageProgress.fillAmount = completed / total;
                Debug.Log(str);
            });

            yield return downloadResult.WaitForDone();

            if (downloadResult.Exception != null)
            {
                Debug.LogFormat("Downloads AssetBundle failure.Error:{0}", downloadResult.Exception);
                OnDownloadCompleted();
                yield break;
            }

            OnDownloadCompleted();

            Debug.Log("OK");

        }
        finally
        {
            // Runs on every exit from the try block, including each yield break.
            downloading = false;
        }
    }

    IEnumerator LoadTextAni()
    {
        int i = 0;
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            // i % 4 cycles through the four strings, so i = 5 shows "Loading.".
            loadText.text = loadStr[i % 4];
            i++;
        }
    }

    void Update()
    {
        // Calls the scene manager's Update every frame; _gameSceneMgr comes from OnCreated.
        _gameSceneMgr.Update();
    }
    #endregion
    #region 进入游戏方式
    public void ClickPlay()
    {
        var context = Context.GetApplicationContext();
        // Any earlier login service is removed first, so the one registered below is the only
        // ILoginService.
        context.GetContainer().Unregister<ILoginService>();
        
        if (!FB.IsLoggedIn)
        {
            // 不用登陆FB的时候使用本地登录服务
            var ls = new LocalLogin();
            context.GetContainer().Register<ILoginService>(ls);
            ls.Login();
        }
        else
        {
            var facebook = new FacebookLogin();
            context.GetContainer().Register<ILoginService>(facebook);
            facebook.Login();
        }
        if(FilmInvolvedAICtrl.instance != null)
        {
            FilmInvolvedAICtrl.instance.ExecuteStartEvent();
        }
    }

    public void ClickFB()
    {
        var context = Context.GetApplicationContext();
        // Created and registered once; later calls reuse the same FacebookLogin.
        if (_facebookLogin == null)
        {
            _facebookLogin = new FacebookLogin();
            context.GetContainer().Register<ILoginService>(_facebookLogin);
        }
        _facebookLogin.Login();
    }
    #endregion

    public void ShowButton()
    {
        this.animator.SetInteger("state", 1);
    }

    IEnumerator DelayOnDwonloadCompleted()
    {
        // Used when there is no downloader: it waits one second, then follows the same completion
        // path.
        yield return new WaitForSeconds(1f);
        OnDownloadCompleted();
    }

    void OnDownloadCompleted()
    {
        loadText.text = "Loading Resource";
        Debug.Log("preload bundle");
        var bundleManager = context.GetService<AssetBundleManager>();
        // The callback loads tables and preloads icons before EnterGame, so TableDB is filled
        // before the scene load starts; the black screen is shown just before that.
        bundleManager.PreLoadBundles(2, () =>
        {
            TableDB.Singleton.LoadTables();
            Debug.Log("preload bundle completed");
            bundleManager.PreLoadIcons();

            loadText.text = "Enter Game";
            UIManager.instance.ShowCommonWindow("BlackScreen");
            EnterGame();
        }, true);
    }
}
