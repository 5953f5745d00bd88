/*
 * Base class for UI windows. Create caches the CanvasGroup and Animator and wires button sounds.
 * Show and Hide toggle visibility and camera input, and for popups they also manage a shared
 * background mask. Close either starts the hide animation or deactivates the object. With an
 * Animator, Hide runs when a state tagged Hide exits and reports through ExitAnimationState.
 * Subclasses hook in through the protected On methods, and OnInited runs once before the first
 * OnShow.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ClientCore;
using DG.Tweening;
using Loxodon.Framework.Contexts;

public class BaseWindow : MonoBehaviour
{
    public UILayer uiLayer { get; set; }
    public BaseWindow parentUI { get; set; }

    public Button btnClose;

    /// <summary>
    /// When true, the map camera is made inoperable while this window is shown and operable again
    /// on Hide.
    /// </summary>
    public bool lockCamera = true;
    protected CanvasGroup _canvasGroup;
    protected Animator _animator;

    protected UIBackgroundMask _backgroundMask;

    protected bool _visible;

    bool _isInited = false;

    public void Create()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        if (_canvasGroup != null)
        {
            // Windows start non-interactive; Show turns raycasts back on.
            _canvasGroup.blocksRaycasts = false;
        }

        _animator = gameObject.GetComponent<Animator>();
        if (_animator != null)
        {
            // Kept disabled until the first Show so the open animation starts only then.
            _animator.enabled = false;
        }

        if (btnClose != null)
        {
            // Clearing first keeps repeated Create calls from stacking Close listeners. The sound
            // listener below is added afterwards, so the close button still plays it.
            btnClose.onClick.RemoveAllListeners();
            btnClose.onClick.AddListener(Close);
        }

        var buttons = this.GetComponentsInChildren<Button>();
        foreach (var button in buttons)
        {
            // Every child button gets a click sound; these listeners are never removed, so each
            // Create call adds another.
            button.onClick.AddListener(() =>
            {
                GSoundManager.instance.PlayAudio(22);
            });
        }

        OnCreated();
    }

    protected virtual void OnCreated()
    {
    }

    protected virtual void OnInited()
    {
    }

    public void Show(object[] param)
    {
        _visible = true;

        if (!_isInited)
        {
            _isInited = true;
            OnInited();
        }

        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = 1.0f;
            _canvasGroup.blocksRaycasts = true;
        }
        else
        {
            gameObject.SetActive(true);
        }

        if (_animator != null && !_animator.enabled)
        {
            _animator.enabled = true;
            // Started by name, so renaming ResetEffectShowState breaks it without a compile error.
            // It runs only on the first Show, because nothing disables the animator again.
            StartCoroutine("ResetEffectShowState");
        }

        if (MapCamera.current != null && lockCamera)
        {
            MapCamera.current.operable = false;
        }

        // Only a popup with no parent becomes the top popup, but every popup requests the
        // background mask and keeps it for Close.
        if (uiLayer == UILayer.Popup)
        {
            if (parentUI == null)
            {
                UIManager.instance.topPopupWnd = this;
            }

            Debug.Log("show popup:" + name);

            _backgroundMask = UIManager.instance.ShowWindow("BackgroundMask", null, UILayer.Mask) as UIBackgroundMask;
        }

        OnShow(param);

        if (TestAutoStory.instance != null)
        {
            TestAutoStory.instance.test(this);
        }
    }

    IEnumerator ResetEffectShowState()
    {
        int i = 0;
        // Waits 27 frames (i runs from 0 to 26) before calling ShowEffect.
        while (i <= 26)
        {
            yield return null;
            i++;
        }
        ShowEffect();
    }

    protected virtual void ShowEffect()
    {

    }

    protected virtual void OnShow(object[] param)
    {
    }

    public void Hide()
    {
        _visible = false;

        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = 0.0f;
            _canvasGroup.blocksRaycasts = false;
        }
        else
        {
            gameObject.SetActive(false);
        }

        if (MapCamera.current != null && lockCamera)
        {
            MapCamera.current.operable = true;
        }

        if (uiLayer == UILayer.Popup)
        {
            // Cleared only when no parent popup is still shown; a child hands the top back to it.
            if (parentUI == null || !parentUI.visible)
            {
                UIManager.instance.topPopupWnd = null;
                UIManager.instance.HideWindow("BackgroundMask");
            }
            else if (UIManager.instance.topPopupWnd == this)
            {
                UIManager.instance.topPopupWnd = parentUI;
            }
        }

        OnHide();
    }

    protected virtual void OnHide()
    {
    }

    protected virtual void OnBeforeHide()
    {
    }

    public bool visible { get { return _visible; } }

    public void Destroy()
    {
        OnDestroy();
    }

    public void Close()
    {
        if (_animator != null)
        {
            // The animator drives the hide, and Hide itself runs later from ExitAnimationState.
            // Without an animator Hide is called here and the object is deactivated.
            _animator.SetInteger("state", 1);
        }
        else
        {
            Hide();
            gameObject.SetActive(false);
        }

        if (uiLayer == UILayer.Popup && _backgroundMask != null && (parentUI == null || !parentUI.visible))
        {
            _backgroundMask.Close();
        }

        OnClose();
    }

    protected virtual void OnClose()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    public void ExitAnimationState(AnimatorStateInfo stateInfo)
    {
        if (stateInfo.IsTag("Hide"))
        {
            Hide();
        }

        // A sound plays on every animator state exit unless Common.isStringNoSound flags this
        // object's name.
        if (Common.isStringNoSound(this.gameObject.name) == false)
        {
            GSoundManager.instance.PlayAudio(34);
        }

        OnAnimationStateExit(stateInfo);
    }

    public void StartAnimationState(AnimatorStateInfo stateInfo)
    {
        if (stateInfo.IsTag("Hide"))
        {
            OnBeforeHide();
        }
    }

    protected virtual void OnAnimationStateExit(AnimatorStateInfo stateInfo)
    {
    }

    protected bool isFBLoggedIn
    {
        get
        {
            var context = Context.GetApplicationContext();
            var loginService = context.GetService<ILoginService>();
            // True only when the registered login service is a FacebookLogin that reports being
            // logged in.
            var fbLoginService = loginService as FacebookLogin;
            if (fbLoginService != null && fbLoginService.isLoggedIn)
            {
                return true;
            }
            return false;
        }
    }

    public Loxodon.Framework.Contexts.ApplicationContext context
    {
        get
        {
            return Context.GetApplicationContext();
        }
    }

    public Sprite LoadSprite(string assetbundle, string spriteName)
    {
        // Loads the sprite through the AssetBundleManager service registered in the application
        // context.
        var resService = context.GetService<AssetBundleManager>();
        var sprite = resService.LoadSprite(assetbundle, spriteName);
        return sprite;
    }

}
