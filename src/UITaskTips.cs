/*
 * Shows a task tip: param[0] becomes the task name text, and param[1], an int index into
 * BubblePic, picks the plot picture, which is then set to its native size.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class UITaskTips : BaseWindow
{
    public Text TaskName;
    public Image ChangePic;

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        TaskName.text = param[0].ToString();
        ChangePic.sprite = LoadSprite("ui/sprites/plot", "03.UI/Sprites/Plot/" + TSingleton<TableDB>.Singleton.BubblePic[(int)param[1]].m_TextureName + ".png");
        ChangePic.SetNativeSize();
    }

    protected override void OnHide()
    {
        base.OnHide();
    }
}
