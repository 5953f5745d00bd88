/*
 * Cutscene event that calls CheckPlot on the main panel and does nothing when no panel instance
 * exists.
 */
using CinemaDirector;
using UnityEngine;

[CutsceneItem("Match3", "InitProfitsGold", CutsceneItemGenre.GlobalItem)]
public class InitProfitsGold : CinemaGlobalEvent
{
    public override void Trigger()
    {
        if (MainPanelControl.instance != null)
        {
            MainPanelControl.instance.CheckPlot();
        }
    }
}
