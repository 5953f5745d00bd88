/*
 * Asks the player to rate the game. Rating opens the store page and marks the user as rated; when
 * OnShow was given true, it also grants two ZhaDan items, one Caihong item and 200 silver.
 * Declining stores today's UTC day of year.
 */
using ClientCore;
using UnityEngine;

public class UIRateUs : BaseWindow
{
    private bool _havePrize = false;

    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        if (param != null && param.Length > 0)
        {
            _havePrize = (bool) param[0];
        }
    }

    public void OnRate()
    {
        Close();
        StatManager.instance.Event(StatEvent.ClickRate);
        Application.OpenURL(GameHelper.StoreUrl);
        GameRecord.User.IsHaveRate = true;
        if (_havePrize)
        {
            GameRecord.User.itemZhaDanCount += 2;
            GameRecord.User.itemCaihongCount += 1;
            CurrencyManager.instance.AddSilver(200, CurrencyType.Rate);
        }
    }

    public void NoThank()
    {
        Close();
        GameRecord.User.IsHaveRate = false;
        GameRecord.User.userData.LastCancelRateDay = System.DateTime.UtcNow.DayOfYear;
    }
}
