/*
 * Runs an ambient scene in which one character (BranID) plays guitar at a random preset spot while
 * pooled viewer characters come in, watch and walk away. Start builds the viewer pool and the list
 * of free viewer IDs once plot progress reaches 100, then StartAI places Bran and starts a
 * repeating coroutine that sends random free viewers in waves. Each viewer takes one free watch
 * position from ViewersPos, navigates there, turns to face Bran, waits, walks to an entry/exit
 * point, and is then hidden and returned to CanCreateViewersID. All timing runs as coroutines on
 * this MonoBehaviour, so StopAllCoroutines in CloseViewers ends every pending arrival, watch and
 * departure at once.
 */
using ClientCore;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

public class BranAIController : MonoBehaviour
{
    [Serializable]
    public struct  PosRot
    {
        public Vector2 Pos;

        public int Rotation;
    }

    public static BranAIController instance;

    public int BranID = 39;

    /// <summary>
    /// Candidate spots for Bran; Pos.x and Pos.y become world X and Z, and Rotation is a Y angle in
    /// degrees.
    /// </summary>
    public BranAIController.PosRot[] BranPos;

    private BranAI branai;

    public int[] ViewersID;

    /// <summary>
    /// IDs of pooled viewers that are hidden and free to be sent in; RandomViewers takes IDs out,
    /// and RecoveryViewer or CloseViewers put them back.
    /// </summary>
    private List<int> CanCreateViewersID;

    /// <summary>
    /// Points where viewers appear and to which they walk when leaving.
    /// </summary>
    public Vector3[] InstanceAndLeaveViewersPos;

    /// <summary>
    /// Free watch positions copied from Bran's ViewersPos transforms; a viewer takes one when it
    /// sets off and gives it back when it leaves, so two viewers don't aim at the same spot.
    /// </summary>
    private List<Vector3> ViewersPos = new List<Vector3>();

    /// <summary>
    /// One prebuilt, initially inactive viewer per ViewersID entry, keyed by that ID.
    /// </summary>
    private Dictionary<int, BranViewerAI> ViewersPool;

    /// <summary>
    /// Bounds in seconds on the delay between viewer waves; both ends are inclusive.
    /// </summary>
    public int MaxCreateViewersTime = 60;

    public int MinCreateViewersTime = 15;

    /// <summary>
    /// Inclusive bounds in seconds on how long a viewer watches.
    /// </summary>
    public int MaxViewerWatchTime = 120;

    public int MinViewerWatchTime = 60;

    /// <summary>
    /// Guards StartAI and StopAI so repeated calls don't start a second loop or disable twice.
    /// </summary>
    private bool AIIsWorking;

    private void Awake()
    {
        BranAIController.instance = this;
    }

    private void Start()
    {
        // The pool and ID list are only built here, so StartAI, StopAI and CloseViewers depend on
        // this branch having run.
        if (GameRecord.User.progressPlot >= 100)
        {
            this.InitViewersPool();
            this.InitCanCreateViewersID();
            this.StartAI();
        }
    }

    public void StartAI()
    {
        if (!this.AIIsWorking)
        {
            this.AIIsWorking = true;
            this.CreateBran();
            base.StartCoroutine(this.AWhileCreateViewers());
        }
    }

    /// <summary>
    /// Moves the existing Bran to a new random spot, rebuilds the watch positions from it and
    /// restarts the viewer loop; branai must already be set by CreateBran, and AIIsWorking is not
    /// checked.
    /// </summary>
    public void SetBranAI()
    {
        this.SetPos(this.branai.transform);
        this.InitViewersPos();
        this.branai.PlayGuitar();
        base.StartCoroutine(this.AWhileCreateViewers());
    }

    public void StopAI()
    {
        if (this.AIIsWorking)
        {
            this.AIIsWorking = false;
            // Bran is only deactivated, not destroyed, so CreateBran can reuse it on the next
            // StartAI.
            this.branai.gameObject.SetActive(false);
            this.CloseViewers();
        }
    }

    public void CloseViewers()
    {
        // Stops the wave loop and every pending wait or walk coroutine, so no callbacks fire for
        // the viewers hidden below.
        base.StopAllCoroutines();
        foreach (KeyValuePair<int, BranViewerAI> current in this.ViewersPool)
        {
            if (current.Value.gameObject.activeSelf)
            {
                current.Value.gameObject.SetActive(false);
            }
            // The check keeps IDs that were already free from being added twice.
            if (!this.CanCreateViewersID.Contains(current.Key))
            {
                this.CanCreateViewersID.Add(current.Key);
            }
        }
    }

    private void InitCanCreateViewersID()
    {
        this.CanCreateViewersID = new List<int>();
        for (int i = 0; i < this.ViewersID.Length; i++)
        {
            this.CanCreateViewersID.Add(this.ViewersID[i]);
        }
    }

    private void InitViewersPool()
    {
        this.ViewersPool = new Dictionary<int, BranViewerAI>();
        for (int i = 0; i < this.ViewersID.Length; i++)
        {
            // Each pooled viewer is instantiated once and reused; its ID must exist in the
            // character table.
            GameObject gameObject = this.CreateCharactor(this.ViewersID[i]);
            gameObject.SetActive(false);
            this.ViewersPool.Add(this.ViewersID[i], gameObject.GetComponent<BranViewerAI>());
        }
    }

    private void CreateBran()
    {
        // The first start instantiates Bran; later starts after StopAI reactivate the same object.
        if(this.branai == null)
        {
            GameObject gameObject = CreateCharactor(BranID);
            branai = gameObject.GetComponent<BranAI>();
        }
        else
        {
            branai.gameObject.SetActive(true);
        }
        
        SetPos(this.branai.transform);
        // Watch positions are read from Bran's child transforms after Bran is placed, so they
        // follow the chosen spot.
        InitViewersPos();
        branai.PlayGuitar();
    }

    private void InitViewersPos()
    {
        this.ViewersPos.Clear();
        for (int i = 0; i < this.branai.ViewersPos.Length; i++)
        {
            this.ViewersPos.Add(this.branai.ViewersPos[i].position);
        }
    }

    private void SetPos(Transform t)
    {
        // Random.Range with ints excludes the maximum, so the index is 0 to Length-1.
        int num = Random.Range(0, this.BranPos.Length);
        t.position = new Vector3(this.BranPos[num].Pos.x, 0f, this.BranPos[num].Pos.y);
        t.rotation = Quaternion.Euler(new Vector3(0f, (float)this.BranPos[num].Rotation, 0f));
    }

    private IEnumerator AWhileCreateViewers()
    {
        while (true)
        {
            this.CreateViewers();
            // Adding 1 makes the upper bound inclusive: with 15 and 60 the wait is 15 to 60 whole
            // seconds. CreateViewers runs before the first wait, so the first wave starts at once.
            int seconds = Random.Range(this.MinCreateViewersTime, this.MaxCreateViewersTime + 1);
            yield return new WaitForSeconds((float)seconds);
        }
    }

    private void CreateViewers()
    {
        // RandomViewers removes the picked IDs from CanCreateViewersID, which reserves them for
        // this wave.
        List<int> list = this.RandomViewers(this.CanCreateViewersID);
        if (list.Count <= 0)
        {
            return;
        }
        // Viewers in one wave are staggered one second apart: three picked IDs appear after 1, 2
        // and 3 seconds.
        int wTime = 1;
        using (List<int>.Enumerator enumerator = list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                // Declared inside the loop so each delegate captures its own ID.
                int viewerID = enumerator.Current;
                base.StartCoroutine(this.wait((float)wTime, delegate
                {
                    this.ViewersPool[viewerID].gameObject.SetActive(true);
                    this.SetViewerPos(this.ViewersPool[viewerID]);
                }));
                wTime++;
            }
        }
    }

    private void SetViewerPos(BranViewerAI viewerai)
    {
        // The viewer appears at a random entry point before it is given a watch spot to walk to.
        viewerai.transform.position = this.RandomInstancePos();
        this.SetViewersGoToPos(viewerai);
    }

    private List<int> RandomViewers(List<int> CanCreate)
    {
        List<int> list = new List<int>();
        if (CanCreate.Count > 0)
        {
            // The wave size ranges from 0 to Count inclusive; with 4 free IDs it is 0 to 4, so a
            // wave may be empty.
            int num = Random.Range(0, CanCreate.Count + 1);
            for (int i = 0; i < num; i++)
            {
                int index = Random.Range(0, CanCreate.Count);
                list.Add(CanCreate[index]);
                // Removing from the caller's list both prevents picking an ID twice and marks it
                // as in use.
                CanCreate.Remove(CanCreate[index]);
            }
        }
        return list;
    }

    private Vector3 RandomInstancePos()
    {
        int num = Random.Range(0, this.InstanceAndLeaveViewersPos.Length);
        return this.InstanceAndLeaveViewersPos[num];
    }

    private void SetViewersGoToPos(BranViewerAI viererAI)
    {
        // The chosen spot is stored on the viewer and taken off the free list so Leave can return
        // it.
        int num = Random.Range(0, this.ViewersPos.Count);
        NavMeshAgent agent = viererAI.SetNavDestination(this.ViewersPos[num]);
        viererAI.Destination = this.ViewersPos[num];
        base.StartCoroutine(this.ViewerMoveToDestination(agent, viererAI, delegate
        {
            viererAI.SetIdle();
            // The direction from viewer to Bran gives the facing; the viewer turns over 0.5
            // seconds and then starts its watch timer.
            Vector3 vector = this.branai.transform.position - viererAI.transform.position;
            Quaternion quaternion = Quaternion.LookRotation(vector);
            viererAI.RotateTo(quaternion.eulerAngles, 0.5f, null);
            this.WatchAWhile(viererAI);
        }));
        this.ViewersPos.Remove(this.ViewersPos[num]);
    }

    private void WatchAWhile(BranViewerAI viererAI)
    {
        int num = Random.Range(this.MinViewerWatchTime, this.MaxViewerWatchTime + 1);
        base.StartCoroutine(this.wait((float)num, delegate
        {
            this.Leave(viererAI);
        }));
    }

    private void Leave(BranViewerAI viererAI)
    {
        Vector3 destination = this.RandomInstancePos();
        NavMeshAgent agent = viererAI.SetNavDestination(destination);
        // The watch spot is returned as soon as the viewer starts leaving, so the next arrival can
        // use it.
        this.ViewersPos.Add(viererAI.Destination);

        base.StartCoroutine(this.ViewerMoveToDestination(agent, viererAI, delegate
        {
            this.RecoveryViewer(viererAI);
        }));
    }

    private void RecoveryViewer(BranViewerAI viererAI)
    {
        // The ID put back is the MapObject instanceId, which must equal the ViewersPool key for
        // the viewer to be sent in again.
        int instanceId = viererAI.gameObject.GetComponent<MapObject>().instanceId;
        this.CanCreateViewersID.Add(instanceId);
        viererAI.gameObject.SetActive(false);
    }

    private GameObject CreateCharactor(int id)
    {
        return RPrefab.instance.Instantiate("Prefabs/Person", TSingleton<TableDB>.Singleton.Characters[id].m_CharacterName, null);
    }

    private IEnumerator ViewerMoveToDestination(NavMeshAgent agent, BranViewerAI vierai, Action callback)
    {
        // pathPending is checked first because remainingDistance has no meaning until the path is
        // computed; 0.1 is the arrival tolerance.
        while (agent.pathPending || agent.remainingDistance > 0.1f)
        {
            yield return null;
        }
        // One extra end-of-frame wait passes before the callback runs.
        yield return new WaitForEndOfFrame();
        callback.Invoke();
    }

    private IEnumerator wait(float t, Action a)
    {
        yield return new WaitForSeconds(t);
        a.Invoke();
    }
}
