/*
 * Logs the player in through Facebook, fetches that account's save from the game server, and
 * decides whether the local or the server copy becomes the active user record. Login either reuses
 * a current access token or starts a read-permission login. Both paths store the user id in
 * _loginID and call RequestUserData, whose response handler loads a save, moves progress from old
 * saves into PlayerPrefs, and calls Enter. Enter branches on loginFromGame: an in-game login only
 * marks the player logged in and runs onLoggedInFromGame, while a start-screen login goes through
 * LoginBase.Enter and then OnEnterGame.
 */
using ClientCore;
using Facebook.MiniJSON;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookLogin : LoginBase, ILoginService
{
    /// <summary>
    /// Runs once an in-game login has finished entering. On a first connection it is handed to the
    /// reward window's onClose instead of being called directly.
    /// </summary>
    public Action onLoggedInFromGame;

    /// <summary>
    /// The id sent to the server. It is set from the login result and the access token on success,
    /// or directly by TestLogin.
    /// </summary>
    private string _loginID;
    /// <summary>
    /// Set when the server returns an empty save for this id. Enter and OnEnterGame then show the
    /// connection reward window. Nothing here clears it.
    /// </summary>
    private bool _firstLoginWithFB;
    /// <summary>
    /// Maps friend id to name. Every RequestFriends call clears it, and that call's response
    /// refills it.
    /// </summary>
    private Dictionary<string, string> _friendsDic = new Dictionary<string, string>();
   
    /// <summary>
    /// 游戏内登陆Fb
    /// </summary>
    public bool loginFromGame = false;

    /// <summary>
    /// Store page, title, description and image that Share passes to the share dialog.
    /// </summary>
    private string _uri = "https://play.google.com/store/apps/details?id=com.example.matchgame";
    private string _contentTitle = "Dream Cafe - Match 3 crush";
    private string _contentDesc = "Clear ingredients by matching at least 3 of them. Collect stars to renovate your restaurant. The exciting story will lead you to success! What are you waiting for?";
    private string _picUri = "https://cdn.example/share-icon.png";
	/// <summary>
	/// Does nothing while FB.IsInitialized is false, so callers must wait for initialization. An
	/// existing login skips the permission request and goes straight to OnLoginSucced with the
	/// current token.
	/// </summary>
	public void Login()
    {
        ///登陆状态直接可以获取
        if (FB.IsInitialized)
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("Is Logged In");
                AccessToken accessToken = AccessToken.CurrentAccessToken;
                OnLoginSucced(accessToken);
            }
            else
                StartLogin();
        }
    }
	
	/// <summary>
	/// Bypasses the platform login. Any non-empty id becomes the login id and its server save is
	/// requested; null or empty ids are ignored.
	/// </summary>
	public void TestLogin (string loginID)
	{
		if (string.IsNullOrEmpty (loginID)) {
			return;
		}
		this._loginID = loginID;
		RequestUserData ();
	}

    private void RequestUserData()
    {
        // Asks for the save stored under loginID; OnResponseUserData handles the answer.
        LoginRequest loginRequest = new LoginRequest(
            new ReqLoginInfo()
            {
                loginId = loginID,
                loginType = 1,
                platform = Application.platform.ToString(),
            });
        loginRequest.Send();
        loginRequest.onLoginResponse = OnResponseUserData;
    }

    /// <summary>
    /// content is the server message on success. On failure it is the "error:code" text built by
    /// LoginRequest.
    /// </summary>
    private void OnResponseUserData(bool status, string content)
    {
        if (status)
        {
            // An empty body means the server has no save for this id, so this counts as the first
            // Facebook connection. A player who has never entered may see the opening cutscene
            // instead of entering directly.
            if (string.IsNullOrEmpty(content))
            {
                _firstLoginWithFB = true;
                if (canPlayCG)
                {
                    PlayCG();
                }
                else {
                    Enter();
                }
            }
            else
            {
				// The local save is parsed only when one exists, so that its level can be compared
				// with the server copy.
				UserSetting localSetting = null;
				if (GameRecord.Singleton.exsitLoaclUser) {
					string local =  GameRecord.Singleton.Load ("userSetting");
					localSetting = new UserSetting ();
					localSetting.Parse (local);
				}

              
                UserSetting serverSetting = new UserSetting();
                serverSetting.Parse(content);

				bool isLoadOK = false;
				// The copy with the higher level wins, and a tie keeps the local save. For
				// example, local 12 and server 10 loads the local user, while local 8 and server
				// 10 loads the server JSON. With no local save, the server JSON is always loaded.
				if (localSetting != null && localSetting.level >= serverSetting.level) {
					isLoadOK = GameRecord.Singleton.LoadUser ();
				} else {
					isLoadOK = GameRecord.Singleton.LoadUserFromJson (content);
				}
				if (isLoadOK) {
					#region 数据恢复
					UserSetting localUserSetting = GameRecord.User;
					// Saves with versionCode below 40 that are past level 1 are reset after their
					// level, line power, silver and items are copied into PlayerPrefs.
					// UIRecoverPrize later grants these back, and OnEnterGame shows it while
					// AndroidLastLevel is above zero.
					if (localUserSetting.versionCode < 40 && localUserSetting.level > 1) {
						PlayerPrefs.SetInt("AndroidLastLevel",localUserSetting.level);
						int totalLinePower = 0;
						// Sums m_LinePowerAwards over table rows 0 to level-1. At level 3, for
						// example, rows 0, 1 and 2 are added.
						for (int i = 0; i < localUserSetting.level; i++) {
							TableLevelGold levelGoldTable = TableDB.Singleton.LevelGoldTable.GetRowByIndex(i);
							totalLinePower += levelGoldTable.m_LinePowerAwards;
						}
						PlayerPrefs.SetInt("AndroidLinePower",totalLinePower);
						PlayerPrefs.SetInt("AndroidSilver",localUserSetting.silver);

						PlayerPrefs.SetInt("AndroidZhaDanItem", localUserSetting.itemZhaDanCount);
						PlayerPrefs.SetInt("AndroidZhaYaoItem",localUserSetting.itemZhaYaoCount);
						PlayerPrefs.SetInt("AndroidCaihongItem",localUserSetting.itemCaihongCount);
						PlayerPrefs.SetInt("AndroidChuiziItem",localUserSetting.itemChuiziCount);
						PlayerPrefs.SetInt("AndroidBigHammertem",localUserSetting.itemBigHammerCount);
						GameRecord.Singleton.ResetUser();
					} 
				#endregion
                    Enter();
                }
                else
                {
                    // When neither copy loads, a tip window shows the login id, and closing it
                    // requests the save again. The player keeps retrying until a load succeeds.
                    BaseWindow wnd = UIManager.instance.ShowWindow("VersionTip", new object[] { "Tip", "Load Exception;" + loginID, false}, UILayer.Notice, null, true);
                    UIVersionTip versionWnd = wnd as UIVersionTip;
                    versionWnd.onClose = () =>
                    {
                        RequestUserData();
                    };
                }
            }
        }
        else
        {
            // A failed request only shows the message. There is no retry and no entry into the
            // game.
            UIManager.instance.ShowWindow("VersionTip", new object[] { "Tip", content, false }, UILayer.Notice, null, true);
        }
    }

    /// <summary>
    /// Fbs the logged success.
    /// </summary>
    /// <param name="token">Token.</param>
    private void OnLoginSucced(AccessToken token)
    {
        // The token's UserId overwrites any id taken from the login result. The granted
        // permissions are only logged.
        _loginID = token.UserId;
        Debug.Log("FB---------OnFBLoginSucced------" + token.UserId);
        foreach (string item in token.Permissions)
        {
            Debug.Log("FB---------OnFBLoginSucced------" + item);
        }
        RequestUserData();
    }

    /// <summary>
    /// Cancellation and errors are only logged. No window or retry follows, so the player stays
    /// where they were.
    /// </summary>
    private void OnLoginFaild(bool isCancel, string errorInfo)
    {
        if (isCancel)
        {
            Debug.Log("FB---------OnFBLoginFaild------isCancel");
        }
        else
        {
            Debug.Log("FB---------OnFBLoginFaild------" + errorInfo);
        }
    }

    private void StartLogin()
    {
        // Asks for profile, email and friends access; RequestFriends reads the friends list.
        List<string> scopes = new List<string>() { "public_profile", "email", "user_friends" };
        FB.LogInWithReadPermissions(scopes, result =>
        {
            // Success is judged by the logged-in state when the callback runs, not by a field of
            // the result.
            if (FB.IsLoggedIn)
            {
                Debug.Log("FBLoginSucceed:" + result.ResultDictionary);
                if (result.ResultDictionary.ContainsKey("user_id"))
                {
                    string userId = result.ResultDictionary["user_id"].ToString();
                    _loginID = userId;
                }
                AccessToken token = AccessToken.CurrentAccessToken;
                OnLoginSucced(token);
            }
            else
            {
                Debug.Log("FBLoginFaild:" + result.RawResult);
                Debug.Log(result.RawResult);
                OnLoginFaild(result.Cancelled, result.Error);
            }
        });
    }

    #region Friends
    public string loginID
    {
        get
        {
            return _loginID;
        }
    }

    public Dictionary<string, string> friends
    {
        get { return _friendsDic; }
    }

    /// <summary>
    /// The map is cleared before the logged-in check. A call while logged out therefore leaves it
    /// empty and never calls onGetFriends.
    /// </summary>
    public void RequestFriends(Action<Dictionary<string, string>> onGetFriends)
    {
        _friendsDic.Clear();
        if (!isLoggedIn)
        {
            Debug.Log("Not Login in");
            return;
        }
        FB.API("me/friends?fields=id,name", HttpMethod.GET, result =>
        {
            var repsonse = result.RawResult;
            Debug.Log("FB---------OnGotFBFriendInGame------" + repsonse);
            // Each entry in the response's data array adds id to name, with later duplicates
            // overwriting earlier ones. onGetFriends receives the shared dictionary itself and is
            // called only when a data key is present.
            Dictionary<string, object> data = Json.Deserialize(repsonse) as Dictionary<string, object>;
            if (data.ContainsKey("data"))
            {
                List<object> friends = data["data"] as List<object>;
                for (int i = 0; i < friends.Count; i++)
                {
                    Dictionary<string, object> friend = friends[i] as Dictionary<string, object>;
                    string id = friend["id"].ToString();
                    string name = friend["name"].ToString();
                    _friendsDic[id] = name;
                }
                if (onGetFriends != null)
                {
                    onGetFriends(_friendsDic);
                }
            }
        }, null);
    }
    #endregion //Friends

    #region Share
    public void Share()
    {
        FBStat.FBShareLink(_uri, _contentTitle, _contentDesc, _picUri, null, null);
    }
    #endregion // Share
    #region Logic

    /// <summary>
    /// True only after Enter has set _isLoggedIn, here or in LoginBase.Enter.
    /// </summary>
    public bool isLoggedIn
    {
        get
        {
            return _isLoggedIn;
        }
    }

    /// <summary>
    /// Every Facebook entry records the registration stat, tags bug reports with the login id, and
    /// stamps the user record with the local version code. Records below version 50 first get
    /// totalFailedCount set to 2.
    /// </summary>
    public override void Enter()
    {
        StatManager.instance.FirstEvent(StatEvent.Register_FB);
        //统计用户量
        BugReportManager.instance.Add("FBID", _loginID);
        if (GameRecord.User.versionCode < 50)
        {
            GameRecord.User.totalFailedCount = 2;
        }
        GameRecord.User.versionCode = VersionManager.instance.localVersionCode;
        // An in-game login skips LoginBase.Enter. No state change, scene init, fade or save
        // happens on this path, only the flag and the callback.
        if (loginFromGame)
        {
            _isLoggedIn = true;
            if (_firstLoginWithFB)
            {
                UIManager.instance.LoadWindow("UpdateGame", UILayer.Notice, (wnd) =>
                {
                    UIUpdateGame btw = wnd as UIUpdateGame;
                    wnd.Show(new object[] { (int)2 });
                    btw.onClose = onLoggedInFromGame;
                });
            }
			else if (onLoggedInFromGame != null)
            {
				onLoggedInFromGame();
            }
        }
        else
        {
            base.Enter();
        }
    }

    /// <summary>
    /// Runs after LoginBase.Enter's fade. It puts the connection reward window, or else the
    /// recovery window, in front of the base flow, which continues only from that window's close
    /// callback.
    /// </summary>
    protected override void OnEnterGame()
    {
        if (_firstLoginWithFB)
        {
            UIManager.instance.LoadWindow("UpdateGame", UILayer.Notice, (wnd) =>
            {
                UIUpdateGame btw = wnd as UIUpdateGame;
                wnd.Show(new object[] { (int)2 });
                btw.onClose = () =>
                {
                    base.OnEnterGame();
                };
            });
        }
        else if (PlayerPrefs.GetInt("AndroidLastLevel") > 0)
        {
            UIRecoverPrize wnd = UIManager.instance.ShowWindow("RecoverPrize", null, UILayer.Popup, null, false) as UIRecoverPrize;
            wnd.onClose = () =>
            {
                base.OnEnterGame();
            };
        }
        else
        {
            base.OnEnterGame();
        }
    }

    /// <summary>
    /// Uploads data under the Facebook id only after Enter has marked the player logged in;
    /// otherwise the call is dropped silently. It uses the same loginType and platform fields as
    /// the login request.
    /// </summary>
    public void Save(string data)
    {
        if (isLoggedIn)
        {
            Debug.Log("SaveUser:FB Login:" + loginID);
            ReqSaveData reqData = new ReqSaveData()
            {
                loginId = loginID,
                loginType = 1,
                platform = Application.platform.ToString(),
                data = data
            };
            SaveDataRequest savaDataRequest = new SaveDataRequest(reqData);
            savaDataRequest.Send();
        }
    }
    #endregion // Logic
}
