/*
 * Global cutscene event that opens the DialogBoxStart popup with DialogId and an empty callback
 * when isShow is set; otherwise it closes that window if it is open.
 */
using ClientCore;
using CinemaDirector;
using System;
using UnityEngine;

[CutsceneItem("Match3", "FirstDialogBox", CutsceneItemGenre.GlobalItem)]
public class FirstDialogBox : CinemaGlobalEvent
{
    public int DialogId;

    public bool isShow = true;

    public FirstDialogBox()
    {
    }

    public override void Trigger()
    {
        Action action = () =>
        {
        };
        if (this.isShow)
        {
            TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("DialogBoxStart", new object[] { this.DialogId, action }, UILayer.Popup, null, false);
            return;
        }
        if (TSingleton<ClientCore.UIManager>.Singleton.GetWindow("DialogBoxStart") != null)
        {
            TSingleton<ClientCore.UIManager>.Singleton.GetWindow("DialogBoxStart").Close();
        }
    }
}
