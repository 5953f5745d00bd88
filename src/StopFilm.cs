/*
 * Ends a film cutscene. It saves the user record, frees the map camera, hides the black bar and
 * clears the film flag. It then shows the main panel, queueing the drama activity when isShowDrama
 * is set.
 */
using CinemaDirector;
using ClientCore;
using SWS;
using UnityEngine;

/// <summary>
/// 设置影院结束的状态 并还原相机
/// </summary>
[CutsceneItem("Match3", "StopFilm", CutsceneItemGenre.GlobalItem)]
public class StopFilm : CinemaCamearaEvent
{
    public int ActorID;
    public bool isShowDrama = true;
    public override void Trigger()
    {
        base.Trigger();
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        mainCamera.GetComponent<MapCamera>().FollowTarget(null, 10f, null);
        UIManager.instance.HideWindow("BlackBar");
        TSingleton<GoodsManager>.Singleton.isPlayFilm = false;

        if (isShowDrama) {
            if (MainPanelControl.instance != null)
            {
                MainPanelControl.instance.ShowAllAnimation();
                MainPanelControl.instance.AddShowQueue(ACTIVITY_TYPE.DRAMA);
                MainPanelControl.instance.ShowWindow();
            }
        }else
        {
            TSingleton<UIManager>.Singleton.ShowWindow("MainPanel");
            if (MainPanelControl.instance != null)
            {
                MainPanelControl.instance.GetComponent<Animator>().SetInteger("state", 0);//主窗口时状态设为0
            }
        }

        // Looks up the actor by ActorID. MariaAiAction is re-enabled only if the actor has a
        // navMove component.
        var ai = MapObjectManager.instance.GetMapObject(ActorID).transform.gameObject;
        if (ai.GetComponent<navMove>() != null)
        {
            // Enabling the component runs its OnEnable, which rebuilds the route. That is why this
            // comes before ExecuteStartEvent, whose registered StartAI hook uses that route.
            ai.GetComponent<MariaAiAction>().enabled = true;
        }

        FilmInvolvedAICtrl.instance.ExecuteStartEvent();
    }
}
