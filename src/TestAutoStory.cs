/*
 * Drives the story windows automatically for testing. test receives a window that has just opened,
 * looks at the name of its GameObject, and starts delayed coroutines that press the button or
 * close the window the way a player would. Start stores the component in a static instance so
 * other code can reach it. Window names not listed in the switch are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;

public class TestAutoStory : MonoBehaviour {
    public  static TestAutoStory instance;
    public TestAutoStory()
    {
        
    }

    // Use this for initialization
    void Start () {
        instance = this;

    }

    public void test(BaseWindow bw)
    {
        string windowname = bw.gameObject.name;
        switch (windowname)
        {
            case "Drama":
                UIDrama uidrama = bw as UIDrama;
                // After five seconds, closes the drama window if a film is playing; otherwise it
                // clicks the first task item's button.
                StartCoroutine(wait(5, () =>
                {
                    if (TSingleton<GoodsManager>.Singleton.isPlayFilm)
                    {
                        uidrama.CloseWindow();
                    }
                    else
                    {
                        uidrama.TaskItems[0].DoIt.onClick.Invoke();
                    }
                }));
                break;
            case "ClickGold":
                StartCoroutine(wait(4, bw.Close));
                // Adds 10000 line power at once and opens the drama after three seconds, one
                // second before the window closes at four.
                LinePower.instance.AddLinePower(10000);
                StartCoroutine(wait(3, MainPanelControl.instance.OpenDrama));
                break;
            case "HoldBar":
                UIHoldBar uihb = bw as UIHoldBar;
                StartCoroutine(wait(1.2f, uihb.btnFirst));
                StartCoroutine(wait(1.8f, uihb.OnChange));
                break;
            case "DialogBox":
                UIDialogBox uidiabox = bw as UIDialogBox;
                StartCoroutine(dialogbox(uidiabox));
                break;
            case "GetReward":
                StartCoroutine(wait(2, bw.Close));
                break;
            case "ComeUPDogName":
                UIComeUpDogName uicud = bw as UIComeUpDogName;
                StartCoroutine(wait(2, () =>
                {
                    // Types a one-character name, which passes the 1 to 10 byte check in
                    // OnClickOK.
                    uicud.nameInput.text = "1";
                    uicud.OnClickOK();
                }));
                break;
            case "ShowFoods":
                StartCoroutine(wait(2, bw.Close));
                break;
            case "Story_Letter":
                StartCoroutine(wait(2, (bw as UIStoryLetter).OKBtn));
                break;
        }
    }

    IEnumerator wait(float time, System.Action action)
    {
        yield return new WaitForSeconds(time);
        action();
    }

    IEnumerator dialogbox(UIDialogBox db)
    {
        yield return new WaitForSeconds(1.5f);
        // Clicks once a second until the dialog window is gone or its CanvasGroup is fully
        // transparent. Each ContinueClick either finishes the line being typed or moves to the
        // next one.
        while(ClientCore.UIManager.instance.GetWindow("DialogBox") != null && ClientCore.UIManager.instance.GetWindow("DialogBox").gameObject.GetComponent<CanvasGroup>().alpha != 0)
        {
            db.ContinueClick();
            yield return new WaitForSeconds(1);
        }
    }
}
