/*
 * Cutscene actor event that shows a speech bubble for a table dialog entry, anchored to the
 * actor's "headTextTarget" child. The bubble closes after ShowTime seconds, and its width is reset
 * 0.4 s after that.
 */
using CinemaDirector;
using ClientCore;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[CutsceneItem("Match3", "DialogBubble", CutsceneItemGenre.ActorItem)]
public class ShowDialogBubble : CinemaActorEvent
{
    public int DialogID;
    public float ShowTime;
    UIDialogBubble ui;
    Transform DialogBubblePos;
    private WaitForSeconds showtimeWF;
    private WaitForSeconds ResettimeWF;

    public override void Trigger(GameObject Actor)
    {
        DialogBubblePos = Actor.transform.Find("headTextTarget").transform;
        // The parameter order of 1, text and anchor matches what UIDialogBubble.OnShow reads as
        // actor ID, text and anchor transform.
        ui = (UIDialogBubble)UIManager.instance.ShowWindow("DialogBubble", new object[] { 1, TSingleton<TableDB>.Singleton.CharactersDialogTable[DialogID].m_Content, this.DialogBubblePos }, UILayer.Effect, null, false);
        // Content of 30 characters or fewer switches the bubble to preferred width, overriding the
        // fit mode set in OnShow.
        if (TSingleton<TableDB>.Singleton.CharactersDialogTable[DialogID].m_Content.Length <= 30)
        {
            ui.SizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        this.showtimeWF = new WaitForSeconds(ShowTime);
        this.ResettimeWF = new WaitForSeconds(0.4f);
        StartCoroutine(hideBubbleMess());
        Invoke("hideBubbleMess", ShowTime);
    }

    IEnumerator hideBubbleMess()
    {
        // The null check happens before the first wait. If the window was not returned, nothing is
        // scheduled.
        if (ui != null)
        {
            yield return (this.showtimeWF);
            ui.Close();
            yield return (this.ResettimeWF);
            ui.ResetBubble();
        }
    }
}
