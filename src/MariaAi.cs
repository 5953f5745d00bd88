/*
 * Drives an idle character in the hall scene through three countdown timers updated in Update. A
 * random speech bubble is due every 10 seconds of counted time, a random animation every 10
 * seconds, and a move flag every 15 seconds. Start creates one path prefab per pathManagers slot
 * and finds the scene camera that places the bubble on screen. The timers stop counting outside
 * the hall and while a film plays, and the bubble is hidden during the film.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientCore;

public class MariaAi : MonoBehaviour
{
    private bool isOnAction = false;
    public Transform DialogBubblePos;       //对话气泡位置
    public GameObject DialogBubble;
    public SWS.PathManager[] pathManagers;
    /// <summary>
    /// Values that onAction picks from at random for the MairaInt animator parameter.
    /// </summary>
    List<int> aniMove = new List<int> { 1, 14, 17, 23, 26, 33, 46 };
    List<string> language = new List<string>() { "What a nice day!", "Everything must be clean and shiny!", "Hope my dream would come true some day.", "High quality food and service can attract costumers." };
    int dialogIndex;
    float bubbleTimer = 10;
    float actionTimer = 10;
    float moveTimer = 15;
    bool isBool = true;
    bool isOnMove = false;
    bool isSaying = false;

    Camera mainCamera;

    void Start()
    {
        // Each slot is replaced by a new instance requested with the key MariaMove1, MariaMove2
        // and so on, so the array length set in the inspector decides how many paths exist.
        for (int i = 0; i < pathManagers.Length; i++)
        {
            string path = "MariaMove" + (i + 1);
            GameObject go = RPrefab.instance.Instantiate("Prefabs/PlayerMovePath", path, null);
            pathManagers[i] = go.GetComponent<SWS.PathManager>();
        }
        mainCamera = GameObject.FindGameObjectWithTag("SceneCamera").GetComponent<Camera>();
    }
    void Update()
    { 
        if (TSingleton<Scene>.Singleton.SceneType != SceneType.HALL)   //非家里的场景返回
        {
            return;
        }
        if (!TSingleton<GoodsManager>.Singleton.isPlayFilm)
        {
            bubbleTimer -= Time.deltaTime;
            actionTimer -= Time.deltaTime;
            moveTimer -= Time.deltaTime;

            if (bubbleTimer <= 0)
            {
                onSaySometime();
                bubbleTimer = 10;
            }

            if (actionTimer <= 0)
            {
                onAction();
                actionTimer = 10;
            }

            if (moveTimer <= 0)
            {
                onMove();
                moveTimer = 15;
            }
            // While a bubble is shown, onSaySometime runs every frame to move it to the
            // character's current screen position. The line stays the same because dialogIndex is
            // only picked again when isSaying is false.
            if (isSaying)
            {
                onSaySometime();
            }
        }
        else
        {
            hideBubbleMess();
        }
    }

    /// <summary>
    /// 做动作
    /// </summary>
    void onAction()
    {
        if (!isOnMove)
        {
            int animSetValue = aniMove[Global.Srand.Next(0, aniMove.Count)];
            transform.GetComponent<Animator>().SetInteger("MairaInt", animSetValue);
            isOnAction = true;
        }
    }

    /// <summary>
    /// 话泡气泡
    /// </summary>
    void onSaySometime()
    {
        if (!isSaying)
        {
            dialogIndex = Global.Srand.Next(0, language.Count);
        }
        DialogBubble.SetActive(true);
        Vector3 anchor = mainCamera.WorldToScreenPoint(new Vector3(DialogBubblePos.position.x, DialogBubblePos.position.y, DialogBubblePos.position.z));
        UIManager.instance.ShowWindow("DialogBubble", new object[] { 1, language[dialogIndex], anchor }, UILayer.Popup);

        isSaying = true;

        // Each call queues a hide five seconds later; the first one to fire clears isSaying, which
        // ends the per-frame refresh.
        Invoke("hideBubbleMess", 5);
    }

    /// <summary>
    /// 隐藏气泡
    /// </summary>
    void hideBubbleMess()
    {
        isSaying = false;
        ClientCore.UIManager.instance.HideWindow("DialogBubble");
    }

    void onMove()
    {
        isOnMove = true;
    }

    void makeWay(int speed)
    {
        transform.GetComponent<Animator>().SetInteger("MairaInt",11);
        transform.GetComponent<SWS.splineMove>().StartMove();
        transform.GetComponent<SWS.splineMove>().speed = speed;

        // Hooks the event of the last waypoint, so reaching the end of the path sets MairaInt to
        // 40 and clears isOnMove. The listener is attached only when no film is playing.
        int endPoint = transform.GetComponent<SWS.splineMove>().pathContainer.GetWaypointCount() - 1;
        List<UnityEngine.Events.UnityEvent> events = transform.GetComponent<SWS.splineMove>().events;
        UnityEngine.Events.UnityEvent ev = events[endPoint];
        ev.RemoveAllListeners();

        if (!TSingleton<GoodsManager>.Singleton.isPlayFilm)
        {
            ev.AddListener(() =>
            {
                transform.GetComponent<Animator>().SetInteger("MairaInt", 40);
                events.RemoveAt(endPoint);

                isOnMove = false;
            });
        }
    }

}
