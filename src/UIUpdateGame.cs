/*
 * Reward window shown after an update (id 1) or a first Facebook connection (id 2). OnShow takes
 * the id from the first parameter and picks the text. GetReward grants 500 silver under the
 * matching currency type and closes the window.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ClientCore;
using System;

public class UIUpdateGame : BaseWindow
{
    public UnityEngine.UI.Text contenttext;
    private int id;

    public Action onClose;
    protected override void OnShow(object[] param)
    {
        base.OnShow(param);
        if (param.Length > 0)
        {
            id = (int)param[0];
            if (id == 1)
            {
                contenttext.text = "Thank you for the update!";
            }
            else if (id == 2)
            {
                contenttext.text = "Thank you for connected Facebook!";
            }
        }
    }
    /// <summary>
    /// Only id 1 clears IsUpdateVersion. Any other id grants nothing but still closes the window.
    /// </summary>
    public void GetReward() {
        if (id == 1)
        {
            PlayerData.instance.IsUpdateVersion =false;
            CurrencyManager.instance.AddSilver(500, CurrencyType.UPDATEGAME);
        }
        else if (id == 2)
        {
            CurrencyManager.instance.AddSilver(500, CurrencyType.LoginFB);
        }
        Close();
    }

    /// <summary>
    /// onClose runs on every hide, not only after GetReward.
    /// </summary>
    protected override void OnHide()
    {
        base.OnHide();
        if (onClose != null)
        {
            onClose();
        }
    }
   
}
