/*
 * Gourmet machine window with two modes chosen by a bool show parameter. Intro mode copies the
 * countdown text from the main panel and refreshes it about once a second. Reward mode shows the
 * reward object for the consecutive-pass count, clamped to 1–3, and enables its animator after a
 * delay. Closing always reshows the main panel; StartGame also opens level start.
 */
using System;
using System.Collections;

using ClientCore;

using UnityEngine;
using UnityEngine.UI;

public class UIGourmetMachine : BaseWindow
{
    public GameObject activityIntroduce;
    public GameObject activityReward;
    public Text timeText;
    public GameObject[] rewardObj;
    public Image texiaoImage;

    bool isReward = false;
    int chooseCount;

    const float CHECKTIME = 1f;
    float _updateTime;

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        chooseCount = 1;
        isReward = false;

        // Every panel and animator is reset to hidden and off first, because the same instance is
        // reused across shows.
        activityIntroduce.SetActive(false);
        activityReward.SetActive(false);
        activityReward.GetComponent<Animator>().enabled = false;
        activityIntroduce.GetComponent<Animator>().enabled = false;
        for (int i = 0; i < rewardObj.Length; i++)
        {
            rewardObj[i].SetActive(false);
            rewardObj[i].GetComponent<Animator>().enabled = false;
        }
        // The parameter is optional. Without it the window stays in intro mode.
        if (param.Length > 0)
            isReward = (bool)param[0];

        if (isReward)
        {
            activityIntroduce.SetActive(false);
            activityReward.SetActive(true);
            activityReward.GetComponent<Animator>().enabled = true;
            InitReward();
        }
        else
        {
            timeText.text = MainPanelControl.instance.machineTime.text;
            activityIntroduce.SetActive(true);
            activityReward.SetActive(false);
            activityIntroduce.GetComponent<Animator>().enabled = true;
        }
    }

    void InitReward()
    {
        if (ClientCore.GameRecord.User.IsOpenMachine)
        {
            // Clamps the pass count into 1–3 for the row key: 0 reads row 1 and 5 reads row 3.
            TableGourmetMachine MachineTable = TSingleton<ClientCore.TableDB>.Singleton.GourmetMachineTable[Mathf.Min(3, Mathf.Max(1, PlayerData.instance.ContinuousPassLevels))];

            // A count of 1, 2, or 3 and above shows one object. A count of 0 or less shows none,
            // yet still uses row and state 1.
            if (PlayerData.instance.ContinuousPassLevels == 1)
            {
                rewardObj[0].SetActive(true);
                // Each object's animator stays off until waitForAni enables it after the given
                // delay.
                StartCoroutine(waitForAni(0, 4.133f));
            }
                
            if (PlayerData.instance.ContinuousPassLevels == 2)
            {
                rewardObj[1].SetActive(true);
                StartCoroutine(waitForAni(1, 4.5f));
            }

            if (PlayerData.instance.ContinuousPassLevels >= 3)
            {
                rewardObj[2].SetActive(true);
                StartCoroutine(waitForAni(2, 4.5f));
            }

                // The animator "state" uses the same clamped 1–3 value as the table row.
                activityReward.GetComponent<Animator>().SetInteger("state", Mathf.Min(3, Mathf.Max(1, PlayerData.instance.ContinuousPassLevels)));
        }
    }

    IEnumerator waitForAni(int id, float time)
    {
        yield return new WaitForSeconds(time);
        rewardObj[id].GetComponent<Animator>().enabled = true;
    }

    void Update()
    {
        if (!visible)
            return;

        texiaoImage.transform.Rotate(Vector3.back * 1.5f);

        if (MainPanelControl.instance != null)
        {
            // Time accumulates until it reaches CHECKTIME, so the text is copied about once per
            // second, not every frame.
            _updateTime += Time.deltaTime;
            if (_updateTime >= CHECKTIME)
            {
                _updateTime = 0;
                timeText.text = MainPanelControl.instance.machineTime.text;
            }
        }
    }

    public void CloseWindow()
    {
        chooseCount = 1;
        Close();
    }

    public void StartGame()
    {
        chooseCount = 2;
        Close();
    }

    protected override void OnHide()
    {
        base.OnHide();

        // chooseCount is only ever 1 or 2 here (OnShow and both buttons set it), so the main panel
        // always reopens.
        if (chooseCount > 0)
        {
            TSingleton<GoodsManager>.Singleton.isVectory = false;
            TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("MainPanel", null, UILayer.Popup, null, false);

            if (chooseCount == 2)
                TSingleton<ClientCore.UIManager>.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[] { }, UILayer.Popup, null, true);
        }
       
    }
}
