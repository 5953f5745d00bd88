/*
 * Recovery reward window for saves reset during Facebook login. OnClick reads the values
 * FacebookLogin stored in PlayerPrefs, applies them to the user record and currencies, deletes the
 * keys, and then runs onClose.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ClientCore;
using System;

public class UIRecoverPrize : BaseWindow
{
    public Action onClose;
    public void OnClick()
    {
        int lastLevel = PlayerPrefs.GetInt("AndroidLastLevel");
        int linePower = PlayerPrefs.GetInt("AndroidLinePower");
        int silver = PlayerPrefs.GetInt("AndroidSilver");
        int zhadanProp = PlayerPrefs.GetInt("AndroidZhaDanItem");
        int zhayaoProp = PlayerPrefs.GetInt("AndroidZhaYaoItem");
        int caihongProp = PlayerPrefs.GetInt("AndroidCaihongItem");
        int chuiziProp = PlayerPrefs.GetInt("AndroidChuiziItem");
        int bigHammerProp = PlayerPrefs.GetInt("AndroidBigHammertem");

        this.GetComponent<Animator>().SetInteger("state", 1);

        // The level is restored outright, while items, silver and line power are added on top. A
        // fixed 5000 silver and one extra big hammer are also granted.
        GameRecord.User.level = lastLevel;
        CurrencyManager.instance.AddSilver(5000, CurrencyType.UPDATESTORY);
        GameRecord.User.itemBigHammerCount+=1;
        LinePower.instance.AddLinePower(linePower);
        CurrencyManager.instance.AddSilver(silver, CurrencyType.RecoverForStory);
        GameRecord.User.itemZhaDanCount += zhadanProp;
        GameRecord.User.itemZhaYaoCount += zhayaoProp;
        GameRecord.User.itemCaihongCount += caihongProp;
        GameRecord.User.itemChuiziCount += chuiziProp;
        GameRecord.User.itemBigHammerCount += bigHammerProp;
        // Once AndroidLastLevel is deleted, GetInt returns 0, so FacebookLogin.OnEnterGame no
        // longer opens this window.
        PlayerPrefs.DeleteKey("AndroidSilver");
        PlayerPrefs.DeleteKey("AndroidZhaDanItem");
        PlayerPrefs.DeleteKey("AndroidZhaYaoItem");
        PlayerPrefs.DeleteKey("AndroidCaihongItem");
        PlayerPrefs.DeleteKey("AndroidChuiziItem");
        PlayerPrefs.DeleteKey("AndroidBigHammertem");
        PlayerPrefs.DeleteKey("AndroidLastLevel");
        PlayerPrefs.DeleteKey("AndroidLinePower");

        // Lets the game entry flow that opened this window carry on.
        if (onClose != null)
        {
            onClose();
        }
    }
}
