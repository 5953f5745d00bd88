/*
 * Shows the level-failed popup. On opening it records the failure (stuck count, fail streak, reset
 * pass streak, level stat), saves the user, and may raise PlayerData.PlayerAbility using the
 * level's TableDifficultControl row. It then waits briefly before playing the character animation.
 * Replay and CloseWindow each play an exit animation in a coroutine, store the choice in
 * chooseCount and close. OnHide then reads chooseCount to either reopen StartLevel or end the
 * game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Services;

public class UIGameFail : BaseWindow
{

    public Text TitleText;
    public Animator peopleAnimator;
    public GameObject maria;
    /// <summary>
    /// Player choice read by OnHide: 0 none, 1 replay, 2 close. It is reset on every OnShow so a
    /// choice from an earlier showing is not reused.
    /// </summary>
    private int chooseCount = 0;

    protected override void OnShow(params object[] param)
    {
        chooseCount = 0;
        TitleText.text = "Level:"+GameRecord.User.level;

        GameRecord.User.stuckCount++;
        TSingleton<GameRecord>.Singleton.SaveUser(true);

        // The difficulty row is looked up by the current level's integer name. Its m_difficult_n
        // and m_difficult_s1, together with the DynamicChangeN1 threshold, steer the ability
        // adjustment below.
        TableDifficultControl table = TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()];
        GridManager _grid = GridManager.Instance();

        PlayerData.instance.ContinuousFailLevels++;

        TSingleton<GameRecord>.Singleton.SaveUser(true);

        PlayerData.instance.ContinuousPassLevels = 0;

        StatManager.instance.StatLevel(GridManager.instance.levelStat, false);


        // Ability changes only once the fail streak passes m_difficult_n. Beyond DynamicChangeN1 a
        // flat 2×S1 is added; otherwise the amount scales with how much of each target is still
        // undone.
        if (PlayerData.instance.ContinuousFailLevels > table.m_difficult_n)
        {
            if (PlayerData.instance.ContinuousFailLevels > GridManager.instance.DynamicChangeN1())
            {
                PlayerData.instance.PlayerAbility += table.m_difficult_s1*2; 
            }
            else
            {
              //动态难度变化公式  S1（1—已消除数量/总数）
                int num1 = 0;
                int num2 = 0;
                int num3 = 0;
                int temp = table.m_difficult_s1;
                int temp2 = 0;
                // Walks the targets in dictionary order, with temp2 as the index, so only the
                // first three targets fill num1..num3. Each num is (int)(2·S1·(1 − done
                // fraction)); for example, S1 10 with 30 of 100 collected gives (int)(20·0.7) =
                // 14. A target with leftValue 1 yields 1.
                foreach (KeyValuePair<string, TargetNum> item in _grid.targetManager.targetsDic)
                {
                    
                    if (temp2 == 0)
                    {
                        // For the "bear" key the done fraction comes from ice: (iceCount −
                        // icePiece.Count)/iceCount. With iceCount 8 and 2 pieces left, 6/8 is
                        // done, giving (int)(20·0.25) = 5. Exactly one piece left yields 1.
                        if (item.Key == "bear")
                        {
                            
                            if (_grid.hiddenManager.icePiece.Count == 1)
                                num1 = 1;
                            else
                                num1 = (int)(temp * 2 * (1 - (float)(_grid.hiddenManager.iceCount - _grid.hiddenManager.icePiece.Count) / (float)_grid.hiddenManager.iceCount));
                        }
                        else
                        {
                            if (item.Value.leftValue == 1)
                                num1 = 1;
                            else
                                num1 = (int)(temp * 2 * (1 - (float)item.Value.curVal / (float)item.Value.targetVal));
                        }
                    }
                    else if (temp2 == 1)
                    {
                        if (item.Key == "bear")
                        {
                          
                            if (_grid.hiddenManager.icePiece.Count == 1)
                                num2 = 1;
                            else
                                num2 = (int)(temp * 2 * (1 - (float)(_grid.hiddenManager.iceCount - _grid.hiddenManager.icePiece.Count) / (float)_grid.hiddenManager.iceCount));
                        }
                        else
                        {
                            if (item.Value.leftValue == 1)
                                num2 = 1;
                            else
                                num2 = (int)(temp * 2 * (1 - (float)item.Value.curVal / (float)item.Value.targetVal));
                        }
                    }
                    else if (temp2 == 2)
                    {
                        if (item.Key == "bear")
                        {
                            
                            if (_grid.hiddenManager.icePiece.Count == 1)
                                num3 = 1;
                            else
                                num3 = (int)(temp * 2 * (1 - (float)(_grid.hiddenManager.iceCount - _grid.hiddenManager.icePiece.Count) / (float)_grid.hiddenManager.iceCount));
                        }
                        else
                        {
                          
                            if (item.Value.leftValue == 1)
                                num3 = 1;
                            else
                                num3 = (int)(temp * 2 * (1 - (float)item.Value.curVal / (float)item.Value.targetVal));
                        }
                    }
                    temp2++;
                }

                // Integer average over the number of targets walked: nums 14 and 5 with two
                // targets give 19/2 = 9. Targets past the third raise the divisor without adding a
                // term.
                PlayerData.instance.PlayerAbility += (num1 + num2 + num3) / temp2;

            }
        }

        // The delay runs as a coroutine so OnShow returns at once.
        StartCoroutine(wait());
    }

    IEnumerator wait()
    {
        // Waits 0.4 s, then shows the character and sets animator state 1.
        yield return new WaitForSeconds(0.4f);
        maria.SetActive(true);
        peopleAnimator.SetInteger("state", 1);
    }

    void Update()
    {

     
    }
    /// <summary>
    /// Plays animator state 2 and waits 0.5 s for it, then hides the character. The replay choice
    /// is recorded just before Close so that OnHide can act on it.
    /// </summary>
    IEnumerator waitFroReplay()
    {
        peopleAnimator.SetInteger("state", 2);
        yield return new WaitForSeconds(0.5f);
        maria.SetActive(false);
        chooseCount = 1;
        Close();
    }

    /// <summary>
    /// Same exit sequence as waitFroReplay, but it records choice 2.
    /// </summary>
    IEnumerator waitFroClose()
    {
        peopleAnimator.SetInteger("state", 2);
        yield return new WaitForSeconds(0.5f);
        maria.SetActive(false);
        chooseCount = 2;
        Close();
    }

    //重玩
    public void Replay()
    {
        StartCoroutine(waitFroReplay());
    }


    //关闭自身
    public void CloseWindow()
    {
        StartCoroutine(waitFroClose());
    }

    protected override void OnHide()
    {
        base.OnHide();
        // Replay returns to StartLevel only when there is enough stamina; without it the game
        // panel is closed instead.
        if (chooseCount == 1)
        {
            if (Stamina.instance.enoughStamina)
            {

                TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", null, UILayer.Popup, null, true);
            }
            else
            {
                GamePanelControl.instance.CloseGame();
            }
        }

        // Choice 2 always ends the game. Choice 0, a hide with no button press, does neither.
        if( chooseCount == 2)
        {
            GamePanelControl.instance.CloseGame();
        }
    }
}
