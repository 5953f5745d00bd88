/*
 * Runs the idle step of the match game's main state machine. On entry it settles the turn: it
 * drops new pieces, advances the boss-round counter, and then checks for a win or a loss. A win
 * runs a chain of tween callbacks for the victory banner and gold display, then the bonus round,
 * which passes through the check-bomb, check-rainbow and prepare-bomb states by setting each
 * state's callback before switching to it. While the board is still, OnUpdate counts idle frames
 * to time move hints and the operation replay. It also times tree shakes and booster prompts, and
 * switches to the rainbow or cock-fly states when these are ready.
 */
using UnityEngine;
using System;
using ClientCore.MatchGame.Util;

namespace ClientCore
{
    /// <summary>
    /// 游戏主循环的Idle状态
    /// 等待玩家消除棋子
    /// </summary>
    public class MainState_Idle : State<LogicMain>
    {
        /// <summary>
        /// Lazily created by Instance(); OnPrepareRainbowCreated switches back to this same object.
        /// </summary>
        public static MainState_Idle instance = null;

        private LogicMain _logicMain;

        /// <summary>
        /// Read once when the object is built; OnEnter compares it with the current step count so
        /// that the boss-round counter advances once per step change.
        /// </summary>
        public int lastStep = (int)GridManager.Instance().targetManager.getStep();

        /// <summary>
        /// Frames spent idle with the board at rest; 1 means just entered. OnEnter and OnExit reset
        /// it, so each hint and replay fires at most once per idle visit.
        /// </summary>
        private int idleCount = 0;

        private bool _isCheckedFinish = false;

        /// <summary>
        /// Seconds of stable board between tree shakes, accumulated in _updaetTime.
        /// </summary>
        private float _checkTimer = 10;
        private float _updaetTime;

        /// <summary>
        /// Seconds between booster-button pulses when moves are low, accumulated in _updateHammer.
        /// </summary>
        private float _hammerTime = 5;
        private float _updateHammer;

        public bool isMoveStep = false;

        protected override void OnEnter(LogicMain Entity)
        {
            _logicMain = Entity;
            TSingleton<ItemManager>.Singleton.useBombCount = 0;

            GridManager.Instance().CheckDaGongJi();

            // New pieces drop only after a move was made in a game still running: steps have
            // changed from the start, no steps were bought, and isMoveStep was set. The flag is
            // cleared so the drop happens once per move.
            if (!GridManager.Instance().targetManager.isFinishTarget && !GridManager.Instance().targetManager.haveBuyStep && GridManager.Instance().targetManager.StartStep != GridManager.Instance().targetManager.getStep() && isMoveStep)
            {
                isMoveStep = false;
                GridManager.Instance().pieceControl.initPieceDropInGame();
            }
            if (GridManager.Instance().targetManager.getStep() != lastStep)
            {
                GridManager.Instance().targetManager.addBossRoundNum();
                lastStep = (int)GridManager.Instance().targetManager.getStep();
            }
            // The weekly and move-helper hooks run only while the game has not ended.
            GridManager.Instance().targetManager.checkWeeklyFinished();
            if (!GridManager.Instance().targetManager.isEnd)
            {
                MoveHelper.onIdleStateEnter();
                GridManager.Instance().weeklyMatch.onIdleState();
            }

            CheckFinishTarget();

            // Runs after CheckFinishTarget, so a goal met on the last move wins instead of losing.
            if (!GridManager.Instance().targetManager.isFinishTarget && GridManager.Instance().targetManager.getStep() == 0)
            {
                GridManager.Instance().targetManager.GameDefeat();
            }
            idleCount = 1;
        }

        /// <summary>
        /// Always reports the level finish, and raises a first-clear event only for milestone
        /// levels 1, 30, 55 and 80.
        /// </summary>
        private void StatLevel(Level level)
        {
            StatManager.instance.FinishLevel(level.levelname);
            if (level.levelId == 1)
            {
                StatManager.instance.FirstEvent(StatEvent.Level_Clear1);

            }
            else
                if (level.levelId == 30)
                {
                    StatManager.instance.FirstEvent(StatEvent.Level_Clear30);
                }
                else
                    if (level.levelId == 55)
                    {
                        StatManager.instance.FirstEvent(StatEvent.Level_Clear55);
                    }
                    else
                        if (level.levelId == 80)
                        {
                            StatManager.instance.FirstEvent(StatEvent.Level_Clear80);
                        }
        }

        /// <summary>
        /// 当达成目标之后显示游戏进度条数值 动画播放成功文字
        /// </summary>
        private void CheckFinishTarget()
        {
            // Only acts once the goal is met; otherwise the idle state carries on normally.
            if (GridManager.Instance().targetManager.isFinishTarget)
            {
                StatLevel(gridManager.level);

                if (GamePanelControl.instance != null)
                {
                    GamePanelControl.instance.SettingButton.GetComponent<UnityEngine.UI.Button>().enabled = false;
                }
                GridManager.Instance().pieceControl.InitDropPieceInBuyStep();
                var param = new System.Collections.Generic.Dictionary<StatEventParam, string>();
                param.Add(StatEventParam.Level, gridManager.level.levelname);
                StatManager.instance.Event(StatEvent.LeftCoin, param, CurrencyManager.instance.Silver);
                Debug.Log("Idle Enter Finish Target");
                // Locks input for the whole victory sequence; OnUpdate does not unlock it while
                // the goal is finished.
                gridManager.touchLock = true;
                int remainStep = GridManager.Instance().targetManager.getStep();
                // Keeps the moves left at victory, which StartBonus later checks through getStep
                // to choose between prepare-bomb and the direct victory.
                GridManager.Instance().targetManager.OverStep = remainStep;
                // The left-moves event is sent only when the player has no run of failed levels.
                if (PlayerData.instance.ContinuousFailLevels == 0)
                {
                    var levelParam = new System.Collections.Generic.Dictionary<StatEventParam, string>();
                    levelParam.Add(StatEventParam.Level, gridManager.level.levelname);
                    StatManager.instance.CustomEvent(StatEvent.LeftMoves_Level + gridManager.level.levelname, levelParam, remainStep);
                }
                LevelStat levelStat = GridManager.instance.levelStat;
                levelStat.left_moves = remainStep;
                StatManager.instance.StatLevel(levelStat, true);
                TSingleton<ItemManager>.Singleton.isRainbowOver = true;
                GamePanelControl.instance.shengliImage.gameObject.SetActive(true);
                // Base gold reward is looked up by the level's integer name in the gold table.
                TSingleton<GoodsManager>.Singleton.levelRewardCount = TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_LevelBaseAward;
                GamePanelControl.instance.rewardText.text = TSingleton<GoodsManager>.Singleton.levelRewardCount.ToString();
                GSoundManager.instance.PlayAudio(1, 0f, false);
                GSoundManager.instance.music.Stop();
                // The nested completion callbacks sequence the banner: after 1.2 s the goal panel
                // fades and the gold shows, the banner animator switches state, and after a
                // further 1 s the banner hides and the bonus starts.
                LeanTween.moveZ(GamePanelControl.instance.shengliImage.gameObject, 0, 1.2f).setOnComplete(() =>
                {
                    LeanTween.alphaCanvas(GamePanelControl.instance.targetContent.GetComponent<CanvasGroup>(), 0, 0.5f).setOnComplete(() =>
                    {
                        EffectManager.playGoldShowEffect(GamePanelControl.instance.GoldImage.transform.position, () => { });
                        GamePanelControl.instance.GoldImage.gameObject.SetActive(true);
                        LeanTween.alphaCanvas(GamePanelControl.instance.GoldImage.GetComponent<CanvasGroup>(), 1, 0.5f);
                    });
                    GamePanelControl.instance.shengliImage.GetComponent<Animator>().SetInteger("state", 1);
                    LeanTween.moveZ(GamePanelControl.instance.shengliImage.gameObject, 0, 1f).setOnComplete(() =>
                    {
                        GamePanelControl.instance.shengliImage.gameObject.SetActive(false);
                        GamePanelControl.instance.isShowSkip = true;
                        StartBonus();

                    });
                });
            }
        }

        /// <summary>
        /// Each handler is assigned before its state is entered so the state finds it in place.
        /// Order: check bombs, then rainbows, then bombs again. If moves remain, prepare-bomb runs
        /// and then victory; otherwise victory waits 36 scheduler frames.
        /// </summary>
        private void StartBonus()
        {
            MainState_CheckBomb.instance.onChecked = () =>
            {
                MainState_CheckRainbow.instance.onChecked = () =>
                {
                    // Reassigning the check-bomb handler inside the first handler gives the second
                    // check-bomb pass a different follow-up from the first.
                    MainState_CheckBomb.instance.onChecked = () =>
                    {
                        if (GridManager.Instance().targetManager.getStep() > 0)
                        {
                            MainState_PrepareBomb.instance.onFinished = () =>
                            {
                                Debug.Log("OVER");
                                GamePanelControl.instance.showVictory();
                            };
                            GridManager.Instance().getMain().GetFSM().ChangeState(MainState_PrepareBomb.instance);
                        }
                        else
                        {
                            FrameSchedulerEx.Instance().Add(36, () =>
                            {
                                Debug.Log("OVER");
                                GamePanelControl.instance.showVictory();
                            });
                        }
                    };
                    GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckBomb.instance);
                };
                GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckRainbow.instance);
            };
            GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckBomb.instance);
        }

        private void CreateRainbow(LogicMain logic)
        {
            // The threshold sits just under 1, so a rainbow count that sums to 1 with float
            // rounding still triggers creation.
            if (TSingleton<ItemManager>.Singleton.rainbowCount >= 0.9999f)
            {
                MainState_PrepareRainbow.instance.onCreated = OnPrepareRainbowCreated;
                logic.GetFSM().ChangeState(MainState_PrepareRainbow.instance);
            }
        }
        /// <summary>
        /// After a rainbow is made, control returns to idle, except when the game is lost (no steps
        /// and goal unmet).
        /// </summary>
        private void OnPrepareRainbowCreated()
        {
            if (!GridManager.Instance().targetManager.isFinishTarget && GridManager.Instance().targetManager.getStep() == 0)
                return;

            _logicMain.GetFSM().ChangeState(instance);
        }
        protected override void OnUpdate(LogicMain entity)
        {
            // Touch is unlocked only when every source of board motion has stopped: tweens, drops,
            // running specials and swaps. A win keeps it locked.
            if (GridManager.Instance().touchLock
                && !GridManager.Instance().targetManager.isFinishTarget
                && GridManager.Instance().isAllPieceStopTweening()
                && !GridManager.Instance().dropLock
                && GridManager.Instance().runningSpecialCount == 0
                && !gridManager.isSwaping)
            {
                GridManager.Instance().touchLock = false;
            }

            // CreateRainbow may switch state, so the check below stops this update from running
            // idle logic in a state that is no longer active.
            CreateRainbow(entity);

            if (entity.GetFSM().CurrentState() != this)
            {
                return;
            }
            // Idle frames count only while nothing is dropping or tweening.
            if (!GridManager.Instance().dropLock && GridManager.Instance().isAllPieceStopTweening())
            {
                // With 5 or fewer moves left, from player level 5 on, the hint waits for count
                // 1200 instead of 300. Counting by 1 to 300 and then by 2 reaches 1200 after 300 +
                // 450 = 750 frames. The count passes 1200 and continues, so the hint shows once.
                if (GridManager.Instance().targetManager.getStep() <= 5 && GameRecord.User.level >= 5)
                {
                    if (idleCount == 1200 && !GridManager.Instance().targetManager.isFinishTarget)
                    {
                        MoveHelper.showMoveHint();
                    }
                }
                else
                {
                    if (idleCount == 300 && !GridManager.Instance().targetManager.isFinishTarget)
                    {
                        MoveHelper.showMoveHint();
                    }
                }
                if (idleCount < 300)
                {
                    idleCount++;
                }
                else
                {
                    // 300到1200这个范围的操作记录意义不大了
                    idleCount += 2;
                }
                // Fires once per idle visit, 59 counted frames after entry.
                if (idleCount == 60 )
                {
                    TSingleton<OperationLogger>.Singleton.PlayOperation();
                }
            }

            if (GridManager.Instance().IsAllPieceStable() && !GridManager.Instance().targetManager.isFinishTarget)
            {
                // Switching here does not return, so the timers below still run for this frame.
                if(gridManager.IsDaGongJiFly())
                {
                    entity.GetFSM().ChangeState(MainState_CockFly.instance);
                }
                _updaetTime += Time.deltaTime;
                if (_updaetTime > _checkTimer)
                {
                    _updaetTime = 0;
                    GridManager.Instance().TreesShake();
                }

                // Low-move booster prompt. Below player level 24, count stays 0. From level 24 on
                // it picks 2 when only the big hammer is owned, 0 when only the other hammer is
                // owned, and a coin flip when both are. Count is the index into the props items.
                if (GridManager.Instance().targetManager.getStep() <= 5 && GameRecord.User.level >= 5)
                {
                    _updateHammer += Time.deltaTime;
                    if (_updateHammer > _hammerTime)
                    {
                        _updateHammer = 0;
                        int count = 0;
                        if (GameRecord.User.level >= 24)
                        {
                            if (GameRecord.User.itemBigHammerCount > 0 && GameRecord.User.itemChuiziCount > 0)
                            {
                                float r = UnityEngine.Random.value;
                                if ( r <= 0.5f)
                                {
                                    count = 2;
                                }
                                else
                                {
                                    count = 0;
                                }
                            }
                            else if (GameRecord.User.itemBigHammerCount > 0)
                            {
                                count = 2;
                            }
                            else if (GameRecord.User.itemChuiziCount > 0)
                            {
                                count = 0;
                            }
                        }
                        // Pulses the item to 1.12, 0.88, 1.12 and 0.88 over 0.5 s each, then to 1
                        // over 0.25 s, for 2.25 s in total. The timer is zeroed again at the end,
                        // so the next pulse comes 5 s after the animation finishes.
                        LeanTween.scale(GamePanelControl.instance.propsItems.items[count].gameObject, new Vector3(1.12f, 1.12f, 1.12f), 0.5f).setOnComplete(() =>
                        {
                            LeanTween.scale(GamePanelControl.instance.propsItems.items[count].gameObject, new Vector3(0.88f, 0.88f, 0.88f), 0.5f).setOnComplete(() =>
                            {
                                LeanTween.scale(GamePanelControl.instance.propsItems.items[count].gameObject, new Vector3(1.12f, 1.12f, 1.12f), 0.5f).setOnComplete(() =>
                                {
                                    LeanTween.scale(GamePanelControl.instance.propsItems.items[count].gameObject, new Vector3(0.88f, 0.88f, 0.88f), 0.5f).setOnComplete(() =>
                                    {
                                        LeanTween.scale(GamePanelControl.instance.propsItems.items[count].gameObject, new Vector3(1f, 1f, 1f), 0.25f).setOnComplete(() =>
                                        {
                                            _updateHammer = 0;
                                        });
                                    });
                                });
                            });
                        });
                    }
                }

                // isShowTips is cleared at once, so the tips popup plays only once until something
                // sets it again.
                if (GridManager.Instance().targetManager.getStep() <= 5 && GameRecord.User.level >= 5 && GamePanelControl.instance.isShowTips)
                {
                    GamePanelControl.instance.isShowTips = false;
                    GamePanelControl.instance.TipsObj.gameObject.SetActive(true);
                    LeanTween.moveZ(GamePanelControl.instance.TipsObj.gameObject, 0, 1.5f).setOnComplete(() =>
                        {
                            GamePanelControl.instance.TipsObj.GetComponent<Animator>().SetInteger("state", 1);
                            LeanTween.moveZ(GamePanelControl.instance.TipsObj.gameObject, 0, 1f).setOnComplete(() =>
                                {
                                    GamePanelControl.instance.TipsObj.gameObject.SetActive(false);
                                });
                        });
                }
            }
        }

        protected override void OnExit(LogicMain Entity)
        {
            // Input stays locked and the idle counter restarts whenever another state takes over.
            GridManager.Instance().touchLock = true;
            idleCount = 1;
        }

        public static MainState_Idle Instance()
        {
            if (instance == null)
            {
                instance = new MainState_Idle();
            }
            return instance;
        }

    }
}
