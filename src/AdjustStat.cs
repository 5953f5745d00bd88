/*
 * Forwards a subset of game statistics to the Adjust SDK as tracked events. The constructor fills
 * a table from StatEvent names to Adjust event tokens and then calls Init, which configures and
 * starts the SDK, so an instance can track events as soon as it is constructed. Only the two Event
 * overloads without a count do any tracking: each looks the event name up and sends the matching
 * token, and purchase events also send a separate revenue event. Every other method except Init
 * has an empty body.
 */
using System;
using System.Collections.Generic;
using com.adjust.sdk;
using Game.Network;
using ClientCore;
using UnityEngine;
using UnityEngine.UI;
public class AdjustStat : IStat
{
	/// <summary>
	/// Keyed by the text StatEvent.ToString returns, so a key must spell its enum member exactly;
	/// an event with no key is never sent to Adjust.
	/// </summary>
	private Dictionary<string, string> _eventsDic;

	public AdjustStat()
	{
		// Dictionary.Add throws ArgumentException on a repeated key, so each event name may appear
		// only once or construction fails.
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("Add_Gold", "o6900t");
		dictionary.Add("Buy_Heart", "mq44x1");
		dictionary.Add("BuyGift_Count", "gv0hxe");
		dictionary.Add("BuyGift_Test", "cc12nb");
		dictionary.Add("Click_NewVersion", "xf6638");
		dictionary.Add("Click_Task", "wjwczv");
		dictionary.Add("Custom_Push", "oiqq0j");
		dictionary.Add("End_Loading", "7i7fgl");
		dictionary.Add("Purchase_Completed", "lge9ie");
		dictionary.Add("FB_Login", "6mf1us");
		dictionary.Add("FB_Share", "q5zctq");
		dictionary.Add("First_Open", "vd61le");
		dictionary.Add("FirstBuy_Heart", "i7o33l");
		dictionary.Add("FirstClick_Start", "nedais");
		dictionary.Add("FirstClick_Task", "jifcfz");
		dictionary.Add("FirstEnd_Loading", "u8f29h");
		dictionary.Add("FirstPurchase_Completed", "n6qhap");
		dictionary.Add("FirstStart_Loading", "j3ftgk");
		dictionary.Add("GameLaunch", "u1vynm");
		dictionary.Add("InLevel", "vswkk0");
		dictionary.Add("Left_Moves", "i50xpy");
		dictionary.Add("Left_Targets", "xhy1ie");
		dictionary.Add("LeftCoin", "r3lyh6");
		dictionary.Add("LeftMoves_End", "lzle0w");
		dictionary.Add("LeftMoves_Level", "9iovdm");
		dictionary.Add("Level_Clear", "fw5573");
		dictionary.Add("Level_Clear30", "efkb6c");
		dictionary.Add("Level_Clear55", "ace2wh");
		dictionary.Add("Level_Clear80", "lgvqhi");
		dictionary.Add("Level_Quit", "4nnix3");
		dictionary.Add("Level_Start", "ye2xps");
		dictionary.Add("Level_UseItem", "mwjjvu");
		dictionary.Add("LoadLevel", "xcqoov");
		dictionary.Add("LoadVideo_Result", "k1fye9");
		dictionary.Add("Login_Status", "239qq8");
		dictionary.Add("No_NewVersion", "tdfj3h");
		dictionary.Add("Normal_Operate", "db8m7k");
		dictionary.Add("Quit_Game", "tc3ct6");
		dictionary.Add("Register", "9rn415");
		dictionary.Add("Register_D", "wp3cqo");
		dictionary.Add("Register_FB", "q8u75f");
		dictionary.Add("RequestLife", "i6rra6");
		dictionary.Add("Reward_Video", "2eh3lq");
		dictionary.Add("SecondPurchase", "wqqbnk");
		dictionary.Add("SendLife", "lfrrqe");
		dictionary.Add("SendTakeLife", "5xisq2");
		dictionary.Add("Show_Video", "hfymab");
		dictionary.Add("ShowGift_Count", "it050m");
		dictionary.Add("SignIn_Day", "p4rnxq");
		dictionary.Add("SignIn_SevenDay", "6j8myy");
		dictionary.Add("Start_Loading", "tc1k9h");
		dictionary.Add("Task_SevenDay", "8ff193");
		dictionary.Add("Use_Gold", "645pan");
		dictionary.Add("Register_All", "w4mgpp");
		dictionary.Add("RequestAD", "cc4k29");
		dictionary.Add("ADLoaded", "r0vyyg");
		dictionary.Add("Naming", "y1gl68");
		dictionary.Add("CallInterstitial", "ipsy52");
		dictionary.Add("InvalidCallInterstitial", "p0bibz");
		dictionary.Add("ValidCallInterstitial", "16myzi");
		_eventsDic = dictionary;
		// Init runs only after the table is assigned; every new AdjustStat builds its own config
		// and calls Adjust.start again.
		Init();
	}

	/// <summary>
	/// Empty body, like the other non-Event IStat members below, so calls to it send nothing to
	/// Adjust.
	/// </summary>
	public void Bonus(double coin, StatBonusSource source)
	{

	}

	public void Bonus(string item, int amount, double price, StatBonusSource source)
	{

	}

	public void Buy(string item, int amount, double price)
	{

	}

	public void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value)
	{

	}

	public void Event(StatEvent eventType)
	{
		// Looks the event up by enum name; an unmapped event returns without tracking anything.
		if (_eventsDic.ContainsKey(eventType.ToString()))
		{
			AdjustEvent adjustEvent = new AdjustEvent(_eventsDic[eventType.ToString()]);
			Adjust.trackEvent(adjustEvent);
		}
	}

	public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes)
	{
		if (_eventsDic.ContainsKey(eventType.ToString()))
		{
			Debug.Log("event:" + eventType.ToString());
			AdjustEvent adjustEvent = new AdjustEvent(_eventsDic[eventType.ToString()]);
			Adjust.trackEvent(adjustEvent);
			// Purchase events are tracked twice: first under their own mapped token, then as a
			// revenue event carrying amount and transaction ID. The attributes must hold
			// Purchase_Money and TransactionId, because the indexer throws KeyNotFoundException
			// for a missing key; Purchase_Money goes through float.Parse, so "4.99" gives revenue
			// 4.99 in USD.
			if (eventType == StatEvent.Purchase_Completed || eventType == StatEvent.FirstPurchase_Completed)
			{
				AdjustEvent adjustEvent2 = new AdjustEvent("vgbi0a");
				adjustEvent2.setRevenue(float.Parse(attributes[StatEventParam.Purchase_Money]), "USD");
				adjustEvent2.setTransactionId(attributes[StatEventParam.TransactionId]);
				Adjust.trackEvent(adjustEvent2);
			}
		}
	}

	public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value)
	{

	}

	public void FailLevel(string level)
	{

	}

	public void FinishLevel(string level)
	{

	}

	public void Init()
	{
		string appToken = "YOUR_ADJUST_APP_TOKEN";

		// Debug builds report to the Sandbox environment, all other builds to Production.
		AdjustEnvironment environment = (!Debug.isDebugBuild) ? AdjustEnvironment.Production : AdjustEnvironment.Sandbox;
		AdjustConfig adjustConfig = new AdjustConfig(appToken, environment, true);
		adjustConfig.setAppSecret(1L, 0L, 0L, 0L, 0L);
		adjustConfig.setLogLevel(AdjustLogLevel.Verbose);
		// Verbose logging is requested in every build, but SDK messages reach the Unity console,
		// with an AdjustStat: prefix, only in debug builds.
		if (Debug.isDebugBuild)
		{
			adjustConfig.setLogDelegate(new Action<string>((string msg) =>
			{
				Debug.Log("AdjustStat:" + msg);
			}));
		}
		Adjust.start(adjustConfig);
	}

	public void OnApplicationPause(bool pauseStatus)
	{

	}

	public void Pay(double cash, StatPaySource source, string item, int amount, double price)
	{

	}

	public void Pay(double cash, StatPaySource source, double coin)
	{
	}

	public void SetUserLevel(int level)
	{

	}

	public void StartLevel(string level)
	{
	}

	public void Use(string item, int amount, double price)
	{
	}
}
