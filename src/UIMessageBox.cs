/*
 * Message window: OnShow fills title and tips from the first two parameters, and the buttons call
 * the assigned actions; continue also plays a close animation and then calls OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
public class UIMessageBox : BaseWindow
{
    public Text title;
    public Text tips;
    public Action onSure; //前往按钮
    public Action onContinue;
    protected override void OnShow(params System.Object[] param)
    {
        base.OnShow(param);
        // With fewer than two parameters the texts stay unchanged.
        if (param.Length >= 2)
        {
            title.text = param[0].ToString();
            tips.text = param[1].ToString();
        }
    }

    #region btnclick
    public void OnClickSure()
    {
        if (onSure != null)
        {
            onSure();
        }
    }
    /// <summary>
    /// Sets Animator state to 1, waits 0.33 seconds, then calls OnDestroy directly.
    /// </summary>
    IEnumerator  wait(){
        transform.GetComponent<Animator >().SetInteger("state", 1);
        yield return  new WaitForSeconds(0.33f);
        OnDestroy();

    }
    public void OnClickContinue() {
        if (onContinue != null)
        {
            onContinue();
        }
        // onContinue runs first, before the close animation starts.
        StartCoroutine(wait());
    }

    #endregion

}
