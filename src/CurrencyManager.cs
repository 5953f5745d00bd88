/*
 * Keeps an in-memory silver balance copied from GameRecord.User by Init; spending and earning
 * change it, send a statistics event carrying the player's level and the source, then write the
 * balance back and save the user record.
 */
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
public class CurrencyManager {

    private static CurrencyManager _instance;

    private CurrencyManager() {
        
    }

    public static CurrencyManager instance {
        // The instance is created on first access.
        get { _instance = _instance == null ? new CurrencyManager() : _instance; return _instance; }
    }

    private int _curSilver;//钻石值 

    public void Init()
    {
        // Until Init runs, the balance reads as 0.
        _curSilver = ClientCore.GameRecord.User.silver;
    }

    public int Silver {
        get { return _curSilver; }
    }

    /// <summary>
    /// 有足够的钻石
    /// </summary>
    public bool enoughSliver(int count) {
        // A count equal to the balance still passes.
        bool isEnough = false;
        if (_curSilver-count>=0)
        {
            isEnough = true;
        }
        return isEnough;
    }
    //减少钻石
    public void UseSilver(int count,CurrencyType currencyType)
    {
        // No balance check happens here, so the value can drop below zero unless enoughSliver is
        // checked first.
        _curSilver = _curSilver - count;
        var data = new Dictionary<StatEventParam,string>();
        data.Add(StatEventParam.Level, ClientCore.GameRecord.User.level.ToString());
        data.Add(StatEventParam.Gold_Source, currencyType.ToString());
        StatManager.instance.Event(StatEvent.Use_Gold,data,count);
        OnChangeSilver();
    }
    //增加钻石
    public void AddSilver(int count,CurrencyType currencyType)
    {
        _curSilver = _curSilver + count;
        var data = new Dictionary<StatEventParam,string>();
        data.Add(StatEventParam.Level, ClientCore.GameRecord.User.level.ToString());
        data.Add(StatEventParam.Gold_Source, currencyType.ToString());
        StatManager.instance.Event(StatEvent.Add_Gold,data,count);
        OnChangeSilver();
    }

    /// <summary>
    /// 改变钻石值时执行
    /// </summary>
    void OnChangeSilver()
    {
        // The in-memory value overwrites the record before the save.
        ClientCore.GameRecord.User.silver = _curSilver;

        TSingleton<GameRecord>.Singleton.SaveUser(true);
    }
}
