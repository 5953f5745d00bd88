/*
 * Shows a food's name and picture from FoodsTable; when closed, it opens the Drama window with the
 * same food and callback and scrolls it to that food after 0.2 s.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using ClientCore;
public class UIShowFoods : BaseWindow
{

    public Image foodImg;
    public Text foodName;
    Action _onPlayEnd = null;
    private int foodId;
    
    protected override void OnShow(params object[] param)
    {
        if (param.Length > 1)
            _onPlayEnd = (Action)param[1];
        // param[0] goes through ToString and int.Parse, so either an int or a numeric string
        // works; _onPlayEnd is replaced only when a second parameter is given.
        foodId = int.Parse(param[0].ToString());
        foodName.text = TSingleton<TableDB>.Singleton.FoodsTable[foodId].m_FoodName;
        foodImg.sprite = LoadSprite("ui/sprites/food", TSingleton<TableDB>.Singleton.FoodsTable[foodId].m_PictureName + ".png");

        // These food ids get their picture lowered by 10 units.
        if (foodId == 3 || foodId == 4 || foodId == 5 || foodId == 6 || foodId == 7 || foodId == 15)
        {
            foodImg.rectTransform.anchoredPosition = new Vector2(0, -10);
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        ShowDrama();
    }

    void ShowDrama()
    {
        UIDrama drama = TSingleton<UIManager>.Singleton.ShowWindow("Drama", new object[] { foodId,_onPlayEnd }, UILayer.Popup, null, false) as UIDrama;
        StartCoroutine(wait(drama));
    }

    System.Collections.IEnumerator wait(UIDrama drama)
    {
        yield return new WaitForSeconds(0.2f);
        drama.ChangeScrollPosWithID(foodId);
    }
}
