/*
 * Plays a photo animation of a food. TakePhotoEnd then opens the Drama window and shrinks and
 * moves this window onto that food's Fooditem slot over 0.5 s. It fades the window out over 0.3 s
 * and finally hides it without closing and plays a sound. foodId and onEnd come from the show
 * parameters and are passed on to Drama.
 */
using ClientCore;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UITakePhoto : BaseWindow
{
    public Image foodImg;
    UIDrama drama;
    public int foodId;

    Animator animator;

    System.Action onEnd;

    protected override void OnShow(params object[] param)
    {
        // With no parameters, foodId keeps its previous or inspector value.
        if (param.Length > 0)
        {
            onEnd = param.Length > 1 ? (System.Action)param[1] : null;
            foodId = (int)param[0];
        }

        transform.position = Vector3.zero;
        animator = gameObject.GetComponent<Animator>();
        foodImg.sprite = LoadSprite("ui/sprites/food", TSingleton<TableDB>.Singleton.FoodsTable[foodId].m_PictureName + ".png");

        Animation anim = gameObject.GetComponent<Animation>();
        // Starts every clip on the Animation component in turn.
        foreach (AnimationState state in anim)
        {
            anim.Play(state.name);
        }
    }

    public void TakePhotoEnd()
    {
        drama = TSingleton<UIManager>.Singleton.ShowWindow("Drama", new object[] { foodId, onEnd }, UILayer.Popup, null, false) as UIDrama;
        drama.ChangeScrollPosWithID(foodId);
        //找到收框的位置

        Fooditem[] items = drama.GetComponentsInChildren<Fooditem>();
        Transform endPos = drama.transform;
        // Falls back to the Drama window's own transform when no Fooditem has this foodId.
        foreach (Fooditem item in items)
        {
            if(item.foodid == foodId)
            {
                endPos = item.transform;
                break;
            }
        }
        RectTransform endRect = endPos.GetComponent<RectTransform>();
        RectTransform ownRect = this.gameObject.GetComponent<RectTransform>();

        animator.enabled = false;
        // Scale is the target size over this window's size on each axis; for example, a 200 by 100
        // slot over a 400 by 400 window gives 0.5 by 0.25. The Animator is disabled just before so
        // the tweens drive the transform.
        LeanTween.scale(this.gameObject, new Vector3(endRect.sizeDelta.x / ownRect.rect.size.x, endRect.sizeDelta.y / ownRect.rect.size.y, 1), 0.5f);

        LeanTween.move(this.gameObject, endPos.position, 0.5f)
            .setOnComplete(() =>
            {
                LeanTween.alphaCanvas(this.gameObject.GetComponent<CanvasGroup>(), 0, 0.3f)
                .setOnComplete(() =>
                {
                    AnimationShouKuangEnd();
                });
            });
    }

    /// <summary>
    /// Hides the window by hand rather than through Close: visibility flag off, alpha 0, no raycast
    /// blocking. The sound is skipped when Common.isStringNoSound returns true for the object's
    /// name.
    /// </summary>
    public void AnimationShouKuangEnd()
    {
        animator.enabled = false;
        this._visible = false;
        this._canvasGroup.alpha = 0;
        this._canvasGroup.blocksRaycasts = false;

        if (!Common.isStringNoSound(gameObject.name))
            GSoundManager.instance.PlayAudio(33, 0, false);
    }
}
