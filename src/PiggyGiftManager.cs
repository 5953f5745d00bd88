/*
 * Manages a piggy-bank offer that fills with gold as levels are cleared. OpenInMainPanel starts a
 * 48-hour window and marks the next deposit as the first. OpenInGamePanel runs at level
 * settlement: on the first deposit it seeds the bank with the tier's completion gold, then adds
 * level rewards through PiggySaveMoney, capped at the tier's total. The tier is
 * PiggyCurrentPriceLevel, used as a key into the goods table.
 */
using System;
using ClientCore;
using Facebook;
using UnityEngine;
using UnityEngine.UI;

public class PiggyGiftManager
{
    private PiggyGiftManager()
    {
    }

    public static PiggyGiftManager instance
    {
        get
        {
            return ClientCore.TSingleton<PiggyGiftManager>.Singleton;
        }
    }
    
    /// <summary>
    /// 判断是否存数据
    /// </summary>
    /// <returns></returns>
    public bool JudgeTime()
    {
        // Only players at level 20 or above qualify; no time is checked despite the name.
        if (GameRecord.User.level < 20)
        {
            return false;
        }

        return true;
    }
    
    //点击开启猪猪存钱
    public void OpenInMainPanel()
    {
        GameRecord.User.OpenPiggyGift = true;
        GameRecord.User.PiggyOpenTime = DateTime.Now.ToString();
        GameRecord.User.PiggyEndTime = DateTime.Now.AddHours(48).ToString();
        GameRecord.User.IsPiggyGiftOpenSecond = true;
        GameRecord.User.IsFirstOpenPiggy = true;

        // GiftIsOpenTime follows the piggy end time, 48 hours ahead.
        GameRecord.User.GiftIsOpenTime = GameRecord.User.PiggyEndTime;

        TSingleton<GameRecord>.Singleton.SaveUser(true);
    }

    //在游戏里结算的时候加到猪猪里
    public void OpenInGamePanel()
    {
        Debug.Log("开始存钱");
        TableGoods currentPriceLevelGoods = TSingleton<TableDB>.Singleton.GoodsTable[GameRecord.User.PiggyCurrentPriceLevel];
        //关卡达成金币
        int goldCount = currentPriceLevelGoods.m_Send;
        //猪猪金币总数
        int piggyGoldCount = currentPriceLevelGoods.m_Count;
        //如果是首次打开猪猪，则初始化加上达成的金币数量
        if (GameRecord.User.IsFirstOpenPiggy)
        {
            // The first deposit replaces any earlier balance; later deposits only clamp to the cap
            // before adding.
            GameRecord.User.PiggyGoldNum = goldCount;
            GameRecord.User.IsFirstOpenPiggy = false;
        }
        //不是第一次开存钱罐的话
        else
        {
            //如果猪猪已满，则不超过上限
            if (GameRecord.User.PiggyGoldNum >= piggyGoldCount)
            {
                GameRecord.User.PiggyGoldNum = piggyGoldCount;
            }
        }
        PiggySaveMoney();
        TSingleton<GameRecord>.Singleton.SaveUser(true);
    }

    
    private void PiggySaveMoney()
    {
        TableGoods currentPriceLevelGoods = TSingleton<TableDB>.Singleton.GoodsTable[GameRecord.User.PiggyCurrentPriceLevel];
        //猪猪金币总数
        int piggyGoldCount = currentPriceLevelGoods.m_Count;
        //如果已经满了
        if (GameRecord.User.PiggyGoldNum >= piggyGoldCount)
        {
            GameRecord.User.PiggyGoldNum = piggyGoldCount;
        }
        else
        {
            // Until the bank is half full, the rate per reward unit is m_Sale truncated to int;
            // after that it is m_OriginalPrice truncated. Example: with cap 1000, balance 400,
            // rate 2 and levelRewardCount 50, the deposit adds 100 to reach 500. The next deposit
            // then uses m_OriginalPrice, since 500 >= 1000 / 2.
            int iSalePercent = (int) currentPriceLevelGoods.m_Sale;
            if (GameRecord.User.PiggyGoldNum >= piggyGoldCount / 2)
            {
                iSalePercent = (int) currentPriceLevelGoods.m_OriginalPrice;
            }

            GameRecord.User.PiggyGoldNum += TSingleton<GoodsManager>.Singleton.levelRewardCount * iSalePercent;
            // Clamps again so an overshoot never leaves the balance above the cap.
            if (GameRecord.User.PiggyGoldNum > piggyGoldCount)
            {
                GameRecord.User.PiggyGoldNum = piggyGoldCount;
            }
        }
    }
}
