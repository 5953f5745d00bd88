/*
 * Juice festival result window. It shows the gold award from activity row 13 and grows a fill bar
 * from zero toward the collected ratio. On click it routes by exit type, then destroys itself.
 */
using UnityEngine.UI;
using UnityEngine;
using ClientCore;

public class UIJuiceFestival : BaseWindow
{
    public Image JuiceImage;
    public Text GoldCount;
    public GameObject RewardObj;
    
    private float progress;
    private EXIT_TYPE exitType;
    protected override void OnShow(params object[] param)
    {
        GoldCount.text = TSingleton<TableDB>.Singleton.ActivityTable[13].m_GoldAward.ToString();
        JuiceImage.fillAmount = 0;
        setProgress();
    }

    private void setProgress()
    {
        // The float casts avoid integer division, which would give 0 for any partial count. With 3
        // of 5 collected the progress is 0.6; 7 of 5 gives 1.4, which is clamped to 1.
        progress = (float)PlayerData.instance.JuiceHasCollect / (float)Constants.juice_collect_count;
        if (progress >= 1)
        {
            progress = 1;
        }
    }

    public void onClick()
    {
        switch (exitType)
        {
            case EXIT_TYPE.PAUSE:
            case EXIT_TYPE.VICTORY:
            case EXIT_TYPE.FAILGIVEUP:
                GamePanelControl.instance.CloseGame();
                if (!Stamina.instance.enoughStamina)
                    TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("Physica", new UnityEngine.Object[] { }, UILayer.Popup, null, false);
                break;

            // On retry, level start opens only with enough stamina. Otherwise the game closes and
            // the stamina window opens instead.
            case EXIT_TYPE.FAILRETRY:
                
                if (Stamina.instance.enoughStamina)
                    TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[] { }, UILayer.Popup, null, true);
                else
                {
                    GamePanelControl.instance.CloseGame();
                    TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("Physica", new UnityEngine.Object[] { }, UILayer.Popup, null, false);
                }
                break;
        }

        // The window is destroyed after every branch, including exit types the switch does not
        // handle.
        TSingleton<ClientCore.UIManager>.Singleton.DestroyWindow("JuiceFestival", false);
    }

    private void Update()
    {
        // Grows by 0.01 per frame, so reaching 0.6 takes 60 frames; the speed depends on frame
        // rate.
        if (JuiceImage.fillAmount < progress)
        {
            JuiceImage.fillAmount += 0.01f;
        }
    }
}
