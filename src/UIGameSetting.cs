/*
 * Settings popup that mirrors and toggles the sound and music flags in PlayerData and shows the
 * Facebook login state. It offers login, logout, share, support, rating, rename and gift code
 * actions. Actions that lead elsewhere set _chooseCount and close; OnHide then reopens MainPanel
 * and, for rename or gift code, also opens ComeUPName with different argument lists. Login swaps
 * the registered ILoginService for a new FacebookLogin and refreshes the panel from its callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;
using UnityEngine.SceneManagement;

public class UIGameSetting : BaseWindow
{

    public Button[] FbState;
    public Button ShareButton;

    public Image SoundButton;
    public Sprite soundOpen;
    public Sprite soundClose;
    public Image MusiceButton;
    public Sprite musicOpen;
    public Sprite musicCloese;

    public Image fbGoldImage;

    public Image infoImage;
    public GameObject FBInfoObj;
    public Text infoText;

    public GameObject GiftcodeObj;
    private bool IsIosOpenGift = false;

    private string RateUrlAndorid = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";
    private string RateUrlIOS = "https://itunes.apple.com/app/idYOUR_APP_ID";

    private string SupportUrl = "https://www.facebook.com/sample.studio.page";


    /// <summary>
    /// Choice read by OnHide: 1 plain close, 2 rename, 3 gift code. It is set to 1 on every show,
    /// so closing by any path still returns to MainPanel.
    /// </summary>
    private int _chooseCount;

    protected override void OnShow(params object[] param)
    {
        
        // The button sprites are set from the stored flags each time the popup opens, since those
        // flags may have changed since the last showing.
        if (PlayerData.instance.isSoundOpen)
        {
            SoundButton.sprite = soundOpen;
        }
        else if (PlayerData.instance.isSoundOpen == false)
        {
            SoundButton.sprite = soundClose;
        }

        if (PlayerData.instance.IsMusicOpen)
        {
            MusiceButton.sprite = musicOpen;
        }
        else if (PlayerData.instance.IsMusicOpen == false)
        {
            MusiceButton.sprite = musicCloese;
        }

        InitFbState();
        
        // The gold marker on the Facebook button is hidden once IsFirstLoginFB is false.
        if (!GameRecord.User.IsFirstLoginFB)
        {
            fbGoldImage.gameObject.SetActive(false);

        }


        _chooseCount = 1;
        IsIosOpenGift = false;
        initGiftCode();
    }

    private void initGiftCode()
    {
        GiftcodeObj.SetActive(true);
        
    }
    private void OnEnableGiftCode(bool bEnable)
    {
        GiftcodeObj.SetActive(bEnable);
    }

    protected override void OnHide()
    {
        base.OnHide();

        // Every choice from 1 up reopens MainPanel first; for 2 and 3, ComeUPName opens after it
        // with an empty callback. The gift code path passes an extra true as a third argument.
        if (_chooseCount >= 1)
        {
           
                TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", null, UILayer.Popup, null ,false);
            
        }


        if (_chooseCount == 2)
        {
            var action = new Action(() => { });
            TSingleton<UIManager>.Singleton.ShowWindow("ComeUPName", new object[] { action, true }, UILayer.Popup, null, false);

        }

        if (_chooseCount == 3)
        {
            var action = new Action(() => {

            });
            TSingleton<UIManager>.Singleton.ShowWindow("ComeUPName", new object[] { action, true,true }, UILayer.Popup, null, false);
        }

    }


    //关闭窗口
    public void CloseWindow()
    {
        _chooseCount = 1;

        Close();
    }

    //初始化fb状态
    private void InitFbState()
    {
        // FbState[0] is the logged-out control and FbState[1] the logged-in one. Share and the
        // device info image appear only when logged in, with infoText filled from the device
        // report.
        ShareButton.gameObject.SetActive(false);
        if (isFBLoggedIn)
        {
            FbState[0].gameObject.SetActive(false);
            FbState[1].gameObject.SetActive(true);

            ShareButton.gameObject.SetActive(true);

            infoImage.gameObject.SetActive(true);
            infoText.text = BugReportManager.instance.deviceReport;
        }
        else
        {
            FbState[0].gameObject.SetActive(true);
            FbState[1].gameObject.SetActive(false);

            ShareButton.gameObject.SetActive(false);
            infoImage.gameObject.SetActive(false);
            
        }

    }

    //声音开关
    public void SoundSetting()
    {
        // Flips the flag and the sprite together so the button always matches the stored value.
        if (PlayerData.instance.isSoundOpen)
        {
            PlayerData.instance.isSoundOpen = false;
            SoundButton.sprite = soundClose;
        }
        else if (PlayerData.instance.isSoundOpen == false)
        {
            PlayerData.instance.isSoundOpen = true;
            SoundButton.sprite = soundOpen;
        }


    }

    //音乐开关
    public void MusicSetting()
    {
        // Music also starts or stops the shared music source immediately, not just the flag.
        if (PlayerData.instance.IsMusicOpen)
        {
            PlayerData.instance.IsMusicOpen = false;

            GSoundManager.instance.music.Stop();
            MusiceButton.sprite = musicCloese;
        }
        else if (PlayerData.instance.IsMusicOpen == false)
        {
            PlayerData.instance.IsMusicOpen = true;

            GSoundManager.instance.music.Play();
            MusiceButton.sprite = musicOpen;
        }

    }

    //登陆
    public void LoginFb()
    {
        Debug.Log("登陆fb");
        // Any registered login service is removed before the new FacebookLogin is registered, so
        // later lookups of ILoginService get this instance.
        ApplicationContext context = Context.GetApplicationContext();
        context.GetContainer().Unregister<ILoginService>();
        FacebookLogin loginService = new FacebookLogin();
        loginService.loginFromGame = true;
        context.GetContainer().Register<ILoginService>(loginService);
        loginService.Login();
        // After login, the callback redraws the Facebook controls and saves the user.
        loginService.onLoggedInFromGame = OnLoggedInFromGame;
    }

    //登陆之后回调
    private void OnLoggedInFromGame()
    {
        InitFbState();
        TSingleton<GameRecord>.Singleton.SaveUser(true);
    }

    //退出登录
    public void LoginOutFb()
    {
        // Logout is delegated to LoginGame. Closing afterwards leaves _chooseCount at its show
        // value of 1, so MainPanel is reopened.
        LoginGame.instance.OnClickFBLoginOut();
        Close();
    }


    //支持
    public void Support()
    {
        Application.OpenURL(SupportUrl);
    }

    //评价
    public void RateUs()
    {
        // Rating opens the Android store page address.
        Application.OpenURL(RateUrlAndorid);


    }

    //改名字
    public void ChangeName()
    {
        _chooseCount = 2;
        Close();

    }

    public void FBShare()
    {
        LoginGame.instance.OnClickFBShare();
    }

    public void GiftCode()
    {
         _chooseCount = 3;
        Close();
    }


    public void FBFollow()
    {
        Application.OpenURL("https://www.facebook.com/sample.studio.page");
    }

    public void OpenInfo()
    {
        FBInfoObj.SetActive(true);
    }

    public void CloseInfo()
    {
        FBInfoObj.SetActive(false);
    }

    public void CopyInfo()
    {
        // A throwaway TextEditor is the usual Unity way to put text on the system clipboard: set
        // its text, focus it, then call Copy.
        TextEditor te = new TextEditor();
        te.text = BugReportManager.instance.deviceReport; // 你要复制的字符串
        te.OnFocus();
        te.Copy();
    }


}
