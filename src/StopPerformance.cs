/*
 * Ends the opening performance: frees the map camera, hides the black bar, clears the film flag
 * and shows the main panel. It sets the panel animator's "state" to 0.
 */
using CinemaDirector;
using ClientCore;
/// <summary>
/// 设置开场动画结束的状态 并还原相机
/// </summary>
[CutsceneItem("Match3", "StopPerformance", CutsceneItemGenre.GlobalItem)]
public class StopPerformance : CinemaCamearaEvent
{
    public override void Trigger() {
        base.Trigger();
        mainCamera.GetComponent<MapCamera>().FollowTarget(null, 10f, null);
        UIManager.instance.HideWindow("BlackBar");
        TSingleton<GoodsManager>.Singleton.isPlayFilm = false;
        TSingleton<UIManager>.Singleton.ShowWindow("MainPanel");
        if(MainPanelControl.instance != null)
        {
            MainPanelControl.instance.GetComponent<UnityEngine.Animator>().SetInteger("state", 0);//主窗口时状态设为0
        }
    }
}
