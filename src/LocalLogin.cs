/*
 * Offline login that enters the game at once without a server account. Its id is empty, it never
 * reports being logged in, and friends, share and save do nothing.
 */
using System;
using UnityEngine;

public class LocalLogin : LoginBase, ILoginService
{
    public void Login()
    {
        Enter();
    }

    public string loginID
    {
        get {
            return string.Empty;
        }
    }

    public void RequestFriends(Action<System.Collections.Generic.Dictionary<string, string>> friendsInfo)
    {
        //nothing
    }


    public bool isLoggedIn
    {
        get { return false; }
    }

    /// <summary>
    /// 分享
    /// </summary>
    public void Share()
    { 
    }

    /// <summary>
    /// Runs the shared entry flow first, then records the local registration stat.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        StatManager.instance.FirstEvent(StatEvent.Register_D);
    }

    #region 保存用户
    public void Save(string data)
    {
       
    }
    #endregion
}
