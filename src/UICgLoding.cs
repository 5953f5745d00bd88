/*
 * Shows a loading bar after the CG. On show it starts loading scene 2 through GameSceneManager and
 * copies the reported progress into imageProgress's fill. Update passes each frame on to the scene
 * manager's Update. When loading ends, the window records a stat, hides and destroys itself under
 * "CgLooding", and calls Enter on the login service.
 */
using ClientCore;
using Loxodon.Framework.Contexts;
using UnityEngine;
using UnityEngine.UI;

public class UICgLoding : BaseWindow
{
    private float _checkTimer;

    public const float CHECK_TIMER_MAX = 3f;

    private bool _starCG;

    private AsyncOperation _asyncLoad;

    private int _curProgress;

    private bool _isLoaded;

    public Image imageProgress;

    private GameSceneManager _gameSceneMgr;

    private bool isPlay = true;

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        _isLoaded = false;
        // Fetched before LoadScene starts, on each showing.
        _gameSceneMgr = context.GetService<GameSceneManager>();
        StatManager.instance.FirstEvent(StatEvent.LoadMapFromCG);
        _gameSceneMgr.LoadScene(2, OnLoadingProgress, OnLoadingCompleted, true);
    }

    private void OnLoadingProgress(float p)
    {
        // fillAmount takes a fraction from 0 to 1, so p is used as it comes.
        imageProgress.fillAmount = p;
    }

    private void OnLoadingCompleted()
    {
        StatManager.instance.FirstEvent(StatEvent.EndLoadFromCG);
        // Hides first, then destroys with unload, then enters through the context's login service.
        TSingleton<UIManager>.Singleton.HideWindow("CgLooding");
        TSingleton<UIManager>.Singleton.DestroyWindow("CgLooding", unload: true);
        context.GetService<ILoginService>().Enter();
    }

    private void Update()
    {
        _gameSceneMgr.Update();
    }

    private void UpdateProgressBar()
    {
        if (_asyncLoad == null)
        {
            return;
        }
        int num = 0;
        num = ((!(_asyncLoad.progress < 0.8f)) ? 100 : ((int)(_asyncLoad.progress * 100f)));
        if (_curProgress <= num)
        {
            _curProgress++;
            imageProgress.fillAmount = Mathf.MoveTowards(imageProgress.fillAmount, (float)_curProgress / 100f, 30f * Time.deltaTime);
            return;
        }
        Debug.Log("prog:" + _asyncLoad.progress);
        if (num == 100 && !_isLoaded)
        {
            Debug.Log("cg loading progress" + num);
            _isLoaded = true;
            _asyncLoad.allowSceneActivation = true;
            Invoke("DelayEnterGame", 0.5f);
        }
    }

    private void DelayEnterGame()
    {
        TSingleton<UIManager>.Singleton.HideWindow("CgLooding");
        TSingleton<UIManager>.Singleton.DestroyWindow("CgLooding", unload: true);
        ApplicationContext applicationContext = Context.GetApplicationContext();
        applicationContext.GetService<ILoginService>().Enter();
    }
}
