/*
 * Runs the hot dog shop scene. Once the story progress reaches 14 it builds a pool of inactive
 * customers, a waitress, food props and queue slots, then activates random customers at intervals.
 * Customers and the waitress each step through their own state list but call back here to decide
 * when to advance: HandleCustomer checks the Order and WaitForEat flags and the waitress's
 * WaitForCustomer, while ReceptionCustomers, PlaceOrder and ServeDishes push waiting characters
 * on. The controller owns the lists of free customer IDs and free seats, takes entries when it
 * spawns a customer, and gets them back in RecoveryCustomer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using SWS;

public class HotdogAIController : MonoBehaviour {

	/// <summary>
	/// SeatNum minus one is used as an index into the food objects, so seats are numbered from 1.
	/// </summary>
	[Serializable]
	public struct SeatInfo
	{
		public int SeatNum;
		public int SeatRotation;
		public PathManager GoToShopPath;
		public PathManager GoToSeatPath;
		public PathManager GoAwayPath;
	}

	public int[] OrderDialogIDs;

	public int[] EatDialogIDs;

	public int[] CustomerIDs;

	public int WaitressID;

	public SeatInfo[] SeatInfos;

	public GameObject[] FoodPrefabs;

	/// <summary>
	/// 排队队列
	/// </summary>
	public Queue<Hotdog_Customer> WaitOnLine;

	/// <summary>
	/// Holds one inactive instance per food prefab, indexed by seat number minus one and toggled by
	/// ShowFoods.
	/// </summary>
	private GameObject[] FoodObjs;

	/// <summary>
	/// Keyed by customer ID; every customer is created up front and is only activated or
	/// deactivated afterwards.
	/// </summary>
	private Dictionary<int, Hotdog_Customer> CoustomersPool;

	/// <summary>
	/// Customer IDs not currently in the scene; RandomCustomersIDs removes entries from it and
	/// RecoveryCustomer adds them back.
	/// </summary>
	private List<int> CanCreateCustomIDs;

	/// <summary>
	/// Seats not taken by an active customer; SetSeatInfo removes one per spawn and
	/// RecoveryCustomer returns it.
	/// </summary>
	private List<SeatInfo> LeftSeatInfos;

	private Hotdog_Waitress Waitress;

	[HideInInspector]
	public Vector3[] QueuePos;

	public float MinTime = 10, MaxTime = 40;

	private bool isActive;

	/// <summary>
	/// Set in Awake; customers, their states and the waitress reach the controller only through
	/// this field.
	/// </summary>
	public static HotdogAIController instance;

	[HideInInspector]
	public bool CanSpeak = true;

	private void Awake()
	{
		instance = this;
	}

	private void InitQueuePos()
	{
		WaitOnLine = new Queue<Hotdog_Customer>(4);
		// The nth customer in WaitOnLine uses slot n, so the second queued customer walks to x =
		// -39.4.
		QueuePos = new Vector3[4] {
			new Vector3(-40.3f, 0, -0.37f) ,
			new Vector3(-39.4f , 0 , -0.37f) ,
			new Vector3(-38.5f , 0 , -0.37f) ,
			new Vector3(-37.6f , 0 , -0.37f)
		};
	}

	private void InitCoustomersPool()
	{
		CoustomersPool = new Dictionary<int, Hotdog_Customer>();
		for (int i = 0; i < CustomerIDs.Length; i++)
		{
			GameObject person = CreateCharactor(CustomerIDs[i]);
			person.SetActive(false);
			CoustomersPool.Add(CustomerIDs[i], person.GetComponent<Hotdog_Customer>());
		}
	}

	private void InitCanCreateCustomIDs()
	{
		CanCreateCustomIDs = new List<int>();
		for (int i = 0; i < CustomerIDs.Length; i++)
		{
			CanCreateCustomIDs.Add(CustomerIDs[i]);
		}
	}

	private void InitLeftSeatInfos()
	{
		LeftSeatInfos = new List<SeatInfo>();
		for (int i = 0; i < SeatInfos.Length; i++)
		{
			LeftSeatInfos.Add(SeatInfos[i]);
		}
	}

	private void InitFoodObjs()
	{
		FoodObjs = new GameObject[FoodPrefabs.Length];
		for (int i = 0; i < FoodPrefabs.Length; i++)
		{
			GameObject food = Instantiate(FoodPrefabs[i]);
			food.SetActive(false);
			FoodObjs[i] = food;
		}
	}

	private void Start()
	{
		isActive = false;
		// Registered after half a second with no stop callback, so stopping the AI from the
		// controller never tears this scene down.
		StartCoroutine(wait(0.5f, () => { FilmInvolvedAICtrl.instance.AddEvent(StartAI, null); }));
	}

	private void StartAI()
	{
		// isActive makes setup run only once; the ID list and pool are built before the waitress,
		// and the spawn loop starts last.
		if (GameRecord.User.progressPlot >= 14 && !isActive)
		{
			InitCanCreateCustomIDs();
			InitCoustomersPool();
			InitLeftSeatInfos();
			InitQueuePos();
			InitFoodObjs();
			CreateWaitress();
			StartCoroutine(ProduceCustomerCoroutine());
			isActive = true;
		}
	}

	private List<int> RandomCustomersIDs(List<int> CanCreate)
	{
		List<int> outCanCreate = new List<int>();

		if (CanCreate.Count > 0)
		{
			// The int maximum is exclusive, so with 3 free IDs this picks between 0 and 3
			// customers.
			int CreateNum = UnityEngine.Random.Range(0, CanCreate.Count+1);

			for (int i = 0; i < CreateNum; i++)
			{
				int index = UnityEngine.Random.Range(0, CanCreate.Count);
				outCanCreate.Add(CanCreate[index]);
				// Removes from the caller's list itself, so the picked IDs leave
				// CanCreateCustomIDs at once.
				CanCreate.Remove(CanCreate[index]);
			}
		}
		return outCanCreate;	
	}

	private void CreateCostumers(List<int> ids)
	{
		if (ids.Count == 0)
			return;
		// Spawns are staggered one second apart: three IDs appear after 1, 2 and 3 seconds.
		int time = 1;
		foreach (int id in ids)
		{
			StartCoroutine(wait(time, () => {
				CoustomersPool[id].gameObject.SetActive(true);
				SetSeatInfo(CoustomersPool[id]);
				CoustomersPool[id].SetInitState();
			}));
			time++;
		}
	}

	private void CreateWaitress()
	{
		GameObject maria = CreateCharactor(WaitressID);
		Waitress = maria.GetComponent<Hotdog_Waitress>();
		Waitress.SetInitState();
	}

	private GameObject CreateCharactor(int id)
	{
		GameObject obj = RPrefab.instance.Instantiate("Prefabs/Person", TSingleton<TableDB>.Singleton.Characters[id].m_CharacterName, null);
		return obj;
	}

	private void SetSeatInfo(Hotdog_Customer customer)
	{
		// Picks any free seat at random and takes it out of the free list; RecoveryCustomer later
		// puts back the struct copy stored on the customer.
		int SeatNum = UnityEngine.Random.Range(0, LeftSeatInfos.Count);
		customer.seatInfo = LeftSeatInfos[SeatNum];
		LeftSeatInfos.Remove(LeftSeatInfos[SeatNum]);
	}

	/// <summary>
	/// Called through Hotdog_Customer.UpdateState when a state finishes. If neither branch matches,
	/// the customer stays put until ReceptionCustomers or ServeDishes advances it.
	/// </summary>
	public void HandleCustomer(Hotdog_Customer customer)
	{
		//如果不需要下单以及排队，直接进入下个状态
		if (!customer.WaitForEat && !customer.Order)
		{
			customer.NextState();
		} else if (customer.Order && Waitress.WaitForCustomer)  //如果等待下单且女仆准备就绪，进入下个状态
		{
			customer.NextState();
		}

	}

	public void HandleWaitress(Hotdog_Waitress waitress)
	{
		waitress.NextState();
	}

	/// <summary>
	/// 上菜
	/// </summary>
	public void ServeDishes()
	{
		foreach (var customerKv in CoustomersPool)
		{
			// Serves only active customers whose WaitForEat is set. The flag is cleared first so
			// that HandleCustomer lets them move on after eating.
			if(customerKv.Value.gameObject.activeSelf && customerKv.Value.WaitForEat)
			{
				customerKv.Value.WaitForEat = false;
				customerKv.Value.NextState();
			}
		}
	}

	/// <summary>
	/// 接待等待点餐的顾客
	/// </summary>
	public void ReceptionCustomers()
	{
		foreach (var item in CoustomersPool)
		{
			// Clearing Order before advancing keeps a later pass from advancing the same customer
			// twice.
			if (item.Value.gameObject.activeSelf && item.Value.Order)
			{
				item.Value.Order = false;
				item.Value.NextState();
			}
		}
	}

	/// <summary>
	/// 下单
	/// </summary>
	public void PlaceOrder()
	{
		// Removes the customer at the front of the line; once the line is empty the waitress goes
		// on to her next state.
		WaitOnLine.Dequeue();

		if(WaitOnLine.Count == 0)
		{
			Waitress.NextState();
		}
	}

	/// <summary>
	/// 回收顾客
	/// </summary>
	/// <param name="customer"></param>
	public void RecoveryCustomer(Hotdog_Customer customer)
	{
		// The ID comes from the customer's MapObject component; it goes back to the free list
		// along with the seat before the object is hidden.
		int id = customer.gameObject.GetComponent<MapObject>().instanceId;
		CanCreateCustomIDs.Add(id);
		LeftSeatInfos.Add(customer.seatInfo);
		customer.gameObject.SetActive(false);
	}

	public void ShowFoods(int index , bool isShow)
	{
		FoodObjs[index].SetActive(isShow);
	}

	/// <summary>
	/// 显示随机的气泡
	/// </summary>
	/// <param name="ids"> 气泡内容 </param>
	/// <returns></returns>
	public string ShowBubble(int[] ids)
	{
		int index = UnityEngine.Random.Range(0, ids.Length);
        return TSingleton<TableDB>.Singleton.CharactersDialogTable[ids[index]].m_Content;
	}

	private IEnumerator wait(float time , Action a)
	{
		yield return new WaitForSeconds(time);
		a();
	}

	private IEnumerator ProduceCustomerCoroutine()
	{
		while (true)
		{
			// A new random delay between MinTime and MaxTime is drawn before each spawn batch; the
			// loop runs until OnDisable stops all coroutines.
			float time = UnityEngine.Random.RandomRange(MinTime, MaxTime);

			yield return new WaitForSeconds(time);

            CreateCostumers(RandomCustomersIDs(CanCreateCustomIDs));
		}
	}

    public void OnDisable()
    {
		StopAllCoroutines();
		// Destroys only this component, so re-enabling the object does not restart the shop.
		Destroy(this);
    }
}
