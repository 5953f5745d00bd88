/*
 * Pause popup that lists the current level's targets with their progress when shown. It disables
 * quit when the target manager reports the targets finished, and shows a streak tip when the
 * machine feature is open. ContinueGame just closes the popup. GameOver counts the quit as a
 * failure, updates the streak counters and ability, clears the item ids, closes the game panel and
 * sends a Level_Quit stat event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

public class UIGamePause : BaseWindow
{
    public Text[] reqCurTexts;//当前消除数
    public Text[] reqTarTexts;//目标消除数
    public Image[] reqImages;
    public Image[] completeImages;
    public Sprite[] completeSprite;
    public Button QuitButton;

    public GameObject machineTips;
    public Image machineImage;
    public Sprite[] machineSprite;

    protected override void OnShow(params object[] param)
    {
        // All target slots start hidden. Target re-enables only the ones it fills, so unused slots
        // stay hidden.
        for (int i = 0; i < reqImages.Length; i++)
        {
            reqImages[i].gameObject.SetActive(false);
        }

        Target();

        if (GridManager.Instance().targetManager.isFinishTarget)
        {
            QuitButton.enabled = false;
        }

        if (GameRecord.User.IsOpenMachine && PlayerData.instance.ContinuousPassLevels > 0)
        {
            machineTips.gameObject.SetActive(true);

            // The pass streak maps to a sprite index clamped to 0..2: streak 1 gives 0, 2 gives 1,
            // and 3 or more gives 2.
            machineImage.sprite = machineSprite[Mathf.Min(2,Mathf.Max(0,PlayerData.instance.ContinuousPassLevels - 1))];

        }

    }

    void Update()
    {

    }

    //继续游戏
    public void ContinueGame()
    {
        Close();
    }

    //游戏结束
    public void GameOver()
    {

        GSoundManager.instance.music.Stop();
        GSoundManager.instance.PlayAudio(2);

        TSingleton<GoodsManager>.Singleton.isGameFail = true;
        GameRecord.User.stuckCount++;
        TSingleton<GameRecord>.Singleton.SaveUser(true);

        TableDifficultControl table = TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()];
        GridManager _grid = GridManager.Instance();

        PlayerData.instance.ContinuousFailLevels++;

        TSingleton<GameRecord>.Singleton.SaveUser(true);

        PlayerData.instance.ContinuousPassLevels = 0;

        // Unlike the fail popup, quitting adds a flat 10 to ability once the fail streak passes
        // m_difficult_n.
        if (PlayerData.instance.ContinuousFailLevels > table.m_difficult_n)
        {
            PlayerData.instance.PlayerAbility += 10;
        }
        TSingleton<ItemManager>.Singleton._itemId.Clear();
        transform.GetComponent<Animator>().SetInteger("state", 1);
        GamePanelControl.instance.CloseGame();
        Dictionary<StatEventParam, string> dict = new Dictionary<StatEventParam, string>();
        dict.Add(StatEventParam.Level, GridManager.instance.getLevelConfig().levelname);
        StatManager.instance.Event(StatEvent.Level_Quit, dict);

    }

    //目标
    public void Target()
    {

        int i = 0;
        // Slots are filled in dictionary order, and i advances only for filled slots, so targets
        // beyond reqCurTexts.Length are skipped. reqImages and completeImages must be at least as
        // long as reqCurTexts.
        foreach (KeyValuePair<string, TargetNum> kp in GridManager.instance.targetManager.targetsDic)
        {
            if (i < reqCurTexts.Length)
            {
                reqImages[i].gameObject.SetActive(true);
                reqImages[i].sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(kp.Key);
                // Finished targets show "cur/target" in green with completeSprite[0]. Unfinished
                // ones show the TargetNum's ToString text followed by " left" in orange with
                // completeSprite[1].
                if (kp.Value.finish)
                {
                    reqCurTexts[i].text = kp.Value.curVal.ToString();
                    completeImages[i].sprite = completeSprite[0];
                    reqCurTexts[i].color = new Color(159f / 255f, 219f / 255f, 28f / 255f);
                    reqCurTexts[i].GetComponent<Outline>().effectColor = new Color(51f / 255f, 129f / 255f, 27f / 255f);
                    reqTarTexts[i].text = "/" + kp.Value.targetVal;

                }
                else
                {
                    reqCurTexts[i].text = kp.Value.ToString();
                    completeImages[i].sprite = completeSprite[1];
                    reqCurTexts[i].color = new Color(246f / 255f, 104f / 255f, 29f / 255f);
                    reqCurTexts[i].GetComponent<Outline>().effectColor = new Color(166f / 255f, 34f / 255f, 0f / 255f);
                    reqTarTexts[i].text = " left";

                }
                i++;
            }
        }

    }

}
