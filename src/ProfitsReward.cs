/*
 * Shows the "GetProfits" popup with the current profit count, then calls AddProfitsTime. When the
 * main panel exists, it also asks the panel to check the plot.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "ProfitsReward", CutsceneItemGenre.GlobalItem)]
public class ProfitsReward : CinemaGlobalEvent
{

    public override void Trigger()
	{
		ClientCore.TSingleton<ClientCore.UIManager>.Singleton.ShowWindow ("GetProfits",
			new object[] { ProfitManager.instance.profitsCount, false, RewardType.None, 0, CurrencyType.PROFITS },
			UILayer.Popup, null, true);
		ProfitManager.instance.AddProfitsTime();
		if(MainPanelControl.instance != null) MainPanelControl.instance.CheckPlot();
	}
}
