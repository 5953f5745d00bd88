/*
 * Opens the "Drama" popup and, when a window comes back, fills it with the reward for dayId.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3_UI","DailyRewardUI",CutsceneItemGenre.GlobalItem)]
public class ShowDailyReward : CinemaCamearaEvent
{
	
	public int dayId;
	public override void Trigger ()
	{
		
		UIDrama window = (UIDrama)(TSingleton<UIManager>.Singleton.ShowWindow ("Drama", null, UILayer.Popup, null, false)); 
		if (window != null)
			window.InitReward (dayId);
	}
}
