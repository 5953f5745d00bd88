/*
 * Runs the in-level HUD window of the match game: it shows the level's collection targets and
 * remaining steps, and it listens on Messenger channels for energy, step and collected-piece
 * changes, flying each collected piece to its target icon. OnShow resets per-level state and fills
 * the HUD, then starts the ShowTarget coroutine. That coroutine plays the intro, checks the
 * tutorial and places pre-selected or awarded special pieces on the board, keeping GridManager's
 * touch lock held until their placement tweens finish. Each frame, Update closes the settings
 * popup on an outside click, opens the reward window after a watched ad, starts a deferred guide
 * once the board settles, reveals the skip button after the targets are met and toggles the ad
 * buttons. Leaving the level goes through _chooseCount: showVictory sets 1 and CloseGame sets 2,
 * and OnHide reads it to start the victory or return-to-hall coroutine. OnDestroy disposes the
 * subscriptions made in OnCreated.
 */
using ClientCore;
using ClientCore.MatchGame.Piece;
using DG.Tweening;
using SharpCore.Messaging;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GamePanelControl : BaseWindow
{
    /// <summary>
    /// Holds the most recently awoken panel, so other code can reach the HUD without a reference;
    /// it is only set once Awake has run.
    /// </summary>
    public static GamePanelControl instance;

    [HideInInspector]
    public bool isShouJi = false;

    public Image itemsMask;

    public Image SettingImage;
    /// <summary>
    /// Tracks whether SettingImage is shown; OpenSetting toggles it and CloseSetting checks it
    /// every frame.
    /// </summary>
    private bool IsOpen;
    public Image SoundButton;//点击改变音效
    public Sprite soundOpen;
    public Sprite soundClose;

    public Image MusiceButton;//点击改变音乐
    public Sprite musicOpen;
    public Sprite musicCloese;

    /// <summary>
    /// rqeTexts, reqImages, reqRectTransform, gouImage, shoujiImage and shoujiText are parallel
    /// arrays indexed by target slot. Target fills slots from 0 and stops at rqeTexts.Length, so
    /// the other arrays need at least that many entries.
    /// </summary>
    public Text[] rqeTexts;//目标数量
    public Image[] reqImages;//目标图标
    public RectTransform[] reqRectTransform;
    public Image[] gouImage;//目标完成打勾符号
    /// <summary>
    /// Target intro animator: ShowTarget activates it, sets its "state" to 1 after 1.5 s and hides
    /// it 0.5 s later.
    /// </summary>
    public Animator ShoujiWu;
    public Image[] shoujiImage;
    public Text[] shoujiText;
    public Text BuShuText;//剩余步数
    /// <summary>
    /// Cached step count, written only by Step; OnStepChanged updates the text without touching it.
    /// </summary>
    private int bushu;
    public Image SettingButton;
    public Text levelcount;//关卡目数
    public Image nengliangImage;//能量花
    public GameItemManager propsItems;
    public Image shengliImage;
    public GameObject targetContent;
    public Image GoldImage;
    public Text rewardText;
    public Image ShouJiKuangImage;

    public Canvas hammerFree;                  //1个锤子时显示免费使用'拉筛子'按钮特效

    public Sprite[] ShouJiKuangSprite;//收集框材质

    public GameObject SkipObj;

    public GameObject TipsObj;

    public GameObject videoButton;

    public GameObject hammerRed;

    /// <summary>
    /// Exit choice read by OnHide: 0 starts nothing, 1 runs the victory coroutine and 2 returns to
    /// the hall. OnShow resets it to 0.
    /// </summary>
    int _chooseCount = 0;

    /// <summary>
    /// Tokens returned by Messenger.Default.Subscribe; OnDestroy disposes them so the handlers stop
    /// firing once the panel is gone.
    /// </summary>
    IDisposable _rainbowChangeEvent;
    IDisposable _stepChangeEvent;
    IDisposable _pieceChangeEvent;
    /// <summary>
    /// Seconds the targets must stay finished, with isShowSkip set, before Update reveals SkipObj.
    /// </summary>
    const float _FinishTime = 3f;
    float _waitTime = 0;
    public bool isShowSkip = false;//结束目标的时候能否跳过动画
    /// <summary>
    /// One-second polling interval shared by the guide check, the hammer-badge refresh and the
    /// initial wait in WaitShowGuide.
    /// </summary>
    const float _CHECKTIME = 1.0f;
    /// <summary>
    /// Accumulates frame time for the deferred guide check; Update also zeroes it when the skip
    /// button appears.
    /// </summary>
    float _updateTime = 0.0f;
    float _updateVideobreathe = 0.0f;
    float _updateVideoTimer = 0f;
    /// <summary>
    /// Accumulates frame time so the hammer badge queries ad availability at most once per
    /// _CHECKTIME.
    /// </summary>
    float _updateHammerTimer = 0f;
    public bool isShowTips = true;
    /// <summary>
    /// Registers this panel as the shared instance when Unity awakens the object.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    protected override void OnCreated()
    {
        base.OnCreated();
        // Each subscription is keyed by a channel name and typed by the delegate cast; the tokens
        // are kept so OnDestroy can unsubscribe.
        _rainbowChangeEvent = Messenger.Default.Subscribe("ChangeRainbow",
            (Action<float>)OnRainbowChanged);

        _stepChangeEvent = Messenger.Default.Subscribe("ChangeStep",
            (Action<int>)OnStepChanged);

        _pieceChangeEvent = Messenger.Default.Subscribe("ChangePiece",
            (Action<BasePiece>)OnPieceChanged);

        // The current level's gold-table row gives a difficulty index into ShouJiKuangSprite, so
        // the array needs an entry for every m_LevelHard value. Tiled mode repeats the sprite to
        // fill the frame rather than stretching it.
        var tableLevelGold = TSingleton<TableDB>.Singleton.LevelGoldTable[GameRecord.User.level];
        ShouJiKuangImage.sprite = ShouJiKuangSprite[tableLevelGold.m_LevelHard];
        ShouJiKuangImage.type = Image.Type.Tiled;
    }

    void OnRainbowChanged(float oldCount)
    {
        // Tweens the energy fill from its current amount toward rainbowCount; Unity clamps
        // fillAmount to 0..1. The duration is rainbowCount capped at one second. For example, a
        // count of 0.4 tweens for 0.4 s, while a count of 2 fills fully in 1 s. oldCount is not
        // used.
        LeanTween.value(nengliangImage.fillAmount, TSingleton<ItemManager>.Singleton.rainbowCount,
            Mathf.Min((float)(1 * TSingleton<ItemManager>.Singleton.rainbowCount), 1f))
            .setOnUpdate((val) =>
            {
                // The tween can outlive the panel, and OnDestroy nulls nengliangImage, so updates
                // after destruction are skipped.
                if (nengliangImage != null)
                    nengliangImage.fillAmount = val;
            })
            .setEaseInOutSine();
    }

    void OnStepChanged(int step)
    {
        BuShuText.text = step.ToString();
    }

    void OnPieceChanged(BasePiece piece)
    {
        if (piece.name != "tree")
        {
            // Trees are not collection targets. For other pieces the target manager returns the
            // slot index and whether a flight is already running for that color.
            var pieceNum = GridManager.Instance().targetManager.GetTargetNum(piece.pieceColor);
            if (!pieceNum.isFly)
            {
                // A flight starts only when isFly is false; the index picks the slot whose icon
                // becomes the flight's destination.
                PlayCollectAnim(piece, reqImages[pieceNum.index], pieceNum.index);
            }
        }

    }

    /// <summary>
    /// Scratch list of candidate cells, rebuilt by each InitItemCreate call.
    /// </summary>
    List<BasePiece> _piece = new List<BasePiece>();
    List<BasePiece> _bombpiece = new List<BasePiece>();
    List<int> _count = new List<int>();
    /// <summary>
    /// Target keys filled by Target; InitItemCreate skips cells whose piece object has one of these
    /// names, so special pieces never replace a collectible.
    /// </summary>
    List<string> _strName = new List<string>();
    /// <summary>
    /// Clones currently flying to target icons; PlayCollectAnim adds each clone and its completion
    /// callback removes it.
    /// </summary>
    List<GameObject> pieceAnimations = new List<GameObject>();

    public void InitItemAd()
    {
        // The nested ifs act as one AND. The add-item ad is preloaded only from level 4 on, when
        // the user has no hammers, has seen fewer than 3 level ads and the ad position has quota
        // left.
        if (GridManager.Instance().getLevelConfig().getIntLevelName() >= 4)
            if (GameRecord.User.itemChuiziCount == 0 && GameRecord.User.ShowlevelAdCount < 3)
                if (AdManager.instance.IsEnoughCount((int)PositionType.AddItemBtn))
                    AdManager.instance.LoadAd((int)PositionType.AddItemBtn);

    }
    protected override void OnShow(params object[] param)
    {
        GSoundManager.instance.PlayAudio((int)GameSoundEnum.selectMenu);
        // Cleared so that a reward flag left from an earlier session does not open the profits
        // window in this level.
        _watched = false;
        InitItemAd();
        _chooseCount = 0;
        isShowSkip = false;
        _waitTime = 0f;
        isShowTips = true;
        SkipObj.SetActive(false);
        // Target and Step run after the flags are reset, so the HUD shows this level's goals and
        // step count before the intro starts.
        Target();
        Step();
        levelcount.text = "Lv:" + GridManager.Instance().getLevelConfig().levelname;
        // The sound and music icons mirror the PlayerData flags; each else-if branch acts as a
        // plain else.
        if (PlayerData.instance.isSoundOpen)
        {
            SoundButton.sprite = soundOpen;           //声音开启
        }
        else if (!PlayerData.instance.isSoundOpen)
        {
            SoundButton.sprite = soundClose;             //声音关闭
        }

        if (PlayerData.instance.IsMusicOpen)
        {

            MusiceButton.sprite = musicOpen;         //音乐开
        }
        else if (!PlayerData.instance.IsMusicOpen)
        {
            MusiceButton.sprite = musicCloese;            //音乐关
        }
        // Clears a skip flag left from the previous level so the new level's end sequence starts
        // fresh.
        GridManager.Instance().isFinishSkip = false;
        GoldImage.gameObject.SetActive(false);
        SettingButton.GetComponent<Button>().enabled = true;
        // Started last, after all reset state is in place, because the coroutine reads the HUD
        // positions and grants the starting items.
        StartCoroutine(ShowTarget());
    }

    private IEnumerator ShowTarget()
    {

        GridManager.Instance().HideGasFish();
        GridManager.Instance().HideMouseSpriet();
        // The delays below add up to 2.6 s of intro (0.6 + 1.5 + 0.5) before the guide check and
        // item placement run.
        GridManager.instance.createManager.ParticleShow();
        yield return new WaitForSeconds(0.6f);
        ShoujiWu.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        ShoujiWu.SetInteger("state", 1);
        // Removes the board mask once the intro animator switches to state 1.
        GridManager.Instance().createManager.mask.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);          //点击后计时开始前面的次数
        ShoujiWu.gameObject.SetActive(false);
        // Bomb and rainbow pieces created later by the prepare states fly out from the step
        // counter and the energy flower. The bomb source is pushed 0.5 back on z.
        MainState_PrepareBomb.instance.flySrcPosition = BuShuText.transform.position + new Vector3(0f, 0f, 0.5f);
        MainState_PrepareRainbow.instance.flySrcPosition = nengliangImage.transform.position;
        // The guide check runs before UseItem, so guide-related cells are known when
        // InitItemCreate filters out guide pieces.
        CheckGuide();
        UseItem();

        // The add-steps reward grants 2 steps only when the gold effect finishes. The flag is
        // cleared in the same callback, so the steps are granted once.
        if (TSingleton<GoodsManager>.Singleton._isWatchAddSteps)
        {
            EffectManager.playGoldShowEffect(this.BuShuText.transform.position, delegate ()
            {
                GridManager.Instance().targetManager.addStepCallback(2);
                TSingleton<GoodsManager>.Singleton._isWatchAddSteps = false;
            });
        }
        GSoundManager.instance.PlayMusic(SceneType.GAME, "bgm_game", true);
    }

    private void CheckGuide()
    {

        // A GuideId of 0 means no pending guide. A guide whose unlock level differs from the
        // current level is dropped: its object is hidden and GuideId is reset to 0.
        if (PlayerData.instance.GuideId > 0)
        {
            var curGuideCfg = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
            if (curGuideCfg.m_UnlockLevel != GridManager.Instance().getLevelConfig().getIntLevelName())
            {
                // 当前引导和当前进入关卡没有关联
                if (GridManager.Instance().createManager != null)
                {
                    GridManager.Instance().createManager.guide.gameObject.SetActive(false);
                }
                PlayerData.instance.GuideId = 0;
            }
            else
            {
                if (GuideManager.instance.curGuideCfg != null)
                {
                    GuideManager.instance.ShowGuide();
                }
            }
        }

    }

    private void UseItem()
    {
        var hasItem = false;

        string level = GridManager.instance.level.levelname;
        // Each entry in _itemId places its piece(s) and uses up one of the matching stock: id 0
        // places a small bomb (1003), id 1 a rainbow (1001), and id 2 a middle bomb (1002) plus a
        // rainbow. Duplicate entries place duplicates.
        for (int i = 0; i < TSingleton<ItemManager>.Singleton._itemId.Count; i++)
        {
            hasItem = true;
            if (TSingleton<ItemManager>.Singleton._itemId[i] == 0)
            {
                GameRecord.User.itemZhaDanCount--;
                InitItemCreate(1003, "Small");

            }
            if (TSingleton<ItemManager>.Singleton._itemId[i] == 1)
            {
                GameRecord.User.itemCaihongCount--;
                InitItemCreate(1001, "rainbow");
            }
            if (TSingleton<ItemManager>.Singleton._itemId[i] == 2)
            {
                GameRecord.User.itemZhaYaoCount--;
                InitItemCreate(1002, "Middle");
                InitItemCreate(1001, "rainbow");
            }
        }
        // The decremented stock is saved before the selection is cleared.
        TSingleton<GameRecord>.Singleton.SaveUser(true);

        TSingleton<ItemManager>.Singleton.isSelect = false;
        TSingleton<ItemManager>.Singleton._itemId.Clear();

        if (GameRecord.User.IsOpenMachine && PlayerData.instance.ContinuousPassLevels > 0)
        {
            hasItem = true;
            // The streak is clamped to 1..3 to choose the machine table row. For example, a streak
            // of 5 reads row 3, and a streak of 1 reads row 1.
            var tableGourmetMachine = TSingleton<TableDB>.Singleton.GourmetMachineTable[Mathf.Min(3, Mathf.Max(1, PlayerData.instance.ContinuousPassLevels))];
            if (tableGourmetMachine.m_addRainbow > 0)
            {
                InitItemCreate(1001, "rainbow", true);
            }
            if (tableGourmetMachine.m_addLittltBomb > 0)
            {
                InitItemCreate(1003, "Small", true);
            }
            if (tableGourmetMachine.m_addStep > 0)
            {
                GridManager.Instance().targetManager.addStepCallback(tableGourmetMachine.m_addStep);
                // Refreshes the step text after the machine adds steps, since addStepCallback does
                // not touch this panel's text.
                Step();
            }
        }

        if (GameRecord.User.IsGetStartProp)
        {
            hasItem = true;
            GameRecord.User.IsGetStartProp = false;
            TSingleton<GameRecord>.Singleton.SaveUser(true);// 确保已领取的道具，杀掉进程后，保证不发放新道具，道具只发一份
            InitItemCreate(1001, "Large", true);
        }

        // The lock is set after the pieces are queued. Their tweens finish on later frames, and
        // the final tween in CreatFly clears touchLock and dropLock. With nothing placed, both
        // locks are released here at once.
        GridManager.Instance().touchLock = true;
        if (!hasItem)
        {
            GridManager.Instance().touchLock = false;
            GridManager.Instance().dropLock = false;
        }

        // Clears the GoodsManager victory flags at level start.
        TSingleton<GoodsManager>.Singleton.isVectory = false;
        TSingleton<GoodsManager>.Singleton._isVictoryShowRandomAd = false;
    }

    private void InitItemCreate(int itemId, string pieceColor, bool isFoodMachine = false)
    {
        _piece.Clear();
        GridManager grid = GridManager.Instance();
        // The board is scanned as a 12-by-9 grid with i as x and j as y. A cell qualifies only if
        // it has a middle piece, no top piece, is not special, an obstacle or a guide cell, and
        // its object name is not a target name.
        for (int i = 0; i < 12; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (grid.m_grids[i, j].middlePiece != null && grid.m_grids[i, j].topPiece == null && !Common.isStringASpecial(grid.m_grids[i, j].middlePiece.name) && !Common.isStringAObstacle(grid.m_grids[i, j].middlePiece.name) && !GuideManager.instance.IsGuidePiece(i, j))
                {
                    _piece.Add(grid.m_grids[i, j].middlePiece);
                    // The piece is added first and then removed if its object name matches a
                    // target key, which excludes it from the candidates.
                    for (int k = 0; k < _strName.Count; k++)
                    {
                        if (grid.m_grids[i, j].middlePiece.getGameObject().name == _strName[k])
                        {
                            _piece.Remove(grid.m_grids[i, j].middlePiece);
                        }
                    }
                }
            }
        }

        // Only purchased items are reported: the level stat flag for the item is set and a use
        // event is sent with its statistics id and price. Food-machine and start-prop pieces are
        // not reported.
        if (!isFoodMachine)
        {
            string level = GridManager.instance.level.levelname;
            if (itemId == 1001)
            {
                GridManager.instance.levelStat.buy_1001 = 1;
            }
            else if (itemId == 1002)
            {
                GridManager.instance.levelStat.buy_1002 = 1;
            }
            else if (itemId == 1003)
            {
                GridManager.instance.levelStat.buy_1003 = 1;
            }

            Dictionary<StatEventParam, String> Param1 = new Dictionary<StatEventParam, string>();
            Param1.Add(StatEventParam.Level, level);
            Param1.Add(StatEventParam.Item_Id, TSingleton<TableDB>.Singleton.GoodsTable[itemId].m_StatisticsId.ToString());
            StatManager.instance.Event(StatEvent.Level_UseItem, Param1);
            StatManager.instance.Use(TSingleton<TableDB>.Singleton.GoodsTable[itemId].m_StatisticsId.ToString(), 1, TSingleton<TableDB>.Singleton.GoodsTable[itemId].m_Price);
        }

        BasePiece piece = null;
        // At least one candidate cell must exist, because the random index is used directly on
        // _piece.
        var index = UnityEngine.Random.Range(0, _piece.Count);
        if (pieceColor == "rainbow")
        {
            // Rainbows get the "rainbow" color; every other call builds a Bomb whose color is the
            // size name passed in ("Small", "Middle" or "Large").
            piece = new Rainbow(_piece[index].x, _piece[index].y, pieceColor, 10);

        }
        else
        {
            piece = new ClientCore.MatchGame.Piece.Bomb(_piece[index].x, _piece[index].y, pieceColor);

        }
        // The new piece takes over the chosen cell's middle slot at once, while the replaced
        // piece's object stays visible until CreatFly despawns it on arrival.
        AddBomb(piece, _piece[index].x, _piece[index].y);
        CreatFly(piece, _piece[index]);

    }


    private void CreatFly(BasePiece piece, BasePiece _piece)
    {
        // The trail effect spawns 6 units above the new piece and is parented to it, and it is
        // despawned when its own 0.4 s move ends.
        var flyEffect = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_nengliang_huishou", PREFAB_TYPE.EFFECT, 1);
        flyEffect.transform.position = piece.getGameObject().transform.position + new Vector3(0f, 6f, 0f);
        flyEffect.transform.SetParent(piece.getGameObject().transform);
        // 计算起始点、转折点
        var pointOutsidePoint = piece.getGameObject().transform.position + new Vector3(0f, 10f, 0f);
        var pointMiddleOut = piece.getGameObject().transform.position + new Vector3(0f, 8f, 0f);
        var pointOnePiece = piece.getGameObject().transform.position + new Vector3(0f, 4f, 0f);
        // The points run from 10 units above the new piece, through 8 and 4 above it, down to the
        // replaced piece, forming one Bezier segment that drops the new piece into the cell.
        var points = new Vector3[] {
            pointOutsidePoint,
            pointMiddleOut,
            pointOnePiece,
            _piece.getGameObject().transform.position
        };
        var path = new LTBezierPath(points);
        LeanTween.move(flyEffect, path, 0.4f).setOnComplete(() =>
        {
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(flyEffect, PREFAB_TYPE.EFFECT);
        });


        // Sequence after the 0.4 s drop: a spawn effect and sound play, the old piece object
        // returns to the pool, the animator "State" is set to 5, and then a 0.5 s and a 0.1 s move
        // to z 0 run. The locks are released about 1.0 s after the flight starts.
        LeanTween.move(piece.getGameObject(), path, 0.4f).setOnComplete(() =>
        {
            var effectobject = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_zhadanshengcheng", PREFAB_TYPE.EFFECT, 1);
            effectobject.transform.position = piece.getGameObject().transform.position + new Vector3(0f, 0f, 0.1f);
            effectobject.transform.SetParent(piece.getGameObject().transform);
            GSoundManager.instance.PlayAudio((int)GameSoundEnum.CreatNewObject);
            // The old object may already be gone, so it is despawned only if it still exists.
            if (_piece.getGameObject() != null)
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(_piece.getGameObject(), PREFAB_TYPE.PIECE);
            piece.getGameObject().transform.GetComponentInChildren<Animator>().SetInteger("State", 5);
            LeanTween.moveZ(piece.gameObject, 0f, 0.5f).setOnComplete(() =>
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effectobject, PREFAB_TYPE.EFFECT);
                // The piece is already at z 0 here, so this 0.1 s tween works as a short wait
                // before input is unlocked.
                LeanTween.moveZ(piece.gameObject, 0f, 0.1f).setOnComplete(() =>
                {
                    GridManager.Instance().touchLock = false;
                    GridManager.Instance().dropLock = false;
                });
            });
        });
    }


    private void AddBomb(BasePiece piece, int x, int y)
    {
        // Replaces the cell's middle reference; passing null just clears the cell.
        GridManager.Instance().m_grids[x, y].middlePiece = piece;

        if (piece != null)
        {
            piece.refreshComponent();
            // During a bonus ending, a striped piece not in row 0 whose cell can drop is flagged
            // to crush on landing, so items placed then are cleared when the bonus finishes.
            if (GridManager.Instance().targetManager.isBonusEnd)
            {// 有加时奖励时 对使用的导具数量做判断并堆积，以在加时奖励结束后，堆积的道具被消除
                if (piece.name == "striped" && piece.y > 0
                    && GridManager.Instance().m_grids[x, y].checkDrop())
                {
                    piece.isLandToCrush = true;
                }
            }
            // Lets the grid run its landing logic for the new piece as if it had dropped in.
            GridManager.Instance().pieceLandedCheck(piece);
        }
    }




    private void Update()
    {
        CloseSetting();
        // The ad callback only sets a flag; the reward window is opened here on the main update
        // loop, with the gold amount from ActivityTable row 15. The flag is cleared first, so the
        // window opens once per reward.
        if (_watched)
        {
            _watched = false;
            TSingleton<UIManager>.Singleton.ShowWindow("GetProfits",
                new object[] { TSingleton<TableDB>.Singleton.ActivityTable[15].m_GoldAward, false, RewardType.None, 0, CurrencyType.WACTCHVIDEO },
                UILayer.Popup, null, true);
        }

        // After ShowGuide, the check waits for over one second of frames. Because _updateTime is
        // reset only on success, it then re-checks every frame until all tweens have stopped, all
        // pieces are stable and touch is unlocked.
        if (_isGuideStart)
        {
            _updateTime += Time.deltaTime;
            if (_updateTime > _CHECKTIME)
            {
                var grid = GridManager.Instance();


                if (grid.isAllPieceStopTweening()
                    && grid.IsAllPieceStable()
                    && !grid.touchLock)
                {
                    GuideManager.instance.ShowGuide();

                    _isGuideStart = false;
                    // Item use was blocked by ShowGuide; it is unblocked only once the guide is
                    // actually shown.
                    grid.itemLock = false;
                    _updateTime = 0f;
                }
            }
        }
        if (GridManager.Instance().targetManager.isFinishTarget)
        {
            // The skip button appears after 3 s of accumulated time, and isShowSkip is cleared so
            // it is shown only once.
            if (isShowSkip)
            {
                _waitTime += Time.deltaTime;
                if (_waitTime > _FinishTime)
                {
                    SkipObj.SetActive(true);

                    _updateTime = 0f;
                    isShowSkip = false;
                }
            }

            // Both ad prompts are hidden while the level's end sequence runs.
            videoButton.SetActive(false);
            hammerRed.SetActive(false);
        }
        else
        {
            UpdateVideoButton();
            var hammerMax = TSingleton<TableDB>.Singleton.AdTable[(int)PositionType.AddItemBtn].maxCount;       //最大出现次数
            // The hammer badge needs all of the following: fewer shows than the ad table's
            // maxCount, a level at or above its adLevel, no hammers in stock, fewer than 3 level
            // ads and ad quota left. If any fails, the badge is hidden at once.
            if (GameRecord.User.ShowTryDaoju < hammerMax &&
                GridManager.Instance().getLevelConfig().getIntLevelName() >= TSingleton<TableDB>.Singleton.AdTable[(int)PositionType.AddItemBtn].adLevel &&
                GameRecord.User.itemChuiziCount == 0 &&
                GameRecord.User.ShowlevelAdCount < 3 &&
                AdManager.instance.IsEnoughCount((int)PositionType.AddItemBtn))
            {
                _updateHammerTimer += Time.deltaTime;
                // At about 60 fps the video check runs roughly every 60 frames, not every frame.
                if (_updateHammerTimer >= _CHECKTIME)
                {
                    hammerRed.SetActive(AdManager.instance.HasVideo(RewardVideoSource.Hammer.ToString()));
                    _updateHammerTimer = 0;
                }
            }
            else
            {
                hammerRed.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 完成消除跳过  特效播面板
    /// </summary>
    public void SkipGame()
    {
        // The skip pays out gold: each remaining step is worth 1, and each striped or bomb piece
        // left on the board adds the level table's reward for its color. For example, 5 steps plus
        // two "Small" bombs with m_RewardSmall 10 add 25. Drops are locked and isFinishSkip is set
        // before victory is shown.
        SkipObj.GetComponent<Animator>().SetInteger("state", 1);
        GridManager grid = GridManager.Instance();
        grid.dropLock = true;
        grid.isFinishSkip = true;
        TSingleton<GoodsManager>.Singleton.levelRewardCount += grid.targetManager.getStep();
        for (int i = 0; i < 12; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                if (grid.m_grids[i, j].middlePiece != null)
                {
                    if (grid.m_grids[i, j].middlePiece.name == "striped" || grid.m_grids[i, j].middlePiece.name == "bomb")
                    {
                        if (grid.m_grids[i, j].middlePiece.pieceColor == "Little")
                        {
                            TSingleton<GoodsManager>.Singleton.levelRewardCount += TSingleton<TableDB>.Singleton.LevelGoldTable[grid.getLevelConfig().getIntLevelName()].m_RewardLittle;
                        }
                        else if (grid.m_grids[i, j].middlePiece.pieceColor == "Small")
                        {
                            TSingleton<GoodsManager>.Singleton.levelRewardCount += TSingleton<TableDB>.Singleton.LevelGoldTable[grid.getLevelConfig().getIntLevelName()].m_RewardSmall;
                        }
                        else if (grid.m_grids[i, j].middlePiece.pieceColor == "Middle")
                        {
                            TSingleton<GoodsManager>.Singleton.levelRewardCount += TSingleton<TableDB>.Singleton.LevelGoldTable[grid.getLevelConfig().getIntLevelName()].m_RewardMiddle;
                        }
                        else if (grid.m_grids[i, j].middlePiece.pieceColor == "Large")
                        {
                            TSingleton<GoodsManager>.Singleton.levelRewardCount += TSingleton<TableDB>.Singleton.LevelGoldTable[grid.getLevelConfig().getIntLevelName()].m_RewardLarge;
                        }
                        else if (grid.m_grids[i, j].middlePiece.pieceColor == "bomb")
                        {
                            // Pieces whose color is "bomb" are paid with the rainbow reward
                            // column; pieces with other colors add nothing.
                            TSingleton<GoodsManager>.Singleton.levelRewardCount += TSingleton<TableDB>.Singleton.LevelGoldTable[grid.getLevelConfig().getIntLevelName()].m_RewardRainbow;
                        }
                    }
                }
            }
        }
        showVictory();
    }


    private bool _isGuideStart = false;

    public void ShowGuide()
    {

        // Blocks item use right away; Update shows the guide once the board settles, and only then
        // clears itemLock.
        GridManager.Instance().itemLock = true;
        _isGuideStart = true;
    }

    /// <summary>
    /// Coroutine variant of the deferred guide: it waits one second, then polls every `time`
    /// seconds until tweens stop and pieces are stable. Unlike the Update path, it does not check
    /// touchLock or clear itemLock.
    /// </summary>
    private IEnumerator WaitShowGuide(float time)
    {

        yield return new WaitForSeconds(_CHECKTIME);
        var grid = GridManager.Instance();
        while (!grid.isAllPieceStopTweening()
            || !grid.IsAllPieceStable())
        {
            yield return new WaitForSeconds(time);
        }
        GuideManager.instance.ShowGuide();
    }

    public void showVictory()
    {
        // Drops are locked and _chooseCount is set before Close, so OnHide starts the victory
        // coroutine.
        GridManager.Instance().dropLock = true;
        _chooseCount = 1;
        Close();
    }

    private IEnumerator wairForVec()
    {

        // The grid hides during the 1.8 s wait before the piggy gift check and the victory window.
        GridManager.instance.createManager.GridHide();
        yield return new WaitForSeconds(1.8f);

        // 神秘礼包
        CheckPiggyGift();

        // 关卡过完奖励金币后，弹出胜利结算界面 
        TSingleton<UIManager>.Singleton.ShowWindow("GameVictory", new object[0], UILayer.Popup, null, false);
        // Energy and bomb-use counters are zeroed after the victory window is requested, ready for
        // the next level.
        TSingleton<ItemManager>.Singleton.rainbowCount = 0;
        TSingleton<ItemManager>.Singleton.useBombCount = 0;
    }

    private void CheckPiggyGift()
    {
        try
        {
            // The gift opens only if it has not been opened yet, the manager's time check passes,
            // and either a stored time is missing or the stored end time is already past. For
            // example, an end time 10 seconds ago gives a positive difference.
            if (!GameRecord.User.OpenPiggyGift && PiggyGiftManager.instance.JudgeTime())
            {
                if (string.IsNullOrEmpty(GameRecord.User.PiggyOpenTime) || string.IsNullOrEmpty(GameRecord.User.PiggyEndTime) || (DateTime.Now - DateTime.Parse(GameRecord.User.PiggyEndTime)).TotalSeconds > 0)
                {
                    TSingleton<PiggyGiftManager>.Singleton.OpenInMainPanel();
                }
            }
        }
        catch
        {
            // DateTime.Parse throws on text it cannot parse; the catch logs the stored value and
            // no gift is opened.
            Debug.LogError("time exception:" + GameRecord.User.PiggyEndTime);
        }
    }


    /// <summary>
    /// These counts are passed to StatManager.Use as the used quantity. OnShow does not reset them,
    /// so they keep counting for as long as this panel object exists.
    /// </summary>
    int UseHammerCount = 0;				//使用锤子数量
    int UseBigHammerCount = 0;			//使用大锤子数量

    /// <summary>
    /// 使用'锤子'道具
    /// </summary>
    public void UseChuiZi()
    {
        var curGuideCfg = GuideManager.instance.curGuideCfg;

        // During this tutorial step the hammer is used without a stock check or stats, so the
        // guide can proceed even with no hammers.
        if (curGuideCfg != null && curGuideCfg.m_ID == 18)                           //第五关教学
        {
            GameItemManager.instance.onItemClick(0);
            return;
        }

        // This method does not change itemChuiziCount; it only triggers item slot 0 and reports
        // goods 1004 usage.
        if (GameRecord.User.itemChuiziCount > 0)
        {
            GameItemManager.instance.onItemClick(0);
            UseHammerCount++;

            string level = GridManager.instance.level.levelname;
            Dictionary<StatEventParam, String> Param1 = new Dictionary<StatEventParam, string>();
            Param1.Add(StatEventParam.Level, level);
            Param1.Add(StatEventParam.Item_Id, TSingleton<TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString());
            StatManager.instance.Event(StatEvent.Level_UseItem, Param1);
            StatManager.instance.Use(TSingleton<TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString(), UseHammerCount, TSingleton<TableDB>.Singleton.GoodsTable[1004].m_Price);
            GridManager.instance.levelStat.buy_hammer1++;
        }
        else
        {
            // With no stock, the buy window opens; buybomb tells it which goods to offer.
            TSingleton<ItemManager>.Singleton.buybomb = (int)GoodsID.hammer;
            TSingleton<UIManager>.Singleton.ShowWindow("BuyBomb", new object[0], UILayer.Popup, null, true);
        }


    }

    /// <summary>
    /// 使用'拉筛子'道具
    /// </summary>
    public void UseSwitch()
    {
        // Slot 1 is triggered with no stats; with no stock, the buy window offers the zhadaoju
        // goods.
        if (GameRecord.User.itemSwitchCount > 0)
        {
            GameItemManager.instance.onItemClick(1);
        }
        else
        {
            TSingleton<ItemManager>.Singleton.buybomb = (int)GoodsID.zhadaoju;
            TSingleton<UIManager>.Singleton.ShowWindow("BuyBomb", new object[0], UILayer.Popup, null, true);
        }

    }

    /// <summary>
    /// 使用'大锤子'道具
    /// </summary>
    public void UseBigHammer()
    {
        var curGuideCfg = GuideManager.instance.curGuideCfg;

        // During this tutorial step, slot 2 is used without a stock check or stats.
        if (curGuideCfg != null && curGuideCfg.m_ID == 38)    //关卡63教学
        {
            GameItemManager.instance.onItemClick(2);
            return;
        }

        if (GameRecord.User.itemBigHammerCount > 0)
        {
            GameItemManager.instance.onItemClick(2);
            UseBigHammerCount++;
            string level = GridManager.instance.level.levelname;
            Dictionary<StatEventParam, String> Param1 = new Dictionary<StatEventParam, string>();
            Param1.Add(StatEventParam.Level, level);
            Param1.Add(StatEventParam.Item_Id, TSingleton<TableDB>.Singleton.GoodsTable[1010].m_StatisticsId.ToString());
            StatManager.instance.Event(StatEvent.Level_UseItem, Param1);
            StatManager.instance.Use(TSingleton<TableDB>.Singleton.GoodsTable[1010].m_StatisticsId.ToString(), UseBigHammerCount, TSingleton<TableDB>.Singleton.GoodsTable[1010].m_Price);
            // Reports goods 1010 usage and records big-hammer use in the level stats.
            GridManager.instance.levelStat.buy_hammer2 = 2;
        }
        else
        {
            TSingleton<ItemManager>.Singleton.buybomb = (int)GoodsID.bighammer;
            TSingleton<UIManager>.Singleton.ShowWindow("BuyBomb", new object[0], UILayer.Popup, null, true);
        }
    }

    /// <summary>
    /// 切换音效开关
    /// </summary>
    public void SoundSetting()
    {

        // Only the flag and icon change; unlike MusicSetting, no audio player is stopped or
        // started here.
        if (PlayerData.instance.isSoundOpen)
        {
            PlayerData.instance.isSoundOpen = false;
            SoundButton.sprite = soundClose;

        }
        else if (!PlayerData.instance.isSoundOpen)
        {
            PlayerData.instance.isSoundOpen = true;
            SoundButton.sprite = soundOpen;

        }
    }
    public void MusicSetting()
    {
        if (PlayerData.instance.IsMusicOpen)
        {
            PlayerData.instance.IsMusicOpen = false;
            // The music source is stopped or restarted at once, in addition to storing the flag.
            GSoundManager.instance.music.Stop();
            MusiceButton.sprite = musicCloese;

        }
        else if (!PlayerData.instance.IsMusicOpen)
        {
            PlayerData.instance.IsMusicOpen = true;
            GSoundManager.instance.music.Play();
            MusiceButton.sprite = musicOpen;
        }
    }

    /// <summary>
    /// 按下暂停按钮
    /// </summary>
    public void OpenPause()
    {
        // OpenSetting toggles, so this hides the settings popup if it is open, or shows it if it
        // is closed, before the pause window opens.
        OpenSetting();
        TSingleton<UIManager>.Singleton.ShowWindow("GamePause", null, UILayer.Popup, null, false);
    }


    /// <summary>
    /// 关闭设置界面(点击设置界面外面的话，设置界面关闭)
    /// </summary>
    private void CloseSetting()
    {
        // While the popup is open, a press that hits no UI raycast target closes it. A press on
        // any UI element, not only the popup, keeps it open.
        if (IsOpen)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (!IsPointerOverGameObject())
                {
                    OpenSetting();
                }
            }
        }
    }

    //判断当前按的位置是否是按到游戏物体
    private static bool IsPointerOverGameObject()
    {
        // A pointer event is built at the mouse position and raycast against every raycaster of
        // the current EventSystem; any hit counts. EventSystem.current must exist.
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.pressPosition = Input.mousePosition;
        eventData.position = Input.mousePosition;

        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);
        return list.Count > 0;
    }

    /// <summary>
    /// Toggles the settings popup; the else-if branch acts as a plain else.
    /// </summary>
    public void OpenSetting()
    {

        if (!IsOpen)
        {
            IsOpen = true;
            SettingImage.gameObject.SetActive(true);
        }
        else if (IsOpen)
        {
            IsOpen = false;
            SettingImage.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 剩余步数
    /// </summary>
    public void Step()
    {
        // Reads the step count from the target manager, caches it in bushu and displays it.
        bushu = GridManager.instance.targetManager.getStep();
        BuShuText.text = bushu.ToString();
    }

    /// <summary>
    /// 关闭游戏 返回上一界面
    /// </summary>
    public void CloseGame()
    {
        // Drops are locked and _chooseCount is set to 2 before Close, so OnHide starts the return
        // to the hall.
        GridManager.Instance().dropLock = true;
        _chooseCount = 2;
        Close();
    }

    private IEnumerator waitForCloseGame()
    {
        GridManager.instance.createManager.GridHide();


        // Waits 1.8 s after hiding the grid, then clears the energy and bomb counters before
        // entering the hall scene at the user's level.
        yield return new WaitForSeconds(1.8f);

        TSingleton<ItemManager>.Singleton.rainbowCount = 0;
        TSingleton<ItemManager>.Singleton.useBombCount = 0;
        TSingleton<ClientCore.Scene>.Singleton.EnterScene((int)SceneType.HALL, GameRecord.User.level);
    }

    protected override void OnHide()
    {
        base.OnHide();

        // A choice of 1 runs the victory sequence and 2 the return to the hall; with 0, closing
        // starts nothing.
        if (_chooseCount == 1)
        {
            StartCoroutine(wairForVec());
        }
        if (_chooseCount == 2)
        {
            StartCoroutine(waitForCloseGame());
        }
    }

    /// <summary>
    /// 显示目标（收集）
    /// </summary>
    public void Target()
    {
        // The mouse flag is recomputed from this level's targets, and the name list is rebuilt for
        // InitItemCreate.
        TSingleton<GoodsManager>.Singleton._isHaveMouse = false;
        _strName.Clear();
        int num = 0;
        // Targets fill slots in the dictionary's enumeration order; keys beyond rqeTexts.Length
        // get no slot.
        foreach (var key in GridManager.instance.targetManager.targetsDic.Keys)
        {
            if (num < rqeTexts.Length)
            {

                if (key == "mouse_1" || key == "wifi_1")
                {
                    TSingleton<GoodsManager>.Singleton._isHaveMouse = true;
                }
                reqImages[num].gameObject.SetActive(true);
                rqeTexts[num].gameObject.SetActive(true);
                rqeTexts[num].text = GridManager.instance.targetManager.targetsDic[key].targetVal.ToString();

                _strName.Add(key);                  //添加相应的对象名
                reqImages[num].sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(key);
                //大小适当缩小
                var imageWidth = reqRectTransform[num].sizeDelta.x;
                // The icon keeps the slot's width and takes the sprite's aspect ratio. For
                // example, a 100-wide slot with a 64x128 sprite becomes 100x200. Obstacle targets
                // are scaled down to 90% for mouse_1 and 80% for the others.
                var rectWidth = reqImages[num].sprite.rect.width;
                var rectHeight = reqImages[num].sprite.rect.height;
                var aRectHeight = rectHeight * imageWidth / rectWidth;
                if (Common.isStringObstacleTarget(key))
                {
                    if (key == "mouse_1")
                    {
                        reqRectTransform[num].sizeDelta = new Vector2(imageWidth * 0.9f, aRectHeight * 0.9f);
                    }
                    else
                    {
                        reqRectTransform[num].sizeDelta = new Vector2(imageWidth * 0.8f, aRectHeight * 0.8f);
                    }

                }
                else
                {
                    reqRectTransform[num].sizeDelta = new Vector2(imageWidth, aRectHeight);
                }


                //收集框收集目标
                shoujiImage[num].gameObject.SetActive(true);
                // The intro's collection frame copies the slot's sprite and count, and the
                // completion tick is hidden.
                shoujiImage[num].sprite = reqImages[num].sprite;
                shoujiText[num].text = rqeTexts[num].text;
                gouImage[num].gameObject.SetActive(false);

                num++;
            }
        }
    }

    /// <summary>
    /// 跳转到活动界面
    /// </summary>
    private void Activity()
    {
        // Shows the juice festival window only while that activity is open.
        if (PlayerData.instance.IsJuiceActiveOpen)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("JuiceFestival", null, UILayer.Popup, null, false);
        }
    }


    private void PlayCollectAnim(BasePiece piece, Image image, int index)
    {
        // The clone is placed at the source piece's local position with z -1, so it draws in front
        // of the board.
        isShouJi = true;
        string pieceColor = piece.pieceColor;
        Vector3 localPosition = piece.m_piece.transform.localPosition;
        Vector3 initPosition = new Vector3(localPosition.x, localPosition.y, -1f);

        GameObject effect = null;
        GameObject newPiece = null;
        Vector3 targetPosition = GetTargetPosition(image);
        int tempOrder = 0;

        // Bears are cloned by piece name and play their own sound; other pieces are cloned by
        // color.
        if (pieceColor == "bear")
        {
            newPiece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(piece.name, PREFAB_TYPE.PIECE, 1);
            GSoundManager.instance.PlayAudio(46);
        }
        else
        {
            newPiece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(piece.pieceColor, PREFAB_TYPE.PIECE, 1);
        }

        pieceAnimations.Add(newPiece);

        newPiece.transform.localPosition = initPosition;

        // The clone's sorting order is raised to 10 for the flight; the callback restores the
        // saved value before returning it to the pool.
        SpriteRenderer spriteRender = newPiece.GetComponentInChildren<SpriteRenderer>();
        tempOrder = spriteRender.sortingOrder;
        spriteRender.sortingOrder = 10;

        Action callback = delegate ()
        {
            // The count text comes from the same target lookup used in OnPieceChanged, converted
            // with ToString. A text of exactly "0" hides the count, shows the tick and plays the
            // target-complete sound.
            rqeTexts[index].text = GridManager.Instance().targetManager.GetTargetNum(piece.pieceColor).ToString();

            if (rqeTexts[index].text == "0")
            {
                rqeTexts[index].gameObject.SetActive(false);
                gouImage[index].gameObject.SetActive(true);
                GSoundManager.instance.PlayAudio((int)GameSoundEnum.targetOver);
            }

            onCollectAnimOver();

            // 停止上一个特效的播放工作
            if (effect != null)
            {
                // The trail effect is captured by reference, so the one assigned after the flight
                // starts is the one despawned here.
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
            }

            if (newPiece != null)
            {
                if (piece.pieceColor == "bear")
                {
                    GSoundManager.instance.PlayAudio((int)GameSoundEnum.EatGoal);
                }
                spriteRender.sortingOrder = tempOrder;
                // 对象池释放对象
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(newPiece, PREFAB_TYPE.PIECE);

                // 动画结束
                pieceAnimations.Remove(newPiece);

                // The icon pulses (a 20-degree tilt and an 80% scale, each springing back) only if
                // it is not already tweening, so several pieces landing together do not stack
                // pulses. The follow effect is despawned after 30 frames.
                if (!LeanTween.isTweening(image.gameObject))
                {
                    GameObject effect1 = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_shoujigensui", PREFAB_TYPE.EFFECT, 1);
                    effect1.transform.position = image.transform.position;
                    effect1.transform.SetParent(image.transform);
                    FrameScheduler.Instance().add(30, delegate
                    {
                        TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect1, PREFAB_TYPE.EFFECT);
                    });

                    LeanTween.rotateZ(image.gameObject, 20f, 0.13f).setOnComplete(() =>
                    {
                        LeanTween.rotateZ(image.gameObject, 0f, 0.07f);
                    });

                    LeanTween.scale(image.gameObject, new Vector3(0.8f, 0.8f, 1),
                        0.2f).setOnComplete(() =>
                    {
                        LeanTween.scale(image.gameObject, new Vector3(1f, 1f, 1f), 0.15f);
                    });
                }
            }
        };


        // The flight waits for the piece's crush delay, so it starts when the piece is actually
        // cleared.
        LeanTween.delayedCall(piece.delayCrushTime,
            () =>                                                        //计数目标收集的动画
            {
                if (newPiece != null)
                {
                    newPiece.transform.localScale = new Vector3(1f, 1f, 1f);

                    if (piece.pieceColor != "bear")                                         //普通块
                    {
                        // 绘制路线
                        Vector3 controlPos = new Vector3(initPosition.x + Constants.gap * 1,
                            initPosition.y + Constants.gap * 1);

                        // The control point is one gap to the right, and one gap above the start,
                        // or one gap below it when the start is higher than the target icon.
                        if (initPosition.y > targetPosition.y)
                        {
                            controlPos = new Vector3(initPosition.x + Constants.gap * 1,
                                initPosition.y - Constants.gap * 1);
                        }
                        // The first and last points are repeated so the spline passes through the
                        // start and target rather than treating them only as control points. The
                        // move takes 0.9 s, and the piece grows to 1.3 over the first 0.3 s.
                        var points = new Vector3[] {
                            initPosition,    initPosition,      controlPos,     targetPosition,      targetPosition   };
                        var spline = new LTSpline(points);
                        float timeCur = 0.9f;
                        LeanTween.moveSpline(newPiece, spline, timeCur).setEase(LeanTweenType.easeInSine).setOnComplete(callback);
                        LeanTween.scale(newPiece, new Vector3(1.3f, 1.3f, 1f), 0.3f).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
                        {

                        });
                    }
                    else                                                                    //bear
                    {
                        // Bears first wobble through scale and tilt steps lasting 0.2 + 0.1 + 0.1
                        // + 0.1 s, then move straight to the icon in 0.5 s while shrinking to half
                        // size, about 1.0 s in all.
                        LeanTween.scale(newPiece, new Vector3(1.5f, 1.5f, 1.5f), 0.2f).setEase(LeanTweenType.linear).setOnComplete(
                           () =>
                           {
                               LeanTween.scale(newPiece, new Vector3(1.2f, 1.2f, 1.2f), 0.15f).setEase(LeanTweenType.linear);
                               LeanTween.rotateZ(newPiece, 20f, 0.1f).setEase(LeanTweenType.linear).setOnComplete(
                                    () =>
                                    {
                                        LeanTween.scale(newPiece, new Vector3(1.8f, 1.8f, 1.8f), 0.2f).setEase(LeanTweenType.linear);
                                        LeanTween.rotateZ(newPiece, -20f, 0.1f).setEase(LeanTweenType.linear).setOnComplete(
                                             () =>
                                             {
                                                 LeanTween.scale(newPiece, new Vector3(1.5f, 1.5f, 1.5f), 0.15f).setEase(LeanTweenType.linear);
                                                 LeanTween.rotateLocal(newPiece, Vector3.zero, 0.1f).setEase(LeanTweenType.linear)
                                                   .setOnComplete(() =>
                                                   {
                                                       LeanTween.move(newPiece, targetPosition, 0.5f).setOnComplete(callback);
                                                       LeanTween.scale(newPiece, new Vector3(0.5f, 0.5f, 0.5f), 0.5f).setEase(LeanTweenType.linear);
                                                   });
                                             });
                                    });
                           });
                    }

                    // 添加在指定轨迹上拖尾的特效
                    effect = EffectManager.playPieceCollectFollowEffect(newPiece);

                }
            }
            );

    }

    /// <summary>
    /// 获取移动路线
    /// </summary>
    /// <param name="initPos"></param>
    /// <param name="targetPos"></param>
    /// <returns></returns>
    private LTBezierPath GetPieceFlyPath(Vector3 initPos, Vector3 targetPos)
    {
        // The path bows to the right of whichever end lies further right, by 1.5 gap offsets. Its
        // high point is capped at 8 offsets above the start. For example, with start (0,0), target
        // (3,20) and an offset of 1, this gives x 4.5 and y 8.
        float midPosX = Mathf.Max(initPos.x, targetPos.x) + 1.5f * Constants.gapoffest;
        float upRowY = Mathf.Min(targetPos.y, initPos.y + (8 * Constants.gapoffest));

        // Both bend points use z -1, the same depth as flying clones.
        Vector3 upRowPos = new Vector3(midPosX, initPos.y + Constants.gapoffest, -1f);

        Vector3 midPos = new Vector3(midPosX, upRowY, -1f);
        Vector3[] points = new Vector3[]
        {
           initPos, midPos, upRowPos, targetPos
        };

        return new LTBezierPath(points);
    }

    /// <summary>
    /// 获取目标UI位置
    /// </summary>
    /// <param name="imgTarget"></param>
    /// <returns></returns>
    private Vector3 GetTargetPosition(Image imgTarget)
    {
        // The icon position is converted to a screen point and back to world space with the
        // current camera, and z is forced to -1 to match the clone.
        var pos = ToolsFunctions.GetCurrentCamera().WorldToScreenPoint(imgTarget.transform.position);
        var newPos = ToolsFunctions.GetCurrentCamera().ScreenToWorldPoint(pos);
        return new Vector3(newPos.x, newPos.y, -1f);
    }


    /// <summary>
    /// Called once per finished collect flight, after the count text is updated; it does nothing at
    /// present.
    /// </summary>
    private void onCollectAnimOver()
    {

    }


    /// <summary>
    /// Set by the ad reward callback and consumed in Update, which opens the profits window.
    /// </summary>
    bool _watched = false;
    public void Watch()
    {
        var adCallback = new AdShowCallback();

        adCallback.onRewardSuccess = (int str) =>
        {
            _watched = true;
        };
        // The ad is shown only if a main-game reward video is available; otherwise the tap does
        // nothing.
        if (AdManager.instance.HasVideo(RewardVideoSource.MainGame.ToString()))
        {
            AdManager.instance.ShowAd((int)PositionType.MainWatchBtn, adCallback);
        }
    }

    void UpdateVideoButton()
    {
        // The video button is visible only while the watch position has quota left and is not on
        // cooldown. Update calls this every frame until the targets are finished.
        if (AdManager.instance.IsEnoughCount((int)PositionType.MainWatchBtn))
        {
            if (AdManager.instance.IsAdCooldown((int)PositionType.MainWatchBtn))
            {
                this.videoButton.SetActive(false);
            }
            else
            {
                this.videoButton.SetActive(true);
            }
        }
        else
        {
            this.videoButton.SetActive(false);
        }
    }



    protected override void OnDestroy()
    {
        // The subscriptions are disposed first, so no handler runs against the references cleared
        // below.
        if (_rainbowChangeEvent != null) _rainbowChangeEvent.Dispose();
        if (_stepChangeEvent != null) _stepChangeEvent.Dispose();
        if (_pieceChangeEvent != null) _pieceChangeEvent.Dispose();
        base.OnDestroy();
        for (int i = 0; i < gouImage.Length; i++)
        {
            gouImage[i] = null;
        }

        // These image slots belong to propsItems, so clearing them also affects the
        // GameItemManager instance.
        for (int i = 0; i < propsItems.AnImage.Length; i++)
        {
            propsItems.AnImage[i] = null;
        }
        SettingImage = null;
        SettingButton = null;
        nengliangImage = null;
        soundOpen = null;
        soundClose = null;
        musicOpen = null;
        musicCloese = null;
        SoundButton = null;
        MusiceButton = null;
        ShouJiKuangImage = null;
        shengliImage = null;
        // Empties the frame sprite array in place; OnCreated indexes it by level difficulty.
        Array.Clear(ShouJiKuangSprite, 0, ShouJiKuangSprite.Length);
    }
}
