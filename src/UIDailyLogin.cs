/*
 * Runs the daily login reward window: it marks past and future days, flies the claimed day's icon,
 * shows that day's rewards in a popup, then flies effects to the main panel and credits the
 * player. The calls form a chain: OnShow loads today's activity row, GetReward starts
 * waitForReward to fill the popup, and CloseReward starts waitTime to grant, advance OnDay, save
 * and close. Day 7 gives gold plus one item picked at random, chosen in waitForReward and read
 * again in waitTime. GameRecord.User.OnDay is 1-based and indexes the per-day arrays as OnDay-1.
 */
using UnityEngine;
using System.Timers;
using DG.Tweening;
using UnityEngine.UI;
using System;
using ClientCore;
using System.Collections;
using System.Collections.Generic;

public class UIDailyLogin : BaseWindow
{
	public Text FirstRewardText;
	public Text SecondRewardText;

	public Text FourRewardText;
	public Text FiveRewardText;

	public Image[] maskImage;
	public Image[] rewardImage;


	public GameObject objReward;
	public GameObject[] effect;

	public GameObject jinbiFry;
	public Image rewardFly;

	public Animator[] rewardAni;

	public RectTransform GoldGroup;
	public Image GoldImage;
	public Text GoldText;

	public RectTransform ItemsGroup;
	public GameObject[] ItemsObj;
	public Image[] ItemsImage;
	public Text[] ItemsText;

	/// <summary>
	/// Today's activity row, replaced in OnShow with the row keyed by OnDay and read by both reward
	/// coroutines, so GetReward must follow a show.
	/// </summary>
	ClientCore.TableActivity activity = new TableActivity();

	bool isShowAni = true;
	bool isDailyEnd = true;

	public GameObject content;

	/// <summary>
	/// While true, Update spins texiaoImage; it is set in waitForReward and cleared on show and in
	/// CloseReward.
	/// </summary>
	bool isTexiaoRotate;
	public Image texiaoImage;
	/// <summary>
	/// Day-7 roll from waitForReward, kept so waitTime credits the same item the popup displayed.
	/// </summary>
	int ran;

	#region 重写方法
	protected override void OnCreated()
	{
		base.OnCreated();

	}

	protected override void OnInited()
	{
		base.OnInited();
		InitImage();
	}

	protected override void OnShow(params object[] param)
	{
		isTexiaoRotate = false;
		activity = TSingleton<TableDB>.Singleton.ActivityTable[ GameRecord.User.OnDay ];

	}

	#endregion


	/// <summary>
	/// Runs once at init, so the masks reflect OnDay at that moment. Earlier days lose their mask
	/// and later days keep one, while today's mask is left as it is until GetReward hides it. For
	/// OnDay 3, indices 0 and 1 are hidden, 2 is untouched and 3 upward are shown.
	/// </summary>
	void InitImage()
	{
		for (int i = 0; i < maskImage.Length; i++) {
			if (i != GameRecord.User.OnDay - 1)
			{
				if(i < GameRecord.User.OnDay-1)
				{
					maskImage[i].gameObject.SetActive(false);
				}
				else
				{
					maskImage[i].gameObject.SetActive(true);
				}
			}
		}

		for (int i = 0; i < effect.Length; i++) {
			effect[i].gameObject.SetActive(false);
		}

		// These labels and icons are fixed previews taken from activity rows 1, 2, 4 and 5, not
		// from today's row.
		FirstRewardText.text = TSingleton<TableDB>.Singleton.ActivityTable[1].m_GoldAward.ToString();
		SecondRewardText.text = TSingleton<TableDB>.Singleton.ActivityTable[2].m_ZhaDanAward.ToString();
		FourRewardText.text = TSingleton<TableDB>.Singleton.ActivityTable[4].m_GoldAward.ToString();
		FiveRewardText.text = TSingleton<TableDB>.Singleton.ActivityTable[5].m_CaiHongAward.ToString();

		// Row 1 of RewardImageTable supplies every reward sprite name used in this window.
		TableRewardImage img = TSingleton<TableDB>.Singleton.RewardImageTable[1];
		rewardImage[0].sprite = TSingleton<RTexture>.Singleton.LoadSprite(img.m_RewardGold);
		rewardImage[1].sprite = TSingleton<RTexture>.Singleton.LoadSprite(img.m_RewardBomb);
		rewardImage[2].sprite = TSingleton<RTexture>.Singleton.LoadSprite(img.m_RewardGold);
		rewardImage[3].sprite = TSingleton<RTexture>.Singleton.LoadSprite(img.m_RewardRainbow);

	}

	/// <summary>
	/// Turns on one day's animator, holds isPlay for a second, resets it, and after another second
	/// sets isShowAni.
	/// </summary>
	IEnumerator waitAni(int id)
	{
		rewardAni[id].enabled = true;
		rewardAni[id].SetBool("isPlay",true);
		yield return new WaitForSeconds(1.0f);
		rewardAni[id].SetBool("isPlay",false);
		yield return new WaitForSeconds(1.0f);
		isShowAni = true;
	}

	void Update()
	{

		if (isTexiaoRotate) {
			// Turns 1.5 degrees about -Z per frame, so the spin speed follows the frame rate.
			texiaoImage.transform.Rotate (Vector3.back*1.5f);
		}
	}

	public void GetReward()
	{
		isDailyEnd = false;
		maskImage[GameRecord.User.OnDay-1].gameObject.SetActive(false);

		// Reparenting to the window root and moving to last sibling draws the day's icon above the
		// grid while it flies to texiaoImage.
		rewardAni[GameRecord.User.OnDay-1].transform.SetParent(this.transform);
		rewardAni[GameRecord.User.OnDay-1].transform.SetAsLastSibling();

		Fly(rewardAni[GameRecord.User.OnDay-1].gameObject,rewardAni[GameRecord.User.OnDay-1].transform.position,texiaoImage.transform.position);

		StartCoroutine (waitForReward());
	}

	IEnumerator waitForReward()
	{
		// The one-second wait outlasts the 0.8-second Fly tween, so the icon is hidden only after
		// it lands.
		yield return new WaitForSeconds (1.0f);
		rewardAni[GameRecord.User.OnDay-1].gameObject.SetActive (false);

		isTexiaoRotate = true;
		texiaoImage.gameObject.SetActive (true);

		TableRewardImage rewardTable = TSingleton<TableDB>.Singleton.RewardImageTable[1];

		// Outside day 7, every nonzero reward fills its fixed slot, and rewardFly takes each one's
		// sprite in turn, so the last nonzero one wins; a day with m_ZhaDanAward and
		// m_CaiHongAward both set leaves the rainbow sprite.
		if (GameRecord.User.OnDay != 7) {
			if (activity.m_GoldAward > 0) {
				GoldGroup.gameObject.SetActive(true);

				GoldImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardGold);
				GoldImage.gameObject.SetActive (true);
				GoldText.text = activity.m_GoldAward.ToString ();

				// Statistics are reported here, when the popup opens, while the matching credit is
				// applied later in waitTime.
				StatManager.instance.Bonus((double)activity.m_GoldAward, StatBonusSource.DailyLogin);
			}
			
			if (activity.m_ChuiZiAward > 0) {
				ItemsGroup.gameObject.SetActive(true);
				ItemsObj [0].SetActive (true);
				ItemsImage [0].sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardHammer);
				ItemsText [0].text = activity.m_ChuiZiAward.ToString ();
				rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardHammer);
				
				StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1004].m_StatisticsId.ToString(), activity.m_ChuiZiAward, 0.0f, StatBonusSource.DailyLogin);
			}
			
			if (activity.m_ZhaDanAward > 0) {
				ItemsGroup.gameObject.SetActive(true);
				ItemsObj [1].SetActive (true);
				ItemsImage [1].sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardBomb);
				ItemsText [1].text = activity.m_ZhaDanAward.ToString ();
				rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardBomb);
				
				StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1003].m_StatisticsId.ToString(), activity.m_ZhaDanAward, 0.0f, StatBonusSource.DailyLogin);
			}
			
			if (activity.m_CaiHongAward > 0) {
				ItemsGroup.gameObject.SetActive(true);
				ItemsObj [2].SetActive (true);
				ItemsImage [2].sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardRainbow);
				ItemsText [2].text = activity.m_CaiHongAward.ToString ();
				rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardRainbow);
				
				StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1001].m_StatisticsId.ToString(), activity.m_CaiHongAward, 0.0f, StatBonusSource.DailyLogin);
			}
			
			if (activity.m_ZhaYaoAward > 0) {
				ItemsGroup.gameObject.SetActive(true);
				ItemsObj [3].SetActive (true);
				ItemsImage [3].sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardSalute);
				ItemsText [3].text = activity.m_ZhaYaoAward.ToString ();
				rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardSalute);
				
				StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1002].m_StatisticsId.ToString(), activity.m_ZhaYaoAward, 0.0f, StatBonusSource.DailyLogin);
			}
			
			if (activity.m_InfiniteStrength > 0) {
				ItemsGroup.gameObject.SetActive(true);
				ItemsObj [4].SetActive (true);
				ItemsImage [4].sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardInfiniteStrength);
				// m_InfiniteStrength is a span of minutes, so it is labelled with a min suffix
				// instead of a plain count.
				ItemsText [4].text = activity.m_InfiniteStrength + "min";
				rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardInfiniteStrength);
				
				StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1007].m_StatisticsId.ToString(), activity.m_InfiniteStrength, 0.0f, StatBonusSource.DailyLogin);
			}

			if (activity.m_BigHammerAward > 0) {
				ItemsGroup.gameObject.SetActive(true);
				ItemsObj [5].SetActive (true);
				ItemsImage [5].sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_Reward_BigHammer);
				ItemsText [5].text = activity.m_BigHammerAward.ToString ();
				rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_Reward_BigHammer);

				StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1010].m_StatisticsId.ToString(), activity.m_BigHammerAward, 0.0f, StatBonusSource.DailyLogin);
			}
		}

		if(GameRecord.User.OnDay == 7)
		{
			// The integer Range excludes its upper bound, giving 1 to 10; 1 or 2 (about 20
			// percent) picks infinite strength, and 3 to 10 picks the big hammer.
			ran = UnityEngine.Random.Range(1,11);
			if(activity.m_GoldAward > 0)
			{
				GoldGroup.gameObject.SetActive(true);

				GoldImage.sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardGold);
				GoldImage.gameObject.SetActive (true);
				GoldText.text = activity.m_GoldAward.ToString ();

				StatManager.instance.Bonus((double)activity.m_GoldAward, StatBonusSource.DailyLogin);
			}
			if(ran < 3)
			{
				if (activity.m_InfiniteStrength > 0) {
					ItemsGroup.gameObject.SetActive(true);
					ItemsObj [4].SetActive (true);
					ItemsImage [4].sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardInfiniteStrength);
					ItemsText [4].text = activity.m_InfiniteStrength + "min";
					rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_RewardInfiniteStrength);
					
					StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1007].m_StatisticsId.ToString(), activity.m_InfiniteStrength, 0.0f, StatBonusSource.DailyLogin);
				}
			}
			else
			{
				if (activity.m_BigHammerAward > 0) {
					ItemsGroup.gameObject.SetActive(true);
					ItemsObj [5].SetActive (true);
					ItemsImage [5].sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_Reward_BigHammer);
					ItemsText [5].text = activity.m_BigHammerAward.ToString ();
					rewardFly.sprite = TSingleton<RTexture>.Singleton.LoadSprite (rewardTable.m_Reward_BigHammer);

					StatManager.instance.Bonus(TSingleton<TableDB>.Singleton.GoodsTable[1010].m_StatisticsId.ToString(), activity.m_BigHammerAward, 0.0f, StatBonusSource.DailyLogin);
				}
			}
		}

		// Swaps the day grid for the reward popup, whose button leads to CloseReward.
		content.SetActive (false);
		objReward.SetActive (true);
	}

	IEnumerator waitTime()
	{
		// The 0.25-second wait lets the popup's isFly animation start before the effects leave it.
		objReward.GetComponent<Animator>().SetBool("isFly",true);
		yield return new WaitForSeconds (0.25f);
		
		// Five pooled gold effects start 0.05 seconds apart so they trail each other to the main
		// panel's gold icon, and they are kept here to be returned to the pool after the flight.
		GameObject[] gold = new GameObject[5];
		if (activity.m_GoldAward > 0) {
			GoldImage.enabled = false;
			GoldText.enabled = false;
			
			for (int i = 0; i < 5; i++) {
				gold [i] = TSingleton<PrefabPoolManager>.Singleton.SpawnObject ("E_Gold_Fly", PREFAB_TYPE.EFFECT, 1);
				gold [i].transform.position = GoldImage.transform.position;
				
				Fly (gold [i].gameObject, gold [i].transform.position, MainPanelControl.instance.GoldImage.transform.position);

				yield return new WaitForSeconds (0.05f);
			}
		}
		
		// Any nonzero item field launches the single shared rewardFly icon, starting from slot 1's
		// position whichever slots were shown.
		if (activity.m_ChuiZiAward > 0 
		    || activity.m_ZhaDanAward > 0 
		    || activity.m_CaiHongAward > 0 
		    || activity.m_ZhaYaoAward > 0
		    || activity.m_InfiniteStrength > 0
		    || activity.m_BigHammerAward > 0) {
			for (int i = 0; i < ItemsObj.Length; i++) {
				ItemsObj [i].gameObject.SetActive (false);
			}
			rewardFly.gameObject.SetActive (true);
			rewardFly.transform.position = ItemsObj [1].transform.position;
			Fly (rewardFly.gameObject, rewardFly.transform.position, MainPanelControl.instance.StartImage.transform.position);
		}
		
		// 0.8 seconds matches the Fly duration, so the effects are hidden and despawned as they
		// arrive.
		yield return new WaitForSeconds (0.8f);
		
		jinbiFry.SetActive (false);
		rewardFly.gameObject.SetActive (false);
		
		if (activity.m_GoldAward > 0) {
			for (int i = 0; i < 5; i++) {
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject (gold [i], PREFAB_TYPE.EFFECT);
			}
		}
		
		if (activity.m_GoldAward > 0) {
			MainPanelControl.instance.GoldImage.GetComponent<Animator> ().SetBool ("isGet", true);
		}
		
		if (activity.m_ChuiZiAward > 0 
		    || activity.m_ZhaDanAward > 0 
		    || activity.m_CaiHongAward > 0 
		    || activity.m_ZhaYaoAward > 0
		    || activity.m_InfiniteStrength > 0
		    || activity.m_BigHammerAward > 0) {
			MainPanelControl.instance.StartImage.GetComponent<Animator> ().SetBool ("isGet", true);
		}

		// Crediting happens only now, after the animations. Item counts are simply added, and
		// infinite strength extends a running end time or starts a new one from now; for example,
		// an end time of 12:00 plus 30 minutes becomes 12:30.
		if(GameRecord.User.OnDay != 7)
		{
			CurrencyManager.instance.AddSilver(activity.m_GoldAward, CurrencyType.DAILYLOGIN);
			GameRecord.User.itemChuiziCount += activity.m_ChuiZiAward;
			GameRecord.User.itemZhaDanCount += activity.m_ZhaDanAward;
			GameRecord.User.itemCaihongCount += activity.m_CaiHongAward;
			GameRecord.User.itemZhaYaoCount += activity.m_ZhaYaoAward;
			GameRecord.User.itemBigHammerCount += activity.m_BigHammerAward;
			if (activity.m_InfiniteStrength > 0) {
				if (Stamina.instance.staminaIsInfinite) {
					// myTime is written with ToString and read back with DateTime.Parse, both
					// using the current culture's format.
					GameRecord.User.myTime = DateTime.Parse (GameRecord.User.myTime).AddMinutes (activity.m_InfiniteStrength).ToString ();
				} else {
					GameRecord.User.myTime = DateTime.Now.AddMinutes (activity.m_InfiniteStrength).ToString ();
					GameRecord.User.staminaIsInfinite = 1;
				}
			}
		}

		if (GameRecord.User.OnDay == 7) {
			StatManager.instance.FirstEvent (StatEvent.SignIn_SevenDay);

			// Uses the same ran threshold as waitForReward; in the infinite-strength branch a
			// fixed 60 minutes is added instead of m_InfiniteStrength.
			if (ran >= 3) {
				CurrencyManager.instance.AddSilver (activity.m_GoldAward, CurrencyType.DAILYLOGIN);
				GameRecord.User.itemBigHammerCount += activity.m_BigHammerAward;
			} else {
				CurrencyManager.instance.AddSilver (activity.m_GoldAward, CurrencyType.DAILYLOGIN);
				if (Stamina.instance.staminaIsInfinite) {
					GameRecord.User.myTime = DateTime.Parse (GameRecord.User.myTime).AddMinutes (60).ToString ();
				} else {
					GameRecord.User.myTime = DateTime.Now.AddMinutes (60).ToString ();
					GameRecord.User.staminaIsInfinite = 1;
				}
			}
		}
		
		// The day advances after crediting, and the statistics event reports the new number, such
		// as 4 after claiming day 3.
		GameRecord.User.OnDay++;
		Dictionary<StatEventParam, string> signParam = new Dictionary<StatEventParam, string>();
		signParam.Add (StatEventParam.Day_Count, GameRecord.User.OnDay.ToString () );
		StatManager.instance.Event (StatEvent.SignIn_Day, signParam);
		
		// Saving before closing makes the claim and the new OnDay persist; PlayerData then records
		// this claim's time and resets IsGetReward.
		TSingleton<GameRecord>.Singleton.SaveUser (true);
		
		PlayerData.instance.LastDayTime = DateTime.Now.ToString ();
		PlayerData.instance.IsGetReward = false;
		
		objReward.SetActive (false);
		Close ();
		if (MainPanelControl.instance != null)
			MainPanelControl.instance.ShowWindow ();

	}

	public void CloseReward()
	{
		// Disabling the button stops a second click from starting waitTime again and crediting the
		// rewards twice.
		objReward.GetComponent<UnityEngine.UI.Button> ().enabled = false;

		isTexiaoRotate = false;
		texiaoImage.gameObject.SetActive (false);

		StartCoroutine (waitTime());
	}

	/// <summary>
	/// Moves obj along a Bezier path for 0.8 seconds with a quadratic ease-in. Both inner control
	/// points sit gapoffest below the start's height, one under the target's x and one under the
	/// start's, so the flight dips down before curving to the target.
	/// </summary>
	void Fly(GameObject obj,Vector3 from,Vector3 to)
	{
		Vector3 vect1 = new Vector3 (to.x, from.y-Constants.gapoffest, 0);
		Vector3 vect2 = new Vector3 (from.x, from.y-Constants.gapoffest, 0);
		Vector3[] vt = {
			from,vect1,vect2,to
		};
		LTBezierPath lb = new LTBezierPath(vt);

		float f = 0.8f;

		LeanTween.move(obj,lb.pts,f).setEase(LeanTweenType.easeInQuad);
	}



}
