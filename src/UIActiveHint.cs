/*
 * Activity hint window that shows art, a description and a live countdown for the activity type
 * passed in when it opens. Each frame, Update recomputes the remaining time from a stored time
 * string chosen by currentType. The buttons record the player's choice in chooseCount before
 * closing. OnHide acts on that choice: it opens the gourmet machine or the start-game panel, or
 * returns to the main panel.
 */
using System;
using UnityEngine;
using ClientCore;
using UnityEngine.UI;

public class UIActiveHint : BaseWindow
{
    public Image ActiveImage;
    public Text TimeText;
    public Sprite[] activeSprite;
    public Text activeText;

    private ClientCore.ACTIVITY_TYPE currentType;
    /// <summary>
    /// 0 after a show, 1 after OpenStartGame, 2 after CloseWindow; OnHide reads it.
    /// </summary>
    private int chooseCount;
    private enum ActivitySprite
    {
        activity_meishijiehuodongtu = 1,
        activity_guozhijiehuodongtu,      //果汁
    }

    void Update ()
    {
        if (currentType == ACTIVITY_TYPE.GOURMET)
        {
            TimeSpan timeSpan = DateTime.Parse(GameRecord.User.foodTime) - DateTime.Now;
            // Hours come from TotalHours, so spans longer than a day keep counting up: 1 day 3 h 5
            // min 9 s left shows as 27:05:09.
            TimeText.text = ((int)timeSpan.TotalHours).ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
        }
        if(currentType == ACTIVITY_TYPE.JUICE)
        {
            TimeSpan timeSpan = DateTime.Parse(PlayerData.instance.LastJuiceTime) - DateTime.Now;
            TimeText.text = ((int)timeSpan.TotalHours).ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
        }
        if (currentType == ACTIVITY_TYPE.GOURMETMACHINE)
        {
            TimeSpan timeSpan = DateTime.Parse(GameRecord.User.MachineCoolingTime) - DateTime.Now;
            TimeText.text = ((int)timeSpan.TotalHours).ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
        }
	}

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        // With no parameter, currentType keeps its value from the previous show.
        if (param.Length > 0)
        {
            showActivityContent((int)param[0]);
        }

        // Reset so that hiding without a button press triggers none of the OnHide actions.
        chooseCount = 0;
    }

    private void showActivityContent(int activityType)
    {
        currentType = (ACTIVITY_TYPE)activityType;
        switch ((ACTIVITY_TYPE)activityType)
        {
            case ACTIVITY_TYPE.GOURMET:
                ActiveImage.sprite = activeSprite[0];
                activeText.text = "Beat levels to get valuable reward!";
                break;
            // JUICE keeps the sprite and text left from the previous show.
            case ClientCore.ACTIVITY_TYPE.JUICE:
                break;
            case ClientCore.ACTIVITY_TYPE.GOURMETMACHINE:
                ActiveImage.sprite = activeSprite[1];
                activeText.text = "Passing level continuously has the opportunity to open the cooking machine and get free items!";
                break;
        }
    }

    public void CloseWindow()
    {
        chooseCount = 2;
        Close();
    }

    public void OpenStartGame()
    {
        chooseCount = 1;
        Close();
    }

    protected override void OnHide()
    {
        base.OnHide();
        // Close() leads here, so the stored choice is carried out after the window hides.
        if (chooseCount == 1)
        {
            if (currentType == ACTIVITY_TYPE.GOURMETMACHINE && MainPanelControl.instance != null)
            {
                MainPanelControl.instance.OpenGourmetMachine();
            }
            if (currentType == ACTIVITY_TYPE.GOURMET && MainPanelControl.instance != null)
            {
                MainPanelControl.instance.OpenStartGame();
            }
        }
        if (chooseCount == 2)
        {
            MainPanelControl.instance.ShowWindow();
        }
    }
}
