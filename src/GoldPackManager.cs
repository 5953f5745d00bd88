/*
 * Decides when to pop up a gold pack offer and keeps its counters in PlayerPrefs. CheckGoldPack
 * and CheckGoldGiftToOpen both require player level 19 and a closed pack. Both allow an opening at
 * most once per 12 hours after GoldPackOpenTime, start a one-hour gift timer, and lower PriceLevel
 * after five self triggers. CheckGoldGiftToOpen also requires a failed game with less than 1000
 * silver, and only CheckGoldPack shows the "GoldPack" window. The first opening picks the starting
 * PriceLevel from total spend through SetFirstGoldPackLevel.
 */
using System;
using ClientCore;
using UnityEngine;

public class GoldPackManager
{
    /// <summary>
    /// The constructor is private, so access goes through instance, which is backed by TSingleton.
    /// </summary>
    private GoldPackManager ()
    {
    }

    public static GoldPackManager instance
    {
        get
        {
            return TSingleton<GoldPackManager>.Singleton;
        }
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for an unset key, so the count starts at 0.
    /// </summary>
    public int ShowCount
    {
        set
        {
            PlayerPrefs.SetInt("GoldShowCount", value);
        }
        get
        {
            return PlayerPrefs.GetInt("GoldShowCount");
        }
    }
    
    public int SelfTriggerCount
    {
        set
        {
            PlayerPrefs.SetInt("SelfTriggerCount", value);
        }
        get
        {
            if (!PlayerPrefs.HasKey("SelfTriggerCount"))
            {
                PlayerPrefs.SetInt("SelfTriggerCount", 0);
            }
            return PlayerPrefs.GetInt("SelfTriggerCount");
        }
    }

    /// <summary>
    /// Writes are clamped to 0–3: setting 5 stores 3 and setting -1 stores 0, so PriceLevel-- at 0
    /// leaves 0.
    /// </summary>
    public int PriceLevel
    {
        set
        {
            if (value >= 0 && value < 4)
            {
                PlayerPrefs.SetInt("GoldParkPriceLevel", value);
            }
            else
            {
                if (value < 0)
                {
                    PlayerPrefs.SetInt("GoldParkPriceLevel", 0);
                }
                else
                {
                    if (value >= 4)
                    {
                        PlayerPrefs.SetInt("GoldParkPriceLevel", 3);
                    }
                }
            }
        }
        get
        {
            if (!PlayerPrefs.HasKey("GoldParkPriceLevel"))
            {
                PlayerPrefs.SetInt("GoldParkPriceLevel", 0);
            }
            return PlayerPrefs.GetInt("GoldParkPriceLevel");
        }
    }
    
    /// <summary>
    /// Written as DateTime.ToString text and read back with DateTime.Parse, both in the current
    /// culture. An empty string means the pack has never opened.
    /// </summary>
    public string GoldPackOpenTime
    {
        set
        {
            PlayerPrefs.SetString("GoldPackOpenTime", value);
        }
        get
        {
            if (!PlayerPrefs.HasKey("GoldPackOpenTime"))
            {
                PlayerPrefs.SetString("GoldPackOpenTime", String.Empty);
            }
            return PlayerPrefs.GetString("GoldPackOpenTime");
        }
    }

    public bool CheckGoldPack()
    {
        if (GameRecord.User.level < 19)
        {
            return false;
        }

        if (GameRecord.User.IsOpenGoldPack)
        {
            return false;
        }
        
        //首次打开的话，请求时间戳，其他的话判断倒计时
        if (string.IsNullOrEmpty(GoldPackOpenTime) || (DateTime.Now - DateTime.Parse(GoldPackOpenTime)).TotalHours >= 12)
        {
            //如果是首次打开，则设置档次
            if (string.IsNullOrEmpty(GoldPackOpenTime))
            {
                SetFirstGoldPackLevel();
            }
            
            // The gift expires one hour from now, and GiftIsOpenTime is set to that same moment.
            GameRecord.User.GoldGiftTime = DateTime.Now.AddHours(1).ToString();
            GameRecord.User.IsOpenGoldPack = true;
            GoldPackOpenTime = DateTime.Now.ToString();

            GameRecord.User.GiftIsOpenTime = GameRecord.User.GoldGiftTime;

            // Every sixth trigger lowers the price tier. Example: with the count at 5 and
            // PriceLevel 2, the tier drops to 1, the count resets to 0, and the increment below
            // makes it 1.
            if (SelfTriggerCount >= 5)
            {
                PriceLevel--;
                SelfTriggerCount = 0;
            }

            instance.SelfTriggerCount++;
            GameRecord.User.SelfShowGoldPack = true;

            // The window gets 2 as its only argument. The user record is saved only after all
            // flags above are set.
            TSingleton<UIManager>.Singleton.ShowWindow("GoldPack", new object[]{2}, UILayer.Popup, null, true);
            TSingleton<ClientCore.GameRecord>.Singleton.SaveUser(true);

            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Follows the same opening steps as CheckGoldPack, but only after a failed game while silver
    /// is below 1000. It does not show the window or set SelfShowGoldPack, and returns false in
    /// every other case.
    /// </summary>
    public bool CheckGoldGiftToOpen()
    {
        if (GameRecord.User.level < 19)
        {
            return false;
        }
        if (GameRecord.User.IsOpenGoldPack)
        {
            return false;
        }
        if (TSingleton<GoodsManager>.Singleton.isGameFail
            && CurrencyManager.instance.Silver < 1000)
        {
            if (string.IsNullOrEmpty(GoldPackOpenTime)
                || MainPanelControl.GetTimeSub(DateTime.Parse(GoldPackOpenTime), DateTime.Now).TotalHours >= 12)
            {
                //如果是首次打开，则设置档次
                if (string.IsNullOrEmpty(GoldPackOpenTime))
                {
                    SetFirstGoldPackLevel();
                }
                GameRecord.User.GoldGiftTime = DateTime.Now.AddHours(1).ToString();
                GameRecord.User.IsOpenGoldPack = true;
                GoldPackOpenTime = DateTime.Now.ToString();

                GameRecord.User.GiftIsOpenTime = GameRecord.User.GoldGiftTime;

                if (SelfTriggerCount >= 5)
                {
                    PriceLevel--;
                    SelfTriggerCount = 0;
                }

                instance.SelfTriggerCount++;

                TSingleton<GameRecord>.Singleton.SaveUser(true);

                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Picks the first tier from total spend: 5.50 gives tier 2, 19.99 or more gives tier 3, and
    /// below 1.99 gives tier 0.
    /// </summary>
    private void SetFirstGoldPackLevel()
    {
        if (GameRecord.User.GoldPayCount >= 19.99f)
        {
            instance.PriceLevel = 3;
        }
        else if (ClientCore.GameRecord.User.GoldPayCount >= 4.99f)
        {
            instance.PriceLevel = 2;
        }
        else if (ClientCore.GameRecord.User.GoldPayCount >= 1.99f)
        {
            instance.PriceLevel = 1;
        }
        else
        {
            instance.PriceLevel = 0;
        }
    }
}
