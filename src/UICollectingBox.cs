/*
 * Shows one collected item: param[0] is a CollectingBox row id for the sprite, param[1] an Action
 * run on hide, and param[2] the count shown.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class UICollectingBox : BaseWindow
{
    public Image CollectingItem;

    public Text Num;

    public Image bg;

    private System.Action onEnd;

    protected override void OnShow(params object[] param)
	{
		base.OnShow(param);
		if (param.Length != 0)
		{
			onEnd = (System.Action)param[1];
		}
		// Places the window at the world origin on each showing.
		base.transform.position = Vector3.zero;
		TableCollectingBox tableCollectingBox = TSingleton<TableDB>.Singleton.CollectingBox[(int)param[0]];
		CollectingItem.sprite = TSingleton<RTexture>.Singleton.LoadSprite(tableCollectingBox.m_CollectingItem);
		Num.text = ((int)param[2]).ToString();
	}

    protected override void OnHide()
	{
		base.OnHide();
		if (onEnd != null)
		{
			onEnd();
		}
	}
}
