/*
 * Runs walking crowd waves and seated characters in a scene. Start builds one path per
 * PathManagers slot. Update launches MoveAi whenever no wave is running; MoveAi spawns a random
 * set of walkers on distinct paths. End-of-path events remove each walker and reopen the next wave
 * once all have arrived. Update also calls SitAi every frame until story progress lets it place
 * seated characters.
 */
using ClientCore;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PlayerMoveAi : MonoBehaviour
{
    private static PlayerMoveAi _instance;
    public static PlayerMoveAi instance
    {
        get
        {
            return _instance;
        }
    }

    public SWS.PathManager[] PathManagers;
    private List<int> AiPlayerID = new List<int>() { 12, 13, 14, 15 };
    private List<int> AiList;
    bool isInPlayerMoveAI;
    bool isInPlayerSitAI;
    int aiMaxCount;
    int count;
    int overcount;

    private void Awake()
    {
        // The first instance is kept; a later duplicate destroys its own GameObject.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            _instance = this;
        }
    }

    void Start()
    {
        // Slots are filled from prefabs AiMove1, AiMove2 and so on. The array length set in the
        // inspector therefore sets the path count and the limit for wave size.
        for (int i = 0; i < PathManagers.Length; i++)
        {
            string pathname = "AiMove" + (i + 1);
            GameObject obj = RPrefab.instance.Instantiate("Prefabs/PlayerMovePath/", pathname);
            PathManagers[i] = obj.GetComponent<SWS.PathManager>();
        }
        aiMaxCount = PathManagers.Length;
    }

    private void Update()
    {
        if (!isInPlayerMoveAI)
        {
            // The flag is set before the coroutine starts so only one wave runs at a time. Only
            // the final arrival handler clears it.
            isInPlayerMoveAI = true;
            StartCoroutine(MoveAi());
        }

        if (!isInPlayerSitAI)
        {
            SitAi();
        }
    }
    
    IEnumerator MoveAi()
    {
        // A zero wait still defers the rest of the coroutine past the current frame.
        yield return new WaitForSeconds(0);
        overcount = 0;
        // count is the wave size, limited in effect by the four ids. With six paths, a roll of 3
        // picks three distinct ids by index. A roll of 5 takes all four ids and count drops to 4,
        // so the arrival check can still be met.
        count = Global.Srand.Next(1, aiMaxCount + 1);
        AiList = new List<int>();
        if (AiPlayerID.Count > count)
        {
            List<int> Counts = new List<int>();
            while (Counts.Count != count)
            {
                int n = Global.Srand.Next(0, AiPlayerID.Count);
                while (Counts.Contains(n))
                {
                    n = Global.Srand.Next(0, AiPlayerID.Count);
                }
                Counts.Add(n);
            }
            foreach (int i in Counts)
            {
                AiList.Add(AiPlayerID[i]);
            }
        }
        else
        {
           // AiList refers to the same list as AiPlayerID here; it is not a copy.
           AiList = AiPlayerID;           
           count = AiPlayerID.Count;
        }

        List<int> usePathList = new List<int>();
        foreach (int id in AiList)
        {
            string name = TSingleton<TableDB>.Singleton.Characters[id].m_CharacterName;
            GameObject obj = RPrefab.instance.Instantiate("Prefabs/Person/", name);
            int pathManager = Global.Srand.Next(0, PathManagers.Length);
            // Redraws until an unused path appears, so there must be at least as many paths as
            // characters in AiList.
            while (usePathList.Contains(pathManager))
            {
                pathManager = Global.Srand.Next(0, PathManagers.Length);
            }
            usePathList.Add(pathManager);
            obj.GetComponent<SWS.splineMove>().pathContainer = PathManagers[pathManager];
            obj.GetComponent<SWS.splineMove>().timeValue = SWS.splineMove.TimeValue.speed;
            obj.GetComponent<Animator>().SetBool("PlayerWalk", true);
            obj.GetComponent<SWS.splineMove>().StartMove();
            #region 添加事件

            // The event at the last waypoint index fires when the walker reaches the end of its
            // path.
            int endPoint = obj.GetComponent<SWS.splineMove>().pathContainer.GetWaypointCount() - 1;
            //获取所有事件列表
            List<UnityEvent> events = obj.GetComponent<SWS.splineMove>().events;
            //获取当前的事件
            UnityEvent endEvent = events[endPoint];
            // Clears listeners left from earlier waves before adding this wave's handler.
            endEvent.RemoveAllListeners();
           
            // On arrival the handler drops that event entry, counts the arrival and removes the
            // walker by character id. When overcount reaches count, it clears the wave flag.
            endEvent.AddListener(delegate
            {
                events.RemoveAt(endPoint);
                overcount++;
                MapObjectManager.instance.RemoveObject(MapObjectManager.instance.GetMapObject(id), false);
                if (overcount == count)
                {
                    isInPlayerMoveAI = false;
                    overcount = 0;
                }
            });

            #endregion
        }
    }

    /// <summary>
    /// Each block that runs sets isInPlayerSitAI, which stops Update from calling this again. Below
    /// progress 14 nothing spawns and the call repeats every frame. From 14 the first and third
    /// blocks apply, and above 24 the second as well: progress 20 places two characters, progress
    /// 30 places three.
    /// </summary>
    void SitAi()
    {
        if (GameRecord.User.progressPlot >= 14)
        {
            string name = TSingleton<TableDB>.Singleton.Characters[11].m_CharacterName;
            GameObject obj = RPrefab.instance.Instantiate("Prefabs/Person/", name);
            obj.GetComponent<Animator>().SetInteger("ConneryInt", 0);
            obj.GetComponent<Transform>().position = new Vector3(-43.673f, -0.118f, 0.782f);
            obj.GetComponent<Transform>().rotation = Quaternion.Euler(0, -90f, 0);
            isInPlayerSitAI = true;
        }
        if (GameRecord.User.progressPlot > 24)
        {
            string name = TSingleton<TableDB>.Singleton.Characters[2].m_CharacterName;
            GameObject obj = RPrefab.instance.Instantiate("Prefabs/Person/", name);
            obj.GetComponent<Animator>().SetInteger("SamInt", 40);
            obj.GetComponent<Transform>().position = new Vector3(-12.26f, 0, 13.1f);
            obj.GetComponent<Transform>().rotation = Quaternion.Euler(0f, 180f, 0);
            isInPlayerSitAI = true;
        }
        if (GameRecord.User.progressPlot >= 14)
        {
            string name = TSingleton<TableDB>.Singleton.Characters[24].m_CharacterName;
            GameObject obj = RPrefab.instance.Instantiate("Prefabs/Person/", name);
            obj.GetComponent<Animator>().SetInteger("MariaInt", 45);
            obj.GetComponent<Transform>().position = new Vector3(-39.448f, 0.3f, 1.128f);
            obj.GetComponent<Transform>().rotation = Quaternion.Euler(0f, 180f, 0);
            isInPlayerSitAI = true;
        }
    }
}
