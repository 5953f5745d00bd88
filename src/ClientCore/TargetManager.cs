/*
 * Tracks one level's progress: the move counter, the score and star rating, and a counter for each
 * collection goal, and it decides what happens when the level ends. The constructor reads
 * GridManager's current level config to set the moves, the level type, the fish-target names and
 * one TargetNum per goal piece. During play, CrushPiece counts crushed goal pieces and re-checks
 * whether every goal is met. useStep and addStep change the move count and publish "ChangeStep",
 * and addScore advances the stars. At the end, endLevel, GameWin or GameDefeat saves the record or
 * opens the "BuySteps" window, and addStepCallback then either restores moves or falls back to
 * showGameOver.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SharpCore.Messaging;
using MatchGame.MapEditor;
using UnityEngine.Purchasing;
using System.Linq;

namespace ClientCore
{
    public class TargetManager
    {
        public delegate bool OrderFinishDelegate();
        public delegate int OrderLeftDelegate();

        /// <summary>
        /// Names of goal pieces from the level config, excluding empty names and "collect";
        /// duplicates are kept, and finishFishTarget removes one entry per call.
        /// </summary>
        private List<string> fishTargets;
        public OrderLeftDelegate GetOrderLeft;
        public bool isBonusEnd;
        /// <summary>
        /// Set by endLevel, and cleared again by initLevel and by addStepCallback when extra moves
        /// are granted.
        /// </summary>
        public bool isEnd;
        /// <summary>
        /// Holds the isFinished result cached by endLevel; customStat and leftThreeStepAction read
        /// this cached value rather than recomputing it.
        /// </summary>
        private bool isFinish;
        /// <summary>
        /// Assigned from outside; when it is null, isFinished treats the goals as not met.
        /// </summary>
        public OrderFinishDelegate IsOrderFinish;
        private string levelType;
        public int lifeBuyed;
        /// <summary>
        /// Stars earned, from 0 to 3; while below 3 it also indexes the next threshold in the
        /// config's getStar() array.
        /// </summary>
        private int star;
        public int stepUsed;
        public bool isOver;

        /// <summary>
        /// Keyed by prefab name from Common.getPiecePrefabNameByID and filled by InitTarget;
        /// CrushPiece looks pieces up here by their pieceColor.
        /// </summary>
        private Dictionary<string, TargetNum> _targetsDic = new Dictionary<string, TargetNum>();
        /// <summary>
        /// True once every TargetNum reports finish, or when CompleteTarget forces it; after that
        /// CrushPiece ignores all further crushes.
        /// </summary>
        private bool _isFinishTarget;
        /// <summary>
        /// Read by addScore on boss levels to choose the value passed to hitBoss.
        /// </summary>
        private Dictionary<string, int> m_Target = new Dictionary<string, int>();

        /// <summary>
        /// Moves left at the moment showGameOver runs with all goals met.
        /// </summary>
        public int OverStep;
        public int StartStep;
        public bool haveBuyStep;

        private int _totalTarges;
        private FakeInt score = new FakeInt(0);
        private FakeInt step = new FakeInt(0);

        /// <summary>
        /// Every init step reads GridManager's current level config, so that config must be loaded
        /// before this object is built.
        /// </summary>
        public TargetManager()
        {
            initLevel();
            initBossTarget();
            initFishTargets();
            InitTarget();
        }

        public Dictionary<string, TargetNum> targetsDic { get { return _targetsDic; } }
        public bool isFinishTarget { get { return _isFinishTarget; } }

        public void addBossRoundNum()
        {
        }

        /// <summary>
        /// 添加分数
        /// </summary>
        public void addScore(int value, params string[] param)
        {
            if (param.Length > 0)
            {
                if (levelType == "boss" && !isFinished())
                {
                    string[] pieceNames = param[0].Split("|".ToCharArray());
                    if (pieceNames != null && pieceNames.Length > 0)
                    {
                        for (int i = 0; i < pieceNames.Length; i++)
                        {
                            if (m_Target.ContainsKey(pieceNames[i]))
                            {
                                this.hitBoss(this.m_Target[pieceNames[i]], param);
                                break;
                            }
                        }
                    }
                }
            }

            this.score.addValue(value);

            checkStar();
            updateScore();
            // The popup needs all three of param[1..3], so a call with fewer than four extras adds
            // score without a popup.
            if (param.Length >= 4)
            {
                showScoreText(value,
                StringUtils.StringToInt(param[1]), Common.getPiecePosition(StringUtils.StringToInt(param[2]),
                StringUtils.StringToInt(param[3])) + new Vector3(0, Constants.gap, -1));
            }

            if (GridManager.Instance().getLevelConfig().m_TargetType == TARGET_TYPE.WEEKLY &&
                GridManager.Instance().getLevelConfig().getRawConfig().weekly_type == 1)
            {
            }
        }

        /// <summary>
        /// 添加步数
        /// </summary>
        /// <param name="count"></param>
        public void addStep(int count)
        {
            FakeInt step = this.step;
            step.addValue(count);
            SharpCore.Messaging.Messenger.Default.Publish<int>("ChangeStep", this.step.getValue());
        }

        /// <summary>
        /// 添加步数回调
        /// </summary>
        public void addStepCallback(int count)
        {
            if (count > 0)
            {
                addStep(count);
                isEnd = false;
                GridManager.Instance().touchLock = false;
            }
            else
            {
                showGameOver();
            }
        }

        public void bonusEndCallback()
        {
            // Marks the bonus phase as over and sends the main state machine back to
            // MainState_CheckAndCrush.
            isBonusEnd = true;
            GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
        }

        /// <summary>
        /// 检查星星
        /// </summary>
        public void checkStar()
        {
            while (star < 3 && score.getValue() >= GridManager.Instance().getLevelConfig().getStar()[star])
            {
                star++;
            }
        }

        public void checkWeeklyFinished()
        {
            // Acts on weekly levels alone, forwarding completion to weeklyMatch.
            if (levelType == "weekly" && GridManager.Instance().weeklyMatch.isWeeklyFinish())
            {
                GridManager.Instance().weeklyMatch.onTargetFinished();
            }
        }

        public void customStat()
        {
            if (!isFinish)
            {
                string s = string.Empty;
                for (int i = 0; i < fishTargets.Count; i++)
                {
                    s += fishTargets[i] + ",";
                }
            }
        }

        /// <summary>
        /// Caches isFinished into isFinish and sets isEnd. Finished levels, and unfinished levels
        /// that are not weekly type 1, go to showGameOver; an unfinished weekly type-1 level does
        /// nothing here. showGameOver branches on isFinishTarget, not on isFinish.
        /// </summary>
        public void endLevel()
        {
            isFinish = isFinished();
            isEnd = true;
            if (isFinish)
            {
                showGameOver();
            }
            else if (GridManager.Instance().getLevelConfig().m_TargetType == TARGET_TYPE.WEEKLY &&
                GridManager.Instance().getLevelConfig().getWeeklyType() == 1)
            {
            }
            else
            {
                showGameOver();
            }
        }

        public void endStat()
        {
        }

        /// <summary>
        /// Converts the id to a piece name and removes one matching entry; names not in the list
        /// are ignored.
        /// </summary>
        public void finishFishTarget(int piece)
        {
            string pieceNameByID = Common.getPieceNameByID(piece);
            if (fishTargets.Contains(pieceNameByID))
            {
                fishTargets.Remove(pieceNameByID);
            }
        }

        public List<string> getFishTargets()
        {
            return fishTargets;
        }

        public int getScore()
        {
            return score.getValue();
        }

        public int getStep()
        {
            return step.getValue();
        }

        public void hitBoss(int value, params string[] param)
        {
        }

        private void initBossTarget()
        {
        }

        private void initFishTargets()
        {
            fishTargets = new List<string>();
            EditorModelPieceItem[] targetCopy = GridManager.Instance().getLevelConfig().getTargetCopy();
            for (int i = 0; i < targetCopy.Length; i++)
            {
                string pieceNameByID = Common.getPieceNameByID(targetCopy[i].piece);
                if (pieceNameByID != string.Empty && pieceNameByID != "collect")
                {
                    fishTargets.Add(pieceNameByID);
                }
            }
        }

        /// <summary>
        /// Resets the per-level counters and takes the move count from the config; StartStep is
        /// read after step is set, so it equals the configured moves.
        /// </summary>
        public void initLevel()
        {
            step.setValue(GridManager.Instance().getLevelConfig().getStep());
            levelType = GridManager.Instance().getLevelConfig().getType();
            star = 0;
            score.setValue(0);
            isEnd = false;
            isBonusEnd = false;
            stepUsed = 0;
            lifeBuyed = 0;
            StartStep = getStep();
        }

        /// <summary>
        /// 是否完成关卡目标
        /// </summary>
        public bool isFinished()
        {
            bool flag = false;
            flag = IsOrderFinish != null ? IsOrderFinish() : false;
            if (levelType == "weekly")
            {
                flag = false;
            }
            if ((star < 1) && flag)
            {
                addScore((GridManager.Instance().getLevelConfig().getStar()[0] - score.getValue()), new string[0]);
            }
            return ((star > 0) && flag);
        }

        /// <summary>
        /// True when no moves are left or every goal counter has finished.
        /// </summary>
        public bool isLevelEnd()
        {
            return ((step.getValue() == 0) || isFinishTarget);
        }

        public void leftFiveStepAction()
        {
        }

        public void leftThreeStepAction()
        {
            if (!isFinish && (levelType == "common"))
            {
            }
        }

        /// <summary>
        /// 碰触棋子 检验是否通关
        /// </summary>
        /// <param name="piece"></param>
        public void CrushPiece(BasePiece piece)
        {
            if (!_targetsDic.ContainsKey(piece.pieceColor) || _isFinishTarget) { return; }

            UpdateTarget(piece.pieceColor);

            Messenger.Default.Publish("ChangePiece", piece);
        }

        public void showAddStepPopup()
        {
        }

        /// <summary>
        /// 失败刷新下个界面显示
        /// </summary>
        public void showGameOver()
        {
            TSingleton<ItemManager>.Singleton._itemId.Clear();
            if (isFinishTarget)
            {
                TSingleton<ItemManager>.Singleton.isRainbowOver = true;
                customStat();
                OverStep = getStep();
                Stamina.instance.IncreaseStamina();
                TSingleton<GameRecord>.Singleton.SaveUser(true);
            }
            else
            {
                TSingleton<UIManager>.Singleton.ShowWindow("BuySteps");
            }
        }

        public void showScoreText(int score, int type, Vector3 position)
        { }
        public void updateScore()
        { }

        public void addEnegry(int val)
        {
        }

        /// <summary>
        /// Subtracts only while moves remain, then clamps the result at zero. Example: with 2 moves
        /// left, useStep(3) gives -1, which is clamped to 0. stepUsed rises by one per call
        /// whatever count is, even when no moves are left.
        /// </summary>
        public void useStep(int count)
        {
            if (step.getValue() > 0)
            {
                step.minusValue(count);
            }
            stepUsed++;
            step.setValue(Mathf.Max(0, step.getValue()));
            Messenger.Default.Publish("ChangeStep", this.step.getValue());
        }

        /// <summary>
        /// Builds one TargetNum per config goal, keeps the config position in index, and sums all
        /// required counts into _totalTarges, which GameDefeat reports as require_targets. If two
        /// entries map to the same name, the later TargetNum replaces the earlier one, but both
        /// counts still go into _totalTarges.
        /// </summary>
        private void InitTarget()
        {
            _totalTarges = 0;
            EditorModelPieceItem[] arr = GridManager.Instance().getLevelConfig().getTargetCopy();

            for (int i = 0; i < arr.Length; ++i)
            {
                EditorModelPieceItem item = arr[i];
                TargetNum targetnum = new TargetNum(item.count);
                _totalTarges += item.count;
                string targetName = Common.getPiecePrefabNameByID(item.piece);
                _targetsDic[targetName] = targetnum;
                targetnum.index = i;
            }
        }

        /// <summary>
        /// Logs the name and returns null for names with no goal, so callers must check for null.
        /// </summary>
        public TargetNum GetTargetNum(string name)
        {
            if (!_targetsDic.ContainsKey(name))
            {
                Debug.Log("can't find target piece color: " + name);
                return null;
            }
            return _targetsDic[name];
        }

        /// <summary>
        /// The name must already be a key; CrushPiece checks this before calling. After the count,
        /// completion is re-checked, and finishing on a "collect" piece switches the main state
        /// machine to MainState_CheckAndCrush at once.
        /// </summary>
        private TargetNum UpdateTarget(string name)
        {
            var targetnum = _targetsDic[name];
            targetnum.AddValue();
            OnRearchTarget();

            if (_isFinishTarget && name.Equals("collect"))
            {
                GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckAndCrush.instance);
            }
            return targetnum;
        }

        /// <summary>
        /// Starts from true and clears the flag on any unfinished counter, so an empty goal set
        /// counts as complete.
        /// </summary>
        private void OnRearchTarget()
        {
            _isFinishTarget = true;
            Dictionary<string, TargetNum>.Enumerator it = _targetsDic.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value.finish == false)
                {
                    _isFinishTarget = false;
                }
            }
        }

        /// <summary>
        /// Forces completion whatever the counters say; the next OnRearchTarget recomputes the flag
        /// from the counters.
        /// </summary>
        public void CompleteTarget()
        {
            _isFinishTarget = true;
        }

        /// <summary>
        /// Writes the remaining counts of the first four goals, in dictionary enumeration order,
        /// into left_targets1 to left_targets4; any further goals add to the total alone.
        /// </summary>
        private int GetLeftTargetCount(LevelStat levelStat)
        {
            var it = _targetsDic.GetEnumerator();
            int left_total = 0;
            int index = 0;
            while (it.MoveNext())
            {
                int left_target_count = it.Current.Value.leftValue;
                left_total += left_target_count;
                if (index == 0)
                {
                    levelStat.left_targets1 = left_target_count;
                }
                else if (index == 1)
                {
                    levelStat.left_targets2 = left_target_count;
                }
                else if (index == 2)
                {
                    levelStat.left_targets3 = left_target_count;
                }
                else if (index == 3)
                {
                    levelStat.left_targets4 = left_target_count;
                }
                index++;
            }
            levelStat.total_left_targets = left_total;
            return left_total;
        }

        /// <summary>
        /// The level number advances only when LoadTest is off, and ThroughCount rises only while
        /// IsFoodActiveOpen is set; the user record is then saved.
        /// </summary>
        public void GameWin()
        {
            TSingleton<ItemManager>.Singleton._itemId.Clear();
            customStat();
            Stamina.instance.IncreaseStamina();

            if (!PlayerData.instance.LoadTest)
            {
                GameRecord.User.level++;
            }

            if (PlayerData.instance.IsFoodActiveOpen)
            {
                    GameRecord.User.ThroughCount ++;
            }
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        /// <summary>
        /// Plays the defeat audio, records the failed level's name, its required target total and
        /// the targets still left, then counts the failure. On the player's first failure ever, a
        /// guide runs and the "BuySteps" window opens after it completes; later failures open
        /// "BuySteps" directly.
        /// </summary>
        public void GameDefeat()
        {
            GSoundManager.instance.music.Stop();
            GSoundManager.instance.PlayAudio(2);
            //统计失败关卡
            string levelName = GridManager.Instance().getLevelConfig().levelname;
            GridManager.instance.levelStat.require_targets = _totalTarges;
            StatManager.instance.FailLevel(levelName);
            GetLeftTargetCount(GridManager.instance.levelStat);

            GameRecord.User.totalFailedCount++;

            if (GameRecord.User.totalFailedCount == 1)
            {
                // Removing the handler before adding it keeps exactly one subscription if
                // GameDefeat runs again before the guide completes.
                GuideManager.instance.GuideCompleted -= Instance_GuideCompleted;
                GuideManager.instance.GuideCompleted += Instance_GuideCompleted;
                GuideManager.instance.SetGuide(100);
                GuideManager.instance.ShowGuide();
            }
            else
            {
                TSingleton<UIManager>.Singleton.ShowWindow("BuySteps");
            }
        }

        /// <summary>
        /// Unsubscribes itself, so the "BuySteps" window opens once per guide completion.
        /// </summary>
        private void Instance_GuideCompleted(int obj)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("BuySteps", new object[] { false, 1 });
            GuideManager.instance.GuideCompleted -= Instance_GuideCompleted;
        }
    }
}
