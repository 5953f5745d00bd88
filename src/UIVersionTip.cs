/*
 * Tip window used both for new-version notices and for plain messages. OnShow takes a title and
 * content; a third parameter sets the gift image's visibility and marks the window as a plain
 * message. With only two parameters it is a version tip, and only version tips set IsUpdateVersion
 * and record stats from their buttons.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.U2D;
using UnityEngine.UI;

public class UIVersionTip : BaseWindow
{
    public Text titleText;
    public Image giftImage;
    public Text contentText;

    public Action onClose;

    string URL = "https://play.google.com/store/apps/details?id=com.example.matchgame";
    bool _isVersionTip = true;
    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        this.titleText.text = param[0].ToString();
        this.contentText.text = param[1].ToString();
        if (param.Length >= 3)
        {
            this.giftImage.enabled = (bool)param[2];
            _isVersionTip = false;
        }
        else 
        {
            _isVersionTip = true;
        }
    }
    /// <summary>
    /// Opens the store page for version tips and plays the state animation, but never calls
    /// onClose.
    /// </summary>
    public void ToVersion()
    {
        if (_isVersionTip)
        {
			PlayerData.instance.IsUpdateVersion = true;
            StatManager.instance.Event(StatEvent.Click_NewVersion);
            Application.OpenURL(GameHelper.StoreUrl);
        }
        this.GetComponent<Animator>().SetInteger("state", 1);
    }
    /// <summary>
    /// Every call runs onClose, which callers use to continue; FacebookLogin uses it to retry the
    /// save request.
    /// </summary>
    public void Close()
    {
        if (_isVersionTip)
        {
            PlayerData.instance.IsUpdateVersion = false;
            StatManager.instance.Event(StatEvent.No_NewVersion);
        }
        this.GetComponent<Animator>().SetInteger("state", 1);
        if (onClose != null)
        {
            onClose();
        }
    }
   
}
