/*
 * Slides the top and bottom bars to position zero over one second when the window is shown. When
 * it is hidden, the bars slide 150 units away in opposite directions.
 */
using UnityEngine;

public class UIBlackBar : BaseWindow
{
    public RectTransform topRectTrans;
    public RectTransform bottomRectTrans;

    protected override void OnCreated()
    {
        base.OnCreated();
    }

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);

        LeanTween.move(topRectTrans, Vector3.zero, 1f).setEase(LeanTweenType.easeInSine);
        LeanTween.move(bottomRectTrans, Vector3.zero, 1f).setEase(LeanTweenType.easeInSine);
        
    }

    protected override void OnHide()
    {
        base.OnHide();

        // The top bar ends at +150 and the bottom bar at -150, mirroring the positions the show
        // tween starts from.
        LeanTween.move(topRectTrans, new Vector3(0, 150, 0), 1f).setEase(LeanTweenType.easeInSine);
        LeanTween.move(bottomRectTrans, new Vector3(0, -150, 0), 1f).setEase(LeanTweenType.easeInSine);
    }

}
