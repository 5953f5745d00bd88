/*
 * Opens the "StartLevel" popup window with an empty argument list when the cutscene reaches this
 * event.
 */
using UnityEngine;
using CinemaDirector;
using ClientCore;

[CutsceneItem("Match3", "Over To Game", CutsceneItemGenre.GlobalItem)]
public class OverToGame : CinemaGlobalEvent
{

    public override void Trigger ()
	{
		TSingleton<UIManager>.Singleton.ShowWindow ("StartLevel", new object[0], UILayer.Popup, null, true);
	}

}
