/*
 * Wraps Facebook login, logout and link sharing, and keeps login bookkeeping in PlayerPrefs. Login
 * checks the SDK state and either reports an existing session or starts a read-permission login,
 * telling the caller whether a different account signed in. EnterGame runs under a fade: it
 * records the first-login version and time, updates a consecutive-day login streak, then opens the
 * update window or the main panel. The login ID and the friend list come from the ILoginService
 * registered in the application context.
 */
using System;
using System.Collections.Generic;
using ClientCore;
using Facebook.Unity;

using UnityEngine;
using Loxodon.Framework.Contexts;

public class LoginGame

{
    private const string LOGIN_USER_ID_KEY = "MyFBId";
    private const string FIRSTLOGIN_TIMESTAMP = "FirstLoginTimeStamp";
    private const string LASTLOGIN_DAY_TIMESTAMP = "LastLoginDayTimeStamp";
	private static LoginGame _instance;//单例引用
	private Dictionary<string, string> _fbInfoDic = new Dictionary<string, string>(); 

	/// <summary>
	/// The getter returns the login service's ID, or an empty string when no service is registered.
	/// The setter writes PlayerPrefs under LOGIN_USER_ID_KEY, which the getter does not read.
	/// </summary>
	public string loginFBId
    {
        get
        {
            Loxodon.Framework.Contexts.ApplicationContext context = Context.GetApplicationContext();
            ILoginService service = context.GetService<ILoginService>();
            if (service!=null)
            {
                return service.loginID;
            }
            return string.Empty;
        }
        set
        {
            PlayerPrefs.SetString(LOGIN_USER_ID_KEY, value);
        }
    }

    /// <summary>
    /// Stored as a string of Unix milliseconds, and 0 means it was never set. The setter keeps only
    /// the first value written and ignores later ones.
    /// </summary>
    public long firstLoginTimeStamp
    {
        get
        {
            if (PlayerPrefs.HasKey(FIRSTLOGIN_TIMESTAMP))
            {
                return long.Parse(PlayerPrefs.GetString(FIRSTLOGIN_TIMESTAMP));
            }
            return 0;
        }
        set
        {
            if (PlayerPrefs.HasKey(FIRSTLOGIN_TIMESTAMP))
            {
                return;
            }
            PlayerPrefs.SetString(FIRSTLOGIN_TIMESTAMP,value.ToString());
        }
    }

    /// <summary>
    /// Unlike firstLoginTimeStamp, this value is overwritten on every set. EnterGame uses it to
    /// count calendar days between logins.
    /// </summary>
    public long lastLoginDayTimeStamp
    {
        get
        {
            if (PlayerPrefs.HasKey(LASTLOGIN_DAY_TIMESTAMP))
            {
                return long.Parse(PlayerPrefs.GetString(LASTLOGIN_DAY_TIMESTAMP));
            }
            return 0;
        }
        set
        {
            PlayerPrefs.SetString(LASTLOGIN_DAY_TIMESTAMP, value.ToString());
        }
    }

    /// <summary>
    /// GetInt gives 0 when the key is missing, and, as with the first-login time, only the first
    /// write is kept.
    /// </summary>
    public int firstLoginVersion
    {
        get
        {
           return PlayerPrefs.GetInt("FirstLoginVersion");
        }
        set
        {
            if (PlayerPrefs.HasKey("FirstLoginVersion"))
            {
                return;
            }
            PlayerPrefs.SetInt("FirstLoginVersion", value);
        }
    }

    public int continueLoginDay
    {
        get
        {
            return PlayerPrefs.GetInt("ContinueLoginDay");
        }
        set
        {
            PlayerPrefs.SetInt("ContinueLoginDay", value);
        }
    }

    /// <summary>
    /// fb好友数据
    /// </summary>
    /// <value>The fb info dic.</value>
    public Dictionary<string, string> FbInfoDic
	{
		// Returns null unless the registered login service is a FacebookLogin.
		get
		{
            Loxodon.Framework.Contexts.ApplicationContext context = Context.GetApplicationContext();
            ILoginService service = context.GetService<ILoginService>();
            if (service is FacebookLogin)
            {
                return  ((FacebookLogin)service).friends;
            }
            return null;
		} 
	} 

	//=========================================   数据处理
	
	public static LoginGame instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new LoginGame();
			}
			return _instance;
		}
	} 

	//登陆成功时的回调函数
	private void OnFBLoginSucced(AccessToken token)
	{
        // Friend loading is triggered from here, before the caller's login callback runs.
        instance.OnClickFriendsInfo();

		Debug.Log ("FB---------OnFBLoginSucced------"+token.UserId);
		foreach( string tmpstr in token.Permissions)
		{
			Debug.Log ("FB---------OnFBLoginSucced------"+tmpstr);
		}
	}

	//登陆失败时的回调函数
	private void OnFBLoginFaild(bool isCancel, string errorInfo)
	{
		if (isCancel == true) 
		{
			Debug.Log ("FB---------OnFBLoginFaild------isCancel");
		} 
		else 
		{
			Debug.Log ("FB---------OnFBLoginFaild------"+errorInfo);
		}
	}

    /// <summary>
    /// The wrapped callback clears GameRecord.User.IsFirstLoginFB after the caller's handler runs,
    /// on both the existing-session path and the new-login path. When the SDK is not initialized
    /// and onLoginFailed is null, no callback is called.
    /// </summary>
    public void Login(System.Action<bool> onLoggedIn, System.Action onLoginFailed = null)
    {
        System.Action<bool> callback = (bool bNewAccount) =>
        {
            onLoggedIn(bNewAccount);
            if (GameRecord.User.IsFirstLoginFB)
            {
                GameRecord.User.IsFirstLoginFB = false;
            }
        };
        if (FB.IsInitialized)
        {
            // An already open session always reports that the account is not new.
            if (FB.IsLoggedIn)
            {
                Debug.Log("Is Logged In");
                callback(false);
            }
            else
            {
                StartFBLogin(callback, onLoginFailed);
            }
        }
        else if (onLoginFailed != null)
        {
            onLoginFailed();
        }
    }

    private void StartFBLogin(System.Action<bool> onLoggedIn, System.Action onLoginFailed)
    {
        {
            List<string> perms = new List<string>() { "public_profile", "email", "user_friends" };

            // Requests profile, email and friend-list read permissions. The lambda runs when the
            // SDK reports the login result.
            FB.LogInWithReadPermissions(perms, result =>
            {
                if (FB.IsLoggedIn)
                {
                    bool bNewAccount = false;
                    Debug.Log("FBLoginSucceed:" + result.ResultDictionary);
                    if (result.ResultDictionary.ContainsKey("user_id"))
                    {
                        string userId = result.ResultDictionary["user_id"].ToString();
                        // The account counts as new only when a login ID is already known and
                        // differs from the returned user_id. For example, known "A" and returned
                        // "B" gives true, while known "" and returned "B" gives false.
                        if (!string.IsNullOrEmpty(loginFBId) && userId != loginFBId)
                        {
                            bNewAccount = true;
                        }
                    }
                    OnFBLoginSucced(AccessToken.CurrentAccessToken);
                    onLoggedIn(bNewAccount);

                }
                else
                {
                    Debug.Log("FBLoginFaild:" + result.RawResult);
                    Debug.Log(result.RawResult);
                    OnFBLoginFaild(result.Cancelled, result.Error);
                    // Failure and cancellation are both logged, and then the caller is told in the
                    // same way.
                    if (onLoginFailed != null)
                    {
                        onLoginFailed();
                    }
                }
            });
        }
    }

	//登出
	public void OnClickFBLoginOut()
	{
		if(FB.IsInitialized)
		{
			FB.LogOut();
		}
	}

	/// <summary>
	///////////////////////////////////////////////////FB分享处理set
	/// </summary>

	//分享成功时的回调函数
	private void OnFBShareLinkSucced(string postId)
	{
		Debug.Log("FB---------OnFBShareLinkSucced------"+postId);

	}

	//分享失败时的回调函数
	private void OnFBShareLinkFaild(bool isCancel, string errorInfo)
	{
		if (isCancel == true) 
		{
			Debug.Log ("FB---------OnFBShareLinkFaild------isCancel");
		} 
		else 
		{
			Debug.Log ("FB---------OnFBShareLinkFaild------"+errorInfo);
		}
	}

	//////////////////////////////////////////////////FB分享处理set end


	///////////////////////////////////FB 按defalt分享set
	public void OnClickFBShare()
	{
		// Uses the store link, title, description and picture fields declared at the bottom of
		// this class.
		FBStat.FBShareLink(uri,contentTitle,contentDesc ,picUri,OnFBShareLinkSucced,OnFBShareLinkFaild);
	}

    public bool isFBLogin()
    {
        return FB.IsInitialized && FB.IsLoggedIn;
    }
    ///////////////////////////////////FB 按defalt分享 end
    
    public void GetFBFriendInGame()
    {
    }

    public void OnClickFriendsInfo()
    {
        GetFBFriendInGame();
    }

    /// <summary>
    /// Preloading starts before the fade. Everything else runs in the fade-in callback, so the
    /// saved timestamps change only once the screen has faded.
    /// </summary>
    public void EnterGame()
    {
        MapObjectManager.instance.PreLoad();
        UIBlackScreen.FadeIn(() =>
        {
            // Both setters ignore writes after the first one, so these keep the values from the
            // first entry.
            firstLoginVersion = VersionManager.instance.localVersionCode;
            firstLoginTimeStamp = Org.BouncyCastle.Utilities.Date.DateTimeUtilities.CurrentUnixMs(); 
            // A stamp of 0 means there was no earlier entry, so the streak is left unchanged and
            // only the stamp is set.
            if (lastLoginDayTimeStamp == 0)
            {
                lastLoginDayTimeStamp = Org.BouncyCastle.Utilities.Date.DateTimeUtilities.CurrentUnixMs();
            }
            else
            {
                DateTime lastLoginTime = Org.BouncyCastle.Utilities.Date.DateTimeUtilities.UnixMsToDateTime(lastLoginDayTimeStamp);
                // Both dates are compared as local calendar dates, not as 24-hour spans. A stamp
                // from yesterday gives 1 and raises the streak; the same day gives 0 and leaves
                // it; three days ago gives 3 and resets it to 0.
                int elapsedDays = (DateTime.Now.Date - lastLoginTime.ToLocalTime().Date).Days;
                if (elapsedDays == 1)
                {
                    continueLoginDay++;
                }
                else if (elapsedDays != 0)
                {
                    continueLoginDay = 0;
                }
                lastLoginDayTimeStamp=Org.BouncyCastle.Utilities.Date.DateTimeUtilities.CurrentUnixMs();
            }
            Debug.Log("fade in");
            // The first entry after a Facebook login shows UpdateGame with argument 2 and clears
            // the flag, so it appears once. Otherwise a version update shows UpdateGame with
            // argument 1. Closing either window then opens MainPanel.
            if (GameRecord.User.IsFirstLoginFB && instance.isFBLogin())
            {
                GameRecord.User.IsFirstLoginFB = false;
                TSingleton<UIManager>.Singleton.LoadWindow("UpdateGame", UILayer.Popup, (BaseWindow wnd) =>
                {
                    UIUpdateGame updateGame = wnd as UIUpdateGame;
                    wnd.Show(new object[] { 2 });
                    updateGame.onClose = () =>
                    {
                        TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", null, UILayer.HUD, null, false);
                    };
                });
            }
            else if (PlayerData.instance.IsUpdateVersion)
            {
                TSingleton<UIManager>.Singleton.LoadWindow("UpdateGame", UILayer.Popup, (BaseWindow wnd) =>
                {
                    UIUpdateGame updateGame = wnd as UIUpdateGame;
                    wnd.Show(new object[] { 1 });
                    updateGame.onClose = () =>
                    {
                        TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", null, UILayer.HUD, null, false);
                    };
                });
            }
            else
            {
                Debug.Log("fade in show mian");
                TSingleton<UIManager>.Singleton.ShowWindow("MainPanel", null, UILayer.HUD, null, false);
            }
        }, true);
    }

	//================================================  各种功能说明或教学结束  ===========================================

	//********************分享*************************
	//通过脚本分享一贴子   有跳出安装连接
	private string uri="https://play.google.com/store/apps/details?id=com.example.matchgame";
	private string contentTitle="Dream Cafe - Match 3 crush";
	private string contentDesc ="Clear ingredients by matching at least 3 of them. Collect stars to renovate your restaurant. The exciting story will lead you to success! What are you waiting for?";
	
	//可以附加图片链接
	private string picUri="https://images.example/share-icon.png";

}
