/*
 * Full-screen black overlay for transitions. FadeIn shows it opaque and tweens alpha to 0 over one
 * second before calling onFadeIn, and FadeOut tweens it back to opaque. With defaultPlay false,
 * FadeIn only shows the window and never calls onFadeIn.
 */
using UnityEngine;
using System;
using ClientCore;

public class UIBlackScreen : BaseWindow
{
    protected override void OnCreated()
    {
        base.OnCreated();
    }

    public static void FadeIn(Action onFadeIn, bool defaultPlay = true)
    {
        UIBlackScreen wnd = UIManager.instance.ShowCommonWindow("BlackScreen") as UIBlackScreen;
        if (defaultPlay)
        {
            wnd._canvasGroup.alpha = 1;
            LeanTween.alphaCanvas(wnd._canvasGroup, 0, 1f).setOnComplete(onFadeIn);
        }
    }

    public static void FadeOut(Action onFadeOut)
    {
        UIBlackScreen wnd = UIManager.instance.GetWindow<UIBlackScreen>("BlackScreen", true);
        LeanTween.alphaCanvas(wnd._canvasGroup, 1, 1f).setOnComplete(onFadeOut);
    }
}
