/*
 * In the hall scene, and only outside film playback, this counts idle time and, once RandomTime is
 * reached, rolls whether to pick a random line. A chosen line, or an ActionTalkID set from outside
 * together with CanSay, is shown as a dialog bubble. SaySomething opens the bubble only while its
 * anchor is on screen and schedules hideBubbleMess after showTime. hideBubbleMess clears isSaying,
 * CanSay and tick so the cycle starts again.
 */
using ClientCore;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MariaAiTalk : MonoBehaviour
{
    [HideInInspector]
    public bool isSaying;                               //检查是否正在说话
    [HideInInspector]
    public bool CanSay = false;
    public int[] NormalWordsID;
    private MariaAiAction mariaAiAction;
    private Camera mainCamera;
    private Vector3 screenPos;
    public float showTime = 2f;
    private int dialogIndex = 0;
    private float tick = 0f;
    public Transform DialogBubblePos;
    public float RandomTime = 1;
    public float RandomNum = 0.1f;
    [HideInInspector]
    public int ActionTalkID = -1;                        //玛丽娅动作触发对话ID

    void Awake()
    {
        mariaAiAction = GetComponent<MariaAiAction>();
        mainCamera = GameObject.FindGameObjectWithTag("SceneCamera").GetComponent<Camera>();
    }

    void Update()
    {
        if (TSingleton<Scene>.Singleton.SceneType != SceneType.HALL)
            return;

        if (GoodsManager.Singleton.isPlayFilm == false)
        {
            if (GameRecord.User.progressPlot > 15)
            {
                if (isSaying == false)
                {
                    tick += Time.deltaTime;
                }

                //1秒后触发几率说话
                if (tick >= RandomTime)
                {
                    RandomSpeak();
                }
            }

            //明确地点语音触发
            if (CanSay)
            {
                SaySomething(ActionTalkID);
            }
        }
    }

    private void RandomSpeak()
    {
        if(NormalWordsID.Length == 0)
        {
            tick = 0;
            return;
        }

        // RandomNum is a fraction: 0.1 means the 0–100 roll must be at most 10. While a bubble is
        // up, this branch fails and tick is reset.
        float chance = UnityEngine.Random.Range(0f, 100f);

        if (chance <= (RandomNum * 100) && isSaying == false)
        {
            ActionTalkID = NormalWordsID[UnityEngine.Random.Range(0, NormalWordsID.Length)];

            CanSay = true;
        }
        else
        {
            tick = 0;
        }
    }

    public void SaySomething(int CharactersDialogTableID)
    {
        screenPos = mainCamera.WorldToScreenPoint(DialogBubblePos.position);

        // If the anchor is off screen nothing happens and CanSay stays set, so Update retries
        // every frame until the anchor becomes visible.
        if (screenPos.x >= -50 && screenPos.x <= Screen.width && screenPos.y >= 0 && screenPos.y <= Screen.height)
        {
            if (!isSaying)
            {
                // 启动弹幕窗口
                isSaying = true;
                UIManager.instance.ShowWindow("DialogBubble", new object[] { 1, TSingleton<TableDB>.Singleton.CharactersDialogTable[CharactersDialogTableID].m_Content, DialogBubblePos }, UILayer.Effect, null, false);
            }

            // 检查是否要调用说话消除方法
            if (!IsInvoking("hideBubbleMess"))
                Invoke("hideBubbleMess", showTime);
        }
    }

    public void hideBubbleMess()
    {
        isSaying = false;
        CanSay = false;

        // 关闭弹幕窗口
        CancelInvoke("hideBubbleMess");
        var window = UIManager.instance.GetWindow("DialogBubble");
        if (window != null) window.Close();

        tick = 0;
    }
}
