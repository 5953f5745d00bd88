/*
 * Regenerates stamina over time from a Unix-millisecond timestamp kept in
 * GameRecord.User.staminaLastTime. Init loads the value and limits from row 1 of GameCofnigTable,
 * then catches up points earned while the game was closed; Update repeats that check. Each earned
 * interval moves the timestamp forward by exactly that interval, so partial progress carries over.
 * Every change clamps to 0..maxStamina, writes the record, notifies NativeTools and saves.
 */
using ClientCore;
using Org.BouncyCastle.Utilities.Date;
using UnityEngine;
    /// <summary>
    /// 每次体力增加时刷新时间戳，如果 体力==值 不增加，相反增加后刷下时间戳。
    /// 每次打开游戏时，都要算出时间戳差距算出体力
    /// </summary>
    public class Stamina
    {

        private bool deviationFlag = false; // 当前体力值偏差标志

        private int maxStamina = 0; // 体力上限

        private bool timerFlag = false; // 恢复体力计时器标志
        private int _timerSpacing = 0; // 计时器间隔时间                

        private int _useStamina;   // 闯关消耗体力        
        public static  Stamina _instance;
        private int _curStamina;        
        public  bool isRecovering = false;
        private bool firstFlag =true;
      

        private Stamina()
        {
            
        }

        public static Stamina instance
        {
            get
            {
                _instance = _instance == null ? new Stamina() : _instance;
                return _instance;
            }
        }

        public int useStamina
        {
            get { return _useStamina; }
        }

        public int CurStamina
        {
            get { return _curStamina; }
            set { _curStamina = value; }
        }

        //检测是否体力正在恢复中...
        private bool CheckIsRecovering()
        {
            // Returns true whenever below the cap, even if no point is due yet.
            if (_curStamina < maxStamina)
            {
                int addValue = CheckStaminaAddValue();
               
                if (addValue >= 1)
                {
                    // Advances only by whole intervals used: spacing 300000 with 700000 ms elapsed
                    // gives 2 points and a 600000 move, leaving 100000 toward the next. The long
                    // cast keeps the product out of int range limits.
                    ClientCore.GameRecord.User.staminaLastTime += (long)addValue * _timerSpacing;  
                    IncreaseStamina( addValue , IncreaseStaminaSource.Recove );
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检测体力要要加多少
        /// stamina增加时（打完关，补偿，ad）要刷新staminaLastTime
        /// </summary>
        private int CheckStaminaAddValue()
        {
            // Integer division drops a partial interval; Init has to set _timerSpacing to a
            // nonzero value first, since long division by zero throws.
            long addValue =
                (DateTimeUtilities.CurrentUnixMs() - ClientCore.GameRecord.User.staminaLastTime) /
                _timerSpacing; // 计算恢复点数                           
            return (int) addValue;
        }
        //检测体力检测
        public void Update()
        {
            //体力恢复计时器维护 .. 只有当前体力值小于体力上限值时，才进行体力恢复计时器的维护、体力值恢复处理
            if (CheckIsRecovering())
            {
                isRecovering = true;
            }
            else
            {
                isRecovering = false;
            }
        }

        //增加体力值                        
    public void IncreaseStamina(int addValue, IncreaseStaminaSource source)
        {
            // Points past maxStamina are dropped, although the timestamp has already advanced for
            // them.
            int stamina = Mathf.Clamp(_curStamina + addValue, 0, maxStamina);

             _curStamina = stamina;
            OnChangeStamina();
        }
    public void IncreaseStamina()
    {
        IncreaseStamina ( useStamina ,IncreaseStaminaSource.Level) ;
    }
    //减少体力值
        public void DecreaseStamina(int value)
        {
           
            // At the cap the timestamp is not advanced, so it restarts now; otherwise the time
            // spent full would pay out points at once.
            if (_curStamina == maxStamina)
            {
                ClientCore.GameRecord.User.staminaLastTime = DateTimeUtilities.CurrentUnixMs();  
            }
            int stamina = Mathf.Clamp(_curStamina - value, 0, maxStamina);
            _curStamina = stamina;
            OnChangeStamina();
        }
    public void DecreaseStamina()
    {
        if (!staminaIsInfinite)//无限体力的情况下 消耗不恢复体力
        {
            DecreaseStamina(useStamina);
        }
    }

    private void OnChangeStamina() {
        // The flag follows fullness here; Update later overwrites it from CheckIsRecovering.
        isRecovering = !isFullStamina;
        ClientCore.GameRecord.User.stamina = _curStamina;
     
        NativeTools.instance.ChangeStamia( _curStamina );
      
        TSingleton<GameRecord>.Singleton.SaveUser(true);
    }
    public int stamina
    {
        get { return _curStamina; }
    }
    /// <summary>
    /// 体力小于等于0 返回false
    /// </summary>
    public bool enoughStamina
    {
        get { return _curStamina > 0 || staminaIsInfinite;}
    }
    /// <summary>
    /// 体力是否已满
    /// </summary>
    public bool isFullStamina
    {
        get { return _curStamina == maxStamina; }
    }

    public bool staminaIsInfinite
    {
        get { return ClientCore.GameRecord.User.staminaIsInfinite == 1; }
    }
    //初始化
    public void Init()
    {
        _curStamina = ClientCore.GameRecord.User.stamina;
        // With an empty table the limits stay 0; a missing row 1 logs and returns before the
        // catch-up check.
        if (TSingleton<TableDB>.Singleton.GameCofnigTable.RowCount() > 0)
        {
            if (!TSingleton<TableDB>.Singleton.GameCofnigTable.ContainsRow(1))
            {
                ToolsFunctions.LogError(StringUtils.LinkText(new object[] { "Init Scene Error! GameCofnigTable id error! GameCofnigTable id is[", 1, "]" }));
                return;
            }
            maxStamina = TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_MaxStamina;
            // Recover time is multiplied by 1000, so the table value is in seconds and the spacing
            // in milliseconds.
            _timerSpacing = 1000 * TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaRecoverTime;
            _useStamina = TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_UseStamina;
            NativeTools.instance.SetStamina(_curStamina,maxStamina,TSingleton<TableDB>.Singleton.GameCofnigTable[1].m_StaminaRecoverTime);
        }

        // Catches up for time passed since the stored timestamp.
        CheckIsRecovering();
    }

    public int MaxStamina { get { return maxStamina; } }
    public int TimerSpacing { get { return _timerSpacing; } }
    }
