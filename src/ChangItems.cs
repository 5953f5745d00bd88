/*
 * Cutscene event that pauses the cutscene and hides the black bar, then resumes at once when the
 * current story point has no reward; otherwise it shows HoldBar with a callback that restores
 * BlackBar and resumes playback.
 */
using ClientCore;
using CinemaDirector;
using System;
using UnityEngine;

[CutsceneItem("Match3", "ChangItems", CutsceneItemGenre.GlobalItem)]
public class ChangItems : CinemaCamearaEvent
{
    public ChangItems()
    {
    }

    public override void Trigger()
    {
        base.transform.root.GetComponent<Cutscene>().Pause();
        ClientCore.UIManager.instance.HideWindow("BlackBar");
        // The story point is looked up by the user's progressPlot.
        if (TSingleton<TableDB>.Singleton.StoryPointTable[GameRecord.User.progressPlot].m_RewardId <= 0)
        {
            base.transform.root.GetComponent<Cutscene>().Play();
        }
        else
        {
            Action action = () =>
            {
                ClientCore.UIManager.instance.ShowWindow("BlackBar", null, UILayer.Loading, null, false);
                base.transform.root.GetComponent<Cutscene>().Play();
            };
            TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("HoldBar", new object[] { true, action }, UILayer.Loading, null, false);
        }
    }
}
