/*
 * Starts a guide step, but only for the SuperTouch and TravelAfter guide ids. The id is stored on
 * PlayerData before GuideManager is told.
 */
using UnityEngine;
using CinemaDirector;

[CutsceneItem("Match3", "PlayNewGuide", CutsceneItemGenre.GlobalItem)]
public class PlayNewGuide : CinemaGlobalEvent
{
	/// <summary>
	/// 指引ID
	/// </summary>
	public int guideId;
	
	public override void Trigger ()
	{
		if (guideId == (int)GuideData.SuperTouch || guideId == (int)GuideData.TravelAfter)
		{
            PlayerData.instance.GuideId = guideId;
            GuideManager.instance.SetGuide (guideId);
        }   
	}
}
