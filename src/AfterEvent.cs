/*
 * Cutscene global events that share the map camera: the base class caches MapCamera.current and
 * its main camera in Initialize. The AfterUI event opens the AfterUI notice window on Trigger and
 * closes it ShowTime seconds later through a coroutine.
 */
using UnityEngine;
using CinemaDirector;
using System.Collections;
using ClientCore;
[CutsceneItem("Match3_UI", "AfterUI", CutsceneItemGenre.GlobalItem)]
public class AfterUI : CinemaCamearaEvent
{
    public float ShowTime = 2.0f;
    public override void Trigger()
    {
        UIAfter ui = (UIAfter)UIManager.Singleton.ShowWindow("AfterUI", null, UILayer.Notice, null, false);
        // The lambda captures ui, so the coroutine closes the same window it opened.
        StartCoroutine(closeit(()=> { ui.Close(); }));
    }
    IEnumerator closeit(System.Action a)
    {
        yield return new WaitForSeconds(ShowTime);
        a();
    }
}


public class CinemaCamearaEvent : CinemaGlobalEvent
{
    protected MapCamera _mapCamera;

    private Camera _mainCamera;

    public override void Initialize()
    {
        base.Initialize();
        _mapCamera = MapCamera.current;
        _mainCamera = MapCamera.current.mainCamera;
    }


    protected Camera mainCamera
    {
        get
        {
            return _mainCamera;
        }
    }

    public override void Trigger()
    {
        
    }


}
