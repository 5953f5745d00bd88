/*
 * Runs the diner's customer and waitress schedule through one shared instance. Start creates the
 * waitress at once and, half a second later, registers StartAI, which builds the customer pool,
 * queue slots, food objects and seats and then spawns batches on a random timer. Each batch claims
 * one fully empty table, queues it for dish-up, and is activated from the pool one customer per
 * second. Characters report back through HandleMess and HandleWaitress, while ReceptionCustomers,
 * PlaceOrder and ServeDishes let one side's state machine advance the other's.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;

public class SimpleAIController : MonoBehaviour
{
    // 点餐时的对话
    public int[] OrderDialogIDs;
    // 吃的时候
    public int[] EatDialogIDs;

    // AI顾客ID表
    public int[] CustomerIDs;
    // 厨师ID表
    public int WaitressID;
    // 顾客能够从0号点生成的随机位置数组
    public Vector3[] AICreatePos;
    // 桌椅信息数组
    public TableInfo[] Tables;
    // 食物Prefab
    public GameObject[] FoodPrefabs;
    // 需要显示的食物对象
    private GameObject[] FoodObjs;

    // 入口处
    public Vector3 EntryLinePos;
    // 取餐处的位置
    public Vector3 TakeFoodPos;
    // 等待队列
    public Queue<Simple_Customer> WaitOnLine;
    // 等待队列的坐标数组
    public Vector3[] QueuePos;
    // 对象池
    private Dictionary<int, Simple_Customer> CoustomersPool;
    /// <summary>
    /// Holds the pool IDs not currently in play. RandomCustomersIDs removes its picks from this
    /// list, and RecoveryCustomer or a failed table search puts IDs back.
    /// </summary>
    private List<int> CanCreateCustomIDs;
    // 厨师
    private Simple_Waitress Waitress;
    // 是否启动了AI
    private bool isActive = false;
    // 上菜的桌子序号队列
    private Queue<int> DishUpTableIndexQueue = new Queue<int>();

    // 最小刷新时间
    public float MinTime = 10f;
    // 最大刷新时间
    public float MaxTime = 40f;

    /// <summary>
    /// Assigned in Awake; every state class and character reaches the controller through it.
    /// </summary>
    public static SimpleAIController instance;

    // 是否允许闲聊
    [HideInInspector]
    public bool CanSpeak = true;

    void Awake()
    {
        instance = this;
    }

    // 将牌桌设置为初始状态
    private void SetTablesEmpty()
    {
        // Frees every seat of every table. It runs once in StartAI, before any batch can claim a
        // table.
        for (int i = 0; i < Tables.Length; i++)
        {
            for(int j = 0; j < Tables[i].Seats.Length; j++)
            {
                Tables[i].Seats[j].isEmpty = true;
            }
        }
    }

    // 初始化队列中的位置
    private void InitQueuePos()
    {
        // The capacity is only an initial size. GoToLineUp picks its slot from QueuePos by line
        // position, and each batch holds at most QueuePos.Length customers.
        WaitOnLine = new Queue<Simple_Customer>(4);
        // These fallback slots are used only when the inspector array is empty.
        if(QueuePos.Length == 0)
        {
            QueuePos = new Vector3[4];
            QueuePos[0] = new Vector3(-12.7f, 0f, 11.1f);
            QueuePos[1] = new Vector3(-11.8f, 0f, 11.1f);
            QueuePos[2] = new Vector3(-12.7f, 0f, 10.4f);
            QueuePos[3] = new Vector3(-11.8f, 0f, 10.4f);
        }
    }

    // 初始化顾客的对象池
    private void InitCoustomersPool()
    {
        // Every configured customer is created once up front and kept inactive. A duplicate ID in
        // CustomerIDs makes Dictionary.Add throw.
        CoustomersPool = new Dictionary<int, Simple_Customer>();
        for(int i = 0; i < CustomerIDs.Length; i++)
        {   
            GameObject tempObj = CreateCharactor(CustomerIDs[i]);
            tempObj.SetActive(false);
            CoustomersPool.Add(CustomerIDs[i], tempObj.GetComponent<Simple_Customer>());
        }
    }

    // 初始化可以被随机到的顾客列表
    private void InitCanCreateCustomIDs()
    {
        CanCreateCustomIDs = new List<int>();
        for(int i = 0; i < CustomerIDs.Length; i++)
        {
            CanCreateCustomIDs.Add(CustomerIDs[i]);
        }
    }

    // 初始化食物对象池
    private void InitFoodObjs()
    {
        // Creates one hidden instance per food prefab, later toggled by ShowFoods using the
        // prefab's index.
        FoodObjs = new GameObject[FoodPrefabs.Length];
        for(int i = 0; i < FoodPrefabs.Length; i++)
        {
            GameObject tempFood = Instantiate(FoodPrefabs[i]);
            tempFood.SetActive(false);
            FoodObjs[i] = tempFood;
        }
    }
        
    private void Start()
    {
        //在战斗支线完成前不启动AI
        isActive = false;
        // StartAI is registered with FilmInvolvedAICtrl after half a second, and no customers
        // exist until it passes its checks.
        StartCoroutine(wait(0.5f, () =>
        {
            FilmInvolvedAICtrl.instance.AddEvent(StartAI, null);
        }));
        
        // The waitress exists before the pool does, so her first Sell state calls
        // ReceptionCustomers while CoustomersPool is still null.
        CreateWaitress();
    }

    // 启动AI
    void StartAI()
    {
        // Requires plot progress of 14 or more. isActive turns later calls into no-ops, so the
        // pools are built only once.
        if (GameRecord.User.progressPlot >= 14 && !isActive)
        {
            InitCanCreateCustomIDs();
            InitCoustomersPool();
            InitQueuePos();
            InitFoodObjs();
            SetTablesEmpty();
            StartCoroutine(ProduceCustomerCoroutine());
            isActive = true;
        }        
    }

    // 等待一段时间
    IEnumerator wait(float time, Action a)
    {
        yield return new WaitForSeconds(time);
        a();
    }

    // 定时生产顾客
    IEnumerator ProduceCustomerCoroutine()
    {
        while (true)
        {
            // With the default values, batches are 10 to 40 seconds apart.
            float time = UnityEngine.Random.RandomRange(MinTime, MaxTime);
            yield return new WaitForSeconds(time);

            CreateCostumers(RandomCustomersIDs(CanCreateCustomIDs, QueuePos.Length));
        }
    }

    // 随机产生需要刷新顾客的ID
    private List<int> RandomCustomersIDs(List<int> CanCreate, int MaxCount)
    {
        List<int> CustomerIDs = new List<int>();
        if(CanCreate.Count > 0)
        {
            // The integer Range excludes its upper bound, so with MaxCount 4 this yields 0 to 4. A
            // zero gives an empty list, which CreateCostumers ignores.
            int CustomerNum = UnityEngine.Random.Range(0, MaxCount + 1);
            
            for (int i = 0; i < CustomerNum; i++)
            {
                // 当可以刷新的列表为空时终止循环
                if(CanCreate.Count == 0)
                {
                    break;
                }
                //随机顾客ID
                int CustomId = UnityEngine.Random.Range(0, CanCreate.Count);
                // Each pick is removed from the caller's list, which is CanCreateCustomIDs itself,
                // so an active customer can't be picked again until it is recovered.
                CustomerIDs.Add(CanCreate[CustomId]);
                //在非等待状态中剔除这个顾客
                CanCreate.Remove(CanCreate[CustomId]);
            }
        }
        return CustomerIDs;
    }

    // 产生顾客
    private void CreateCostumers(List<int> ids)
    {
        print("CreateCostumers简餐厅AI:" + ids.Count + "个");
        if(ids.Count == 0)
        {
            return;
        }
        //AI依次出现，时间间隔1s
        int IntervalTime = 1;
        //随机选择一个桌子
        int TableIndex = RandomATable(ids.Count);
        // When no fitting empty table exists, the IDs go back to the spawnable list and nothing
        // spawns this round.
        if (TableIndex < 0)
        {
            CanCreateCustomIDs.AddRange(ids);
            return;
        }
        //把能上菜的桌子序号入队
        DishUpTableIndexQueue.Enqueue(TableIndex);
        //随机获取顾客生成点
        Vector3 CreatePos = RandomGoToPos();
        // Customers appear 1, 2, 3... seconds later at one shared spawn point, all bound for the
        // same table. For example, three IDs on a four-seat table take seats 0, 1 and 2, because
        // each SetSeatInfo marks its seat taken before the next seat lookup.
        foreach (int id in ids)
        {
            StartCoroutine(wait(IntervalTime, () => {
                //将Customer从对象池中取出并激活
                //只有执行完Awake()之后，在对象池初始化时隐藏的游戏对象才会正确初始化
                //而在顾客进入等待队列之前，这个游戏对象执行了在吧台点餐的一系列操作，所以要保证在用这个游戏对象之前，第一个设置的值是位置
                CoustomersPool[id].gameObject.SetActive(true);
                CoustomersPool[id].gameObject.transform.position = CreatePos;

                //获取指定桌子的空座位并获取座位信息
                SetSeatInfo(TableIndex, RandomASeat(TableIndex), CoustomersPool[id]);
                //这个方法会修改结束菜单的出现序号，要放在SetSeatInfo的后面
                CoustomersPool[id].SetInitState();
            }));
            IntervalTime++;
        }
    }

    // 产生服务员
    private void CreateWaitress()
    {
        GameObject tempWaitress = CreateCharactor(WaitressID);
        Waitress = tempWaitress.GetComponent<Simple_Waitress>();        
        // Starts the waitress in her selling state at once.
        Waitress.SetInitState();
    }

    // 创建一个角色（注意：这个方法创建的角色会直接设置为激活状态）
    private GameObject CreateCharactor(int id)
    {
        GameObject tempCharactor;
        // Builds the character from the Person prefab path, named by the character table entry for
        // the ID; the result comes back active.
        tempCharactor = RPrefab.instance.Instantiate("Prefabs/Person", TSingleton<TableDB>.Singleton.Characters[id].m_CharacterName, null);
        return tempCharactor;
    }

    // 为顾客设置位置信息
    private void SetSeatInfo(int TableIndex, int SeatIndex, Simple_Customer customer)
    {
        // 获取顾客应该去往的桌子和就坐的座位
        print("桌号：" + TableIndex + "  座位号：" + SeatIndex);
        // Hands the seat's path and facing to the customer; the seat then stays occupied until
        // RecoverySeats frees it.
        customer.SetSeatInfo(Tables[TableIndex].Seats[SeatIndex].EntrySeatPath, Tables[TableIndex].Seats[SeatIndex].SeatRotationY);
        // 设置桌位状态为被占用
        Tables[TableIndex].Seats[SeatIndex].isEmpty = false;

        // 设置Customer的桌子号和座位号信息
        customer.SetSeatIndex(TableIndex, SeatIndex);
    }

    /*为顾客找到合适的桌子（要避免出现顾客只有1或2个，却被刷到8人桌上的问题。但如果桌子的序号不按顺序的话会出现顾客单间私聊的问题）*/
    private int RandomATable(int CustomerNum)
    {
        List<int> tempTables = new List<int>();

        // Only tables whose seats are all empty qualify. Groups of one or two look among tables
        // with at most two seats, larger groups among tables with more; for example, three
        // customers never get a two-seat table.
        if(CustomerNum <= 2)
        {
            for (int i = 0; i < Tables.Length; i++)
            {
                bool tempB = true;
                if (Tables[i].Seats.Length <= 2)
                {
                    for (int j = 0; j < Tables[i].Seats.Length; j++)
                    {
                        if (Tables[i].Seats[j].isEmpty == false)
                        {
                            tempB = Tables[i].Seats[j].isEmpty;
                            break;
                        }
                    }
                    if (tempB == true)
                    {
                        tempTables.Add(i);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < Tables.Length; i++)
            {
                bool tempB = true;
                if (Tables[i].Seats.Length > 2)
                {
                    for (int j = 0; j < Tables[i].Seats.Length; j++)
                    {
                        if (Tables[i].Seats[j].isEmpty == false)
                        {
                            tempB = Tables[i].Seats[j].isEmpty;
                            break;
                        }
                    }
                    if (tempB == true)
                    {
                        tempTables.Add(i);
                    }
                }
            }
        }

        // Returning -1 makes CreateCostumers hand the IDs back and skip the batch.
        if (tempTables.Count == 0)
        {
            return -1;
        }
        int TableIndex = tempTables[UnityEngine.Random.Range(0, tempTables.Count)];
        return TableIndex;
    }

    // 为顾客随机一个空位置
    private int RandomASeat(int TableIndex)
    {
        int SeatIndex = -1;
        // The lowest-index empty seat wins; the result is -1 if the table is full.
        for (int k = 0; k < Tables[TableIndex].Seats.Length; k++)
        {
            //先从0号位置开始找空位置，找到了就终止，当作顾客的移动路线。
            if (Tables[TableIndex].Seats[k].isEmpty == true)
            {
                SeatIndex = k;
                break;
            }
        }

        return SeatIndex;
    }

    // 获取上菜操作对象的桌子序号
    public int GetDishUpPos()
    {
        int tableIndex = -1;
        // Tables are served in the order their groups were spawned; -1 means no group is waiting.
        if(DishUpTableIndexQueue.Count > 0)
        {
            tableIndex = DishUpTableIndexQueue.Dequeue();
        }
        return tableIndex;
    }

    // 处理顾客间的调度
    public void HandleMess(Simple_Customer customer)
    {
        // A customer that is neither ordering nor waiting to eat advances at once. One with Order
        // set advances only while the waitress waits at the counter. One waiting to eat is left
        // until ServeDishes.
        if (!customer.WaitForEat && !customer.Order)
        {
            customer.NextState();
        }
        else if (customer.Order && Waitress.WaitForCustomer)
        {
            customer.NextState();
        }
    }

    // 处理厨师间的调度
    public void HandleWaitress(Simple_Waitress waitress)
    {
        // The waitress always advances here; any gating happens in the code that calls this.
        waitress.NextState();
    }

    // 上菜
    public void ServeDishes()
    {
        // Advances every active customer that is waiting to eat, whichever table they sit at.
        foreach (KeyValuePair<int, Simple_Customer> c in CoustomersPool)
        {
            if(c.Value.gameObject.activeSelf && c.Value.WaitForEat)
            {
                c.Value.NextState();
            }
        }
    }

    // 对点吧台点餐的顾客命令操作
    public void ReceptionCustomers()
    {
        // The pool is null until StartAI, while the waitress may already be selling.
        if (CoustomersPool != null)
        {
            foreach (KeyValuePair<int, Simple_Customer> c in CoustomersPool)
            {
                if (c.Value.gameObject.activeSelf && c.Value.Order)
                {
                    c.Value.NextState();
                }
            }
        }
    }

    // 下单
    public void PlaceOrder()
    {
        // Runs as each customer leaves the line. When the line is then empty, the waitress moves
        // on to fetching food 2 seconds later.
        if (WaitOnLine.Count == 0)
        {
            // AI事务：当前吧台排队点餐的顾客走完以后（设置一个2s的延时，让点餐顾客入座操作播放完，切状态现在有些太及时了）
            StartCoroutine(wait(2f, () => {
                Waitress.NextState();
            }));
        }
    }

    // 回收Customer对象
    public void RecoveryCustomer(Simple_Customer customer)
    {
        // The MapObject instanceId goes back to the spawnable list and the object is hidden;
        // NextState has already reset its state index.
        int customerID = customer.gameObject.GetComponent<MapObject>().instanceId;//获取instanceId用来计算对象池中表示顾客的键值
        CanCreateCustomIDs.Add(customerID);
        customer.gameObject.SetActive(false);
    }

    // 回收座位
    public void RecoverySeats(Simple_Customer customer)
    {
        int TableIndex, SeatIndex;
        customer.GetSeatIndex(out TableIndex, out SeatIndex);
        // Frees the seat recorded by SetSeatIndex, so RandomATable can offer the table again once
        // all of its seats are free.
        Tables[TableIndex].Seats[SeatIndex].isEmpty = true;
    }

    // 为走开的顾客随机一个门口的离开点
    public Vector3 RandomGoToPos()
    {
        // Serves both as a batch's spawn point and as each leaving customer's exit target.
        int index = UnityEngine.Random.Range(0, AICreatePos.Length);
        return AICreatePos[index];
    }

    // 显示指定ID的食物
    public void ShowFoods(int index, bool isShow)
    {
        FoodObjs[index].SetActive(isShow);
    }

    // 随机显示人物的对话气泡
    public string ShowBubble(int[] ids)
    {
        // Returns the text of a random dialog ID from the given array; an empty array throws when
        // indexed.
        int randomIndex = UnityEngine.Random.Range(0, ids.Length);
        return TSingleton<TableDB>.Singleton.CharactersDialogTable[ids[randomIndex]].m_Content;
    }

    public void OnDisable()
    {
        // Disabling ends the controller for good: its coroutines stop and the component destroys
        // itself.
        this.StopAllCoroutines();
        Destroy(this);
    }
}
