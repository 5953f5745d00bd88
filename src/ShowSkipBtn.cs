/*
 * Shows the skip-cutscene window on the notice layer after the base camera event handling.
 */
using CinemaDirector;
using ClientCore;
using UnityEngine;
/// <summary>
/// 显示跳过按钮(剧情用)
/// </summary>
[CutsceneItem("Match3_UI", "SkipBtnUI", CutsceneItemGenre.GlobalItem)]
public class ShowSkipBtn : CinemaCamearaEvent
{
    public override void Trigger()
    {
        base.Trigger();
        TSingleton<UIManager>.Singleton.ShowWindow("SkipCutScene",null,UILayer.Notice, null, true);
    }
}
