/*
 * Keeps line power in memory, loaded from GameRecord.User by Init and copied back to the record on
 * each change.
 */
using ClientCore;
using UnityEngine;

public class LinePower {
    private static LinePower _instance;
    public static LinePower instance{
        get
        {
            if (_instance == null)
            {
                _instance = new LinePower();
            }
            return _instance;
        }
    }


    private int _curLinePower;//连接耐力值

    public void Init() {
        _curLinePower = ClientCore.GameRecord.User.linePower;
    }

    //消耗连接耐力
    public void UseLinePower(int count) {
        // Spending more than is left sets the value to 0 instead of going negative.
        if (_curLinePower-count>=0)
        {
            _curLinePower = _curLinePower - count;
            
        }
        else
        {
            _curLinePower = 0;
        }
        // This updates the record but, unlike AddLinePower, does not call SaveUser.
        ClientCore.GameRecord.User.linePower = _curLinePower;
    }
    //增加连接耐力值
    public void AddLinePower(int count)
    {
        // No upper limit is applied.
        _curLinePower = _curLinePower+ count;
        OnChangeLinPower();
    }

    public int linePower {
        get
        {
            return _curLinePower;
        }
    } 
    /// <summary>
    /// 改变连接耐力值时执行
    /// </summary>
    void OnChangeLinPower()
    {
        ClientCore.GameRecord.User.linePower = _curLinePower;
        TSingleton<GameRecord>.Singleton.SaveUser(true);
    }
}
