/*
 * Shows the new-day window and closes it after ShowTime seconds, 3 by default, through a coroutine
 * on this cutscene event.
 */
using CinemaDirector;
using ClientCore;
using System.Collections;
using UnityEngine;

/// <summary>
/// 显示日期背景图
/// </summary>
[CutsceneItem("Match3_UI", "NewDayUI", CutsceneItemGenre.GlobalItem)]
public class ShowNewDayUI : CinemaCamearaEvent
{
    public float ShowTime = 3f;
    public override void Trigger()
    {
        var ui = (UINewDay)TSingleton<UIManager>.Singleton.ShowWindow("NewDayUI", null, UILayer.Notice);
        StartCoroutine(closeit(()=> {
            ui.Close();
        }));
    }
    IEnumerator closeit(System.Action a)
    {
        yield return new WaitForSeconds(ShowTime);
        a();
    }
}
