/*
 * Cutscene event that spends stamina and then enters scene 3 with the user's current level.
 */
using ClientCore;
using CinemaDirector;
using UnityEngine;

[CutsceneItem("Match3", "Guide To Game", CutsceneItemGenre.GlobalItem)]
public class GuideToGame : CinemaGlobalEvent
{
    public override void Trigger()
    {
        Stamina.instance.DecreaseStamina();
        TSingleton<Scene>.Singleton.EnterScene(3, GameRecord.User.level);
    }
}
