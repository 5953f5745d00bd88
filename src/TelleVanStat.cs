/*
 * Reports level starts, level finishes and game events to a stats server as HTTP GET requests,
 * each made by appending an info object's JSON to a path under ServerConfig's baseUrl. StartLevel
 * and FinishLevel build a fresh PlayLevelInfo on each call. Every Event overload instead fills the
 * single shared CustomEventInfo, overwriting all of its fields, before serialising it. Requests go
 * out through BestHTTP with no response handler. Init, FailLevel, SetUserLevel, CustomEvent and
 * the buy, bonus, use, pay and pause members have empty bodies.
 */
using Game.Network;
using ClientCore;
using System;
using System.Collections.Generic;
using UnityEngine;
public class TelleVanStat : IStat
{
	/// <summary>
	/// Reused for every event send; each send path assigns all ten fields first, so no value from
	/// an earlier event carries over.
	/// </summary>
	private CustomEventInfo _customEventInfo = new CustomEventInfo();

	public string GetUrl(string url)
	{
		// The path argument brings its own leading slash, e.g. "/level/" followed by JSON, and is
		// joined to baseUrl with no separator added.
		return ServerConfig.instance.baseUrl + url;
	}

	public void Init()
	{
		
	}

	public void StartLevel(string level)
	{
		// A null or empty level sends nothing; any other value must be integer text, since
		// int.Parse throws on input such as "abc".
		if (string.IsNullOrEmpty(level))
		{
			return;
		}
		PlayLevelInfo playLevelInfo = new PlayLevelInfo();
		playLevelInfo.levelId = int.Parse(level);
		// type 0 marks a start and 1 a finish; only the start report fills gold, so a finish
		// report serialises gold as 0.
		playLevelInfo.type = 0;
		playLevelInfo.version = VersionManager.instance.localVersionCode;
		playLevelInfo.fbId = NativeTools.instance.GetUniquePsuedoID();
		playLevelInfo.platform = Application.platform.ToString().ToLower();
		playLevelInfo.country = NativeTools.instance.GetCountryCode();
		playLevelInfo.gold = GameRecord.User.silver;
		string url = GetUrl("/level/" + JsonUtility.ToJson(playLevelInfo));
		// The request is sent without a callback, so no reply or failure is observed here.
		new BestHTTP.HTTPRequest(new Uri(url), BestHTTP.HTTPMethods.Get).Send();
	}

	public void FailLevel(string level)
	{
	}

	public void FinishLevel(string level)
	{
		// There is no empty check here, so level must always parse as an integer.
		PlayLevelInfo playLevelInfo = new PlayLevelInfo();
		playLevelInfo.levelId = int.Parse(level);
		playLevelInfo.type = 1;
		playLevelInfo.version = VersionManager.instance.localVersionCode;
		playLevelInfo.fbId = NativeTools.instance.GetUniquePsuedoID();
		playLevelInfo.platform = Application.platform.ToString().ToLower();
		playLevelInfo.country = NativeTools.instance.GetCountryCode();
		string url = GetUrl("/level/" + JsonUtility.ToJson(playLevelInfo));
		new BestHTTP.HTTPRequest(new Uri(url), BestHTTP.HTTPMethods.Get).Send();
	}

	public void SetUserLevel(int level)
	{
	}

	public void Event(StatEvent eventType)
	{
		_customEventInfo.event_type = eventType.ToString();
		_customEventInfo.level = 0;
		_customEventInfo.fb_id = NativeTools.instance.GetUniquePsuedoID();
		_customEventInfo.string_param = string.Empty;
		_customEventInfo.int_param = 0;
		_customEventInfo.cnt = 1;
		_customEventInfo.version = VersionManager.instance.localVersionCode;
		_customEventInfo.platform = Application.platform.ToString().ToLower();
		// operation is 1 on this attribute-free path; SendEventReq sets it to 0.
		_customEventInfo.operation = 1;
		_customEventInfo.country = NativeTools.instance.GetCountryCode();
		// For purchase events, int_param carries the integer stored under FirstOpenTimeKey in
		// PlayerPrefs, which GetInt returns as 0 when nothing was saved.
		if (eventType == StatEvent.FirstPurchase_Completed
			|| eventType == StatEvent.Purchase_Completed)
		{
			_customEventInfo.int_param = PlayerPrefs.GetInt("FirstOpenTimeKey");
		}

		string url = GetUrl("/event/" + JsonUtility.ToJson(_customEventInfo));
		new BestHTTP.HTTPRequest(new Uri(url), BestHTTP.HTTPMethods.Get).Send();
	}

	public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes)
	{
		// Counts one occurrence; the three-argument overload passes its own value through to cnt
		// instead.
		SendEventReq(eventType, attributes, 1);
	}

	public void Event(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value)
	{
		SendEventReq(eventType, attributes, value);

	}

	private void SendEventReq(StatEvent eventType, Dictionary<StatEventParam, string> attributes, int value)
	{
		_customEventInfo.operation = 0;
		_customEventInfo.event_type = eventType.ToString();
		string inputValue = "0";
		// attributes must be non-null. When Level is absent, TryGetValue sets the out value to
		// null, replacing the "0" start value, and the IsNullOrEmpty check then maps that to level
		// 0; a Level of "12" gives 12.
		attributes.TryGetValue(StatEventParam.Level, out inputValue);
		_customEventInfo.level = string.IsNullOrEmpty(inputValue) ? 0 : int.Parse(inputValue);
		_customEventInfo.fb_id = NativeTools.instance.GetUniquePsuedoID();
		_customEventInfo.string_param = string.Empty;
		_customEventInfo.int_param = 0;
		// string_param and int_param each keep the last matching key in this order. For strings,
		// Package_Count beats Guide_ID, Video_Type, BootstrapTime, Purchase_Money and Gold_Source.
		// For ints, Click_Count beats Operate_Type, which beats Item_Id, so Item_Id "5" with
		// Click_Count "3" yields 3.
		if (attributes.ContainsKey(StatEventParam.Gold_Source))
		{
			_customEventInfo.string_param = attributes[StatEventParam.Gold_Source];
		}
		if (attributes.ContainsKey(StatEventParam.Purchase_Money))
		{
			_customEventInfo.string_param = attributes[StatEventParam.Purchase_Money];
		}
		if (attributes.ContainsKey(StatEventParam.BootstrapTime))
		{
			_customEventInfo.string_param = attributes[StatEventParam.BootstrapTime];
		}
		if (attributes.ContainsKey(StatEventParam.Video_Type))
		{
			_customEventInfo.string_param = attributes[StatEventParam.Video_Type];
		}
		if (attributes.ContainsKey(StatEventParam.Item_Id))
		{
			_customEventInfo.int_param = int.Parse(attributes[StatEventParam.Item_Id]);
		}
		if (attributes.ContainsKey(StatEventParam.Guide_ID))
		{
			_customEventInfo.string_param = attributes[StatEventParam.Guide_ID];
		}
		if (attributes.ContainsKey(StatEventParam.Package_Count))
		{
			_customEventInfo.string_param = attributes[StatEventParam.Package_Count];
		}
		if (attributes.ContainsKey(StatEventParam.Operate_Type))
		{
			_customEventInfo.int_param = int.Parse(attributes[StatEventParam.Operate_Type]);
		}
		if (attributes.ContainsKey(StatEventParam.Click_Count))
		{
			_customEventInfo.int_param = int.Parse(attributes[StatEventParam.Click_Count]);
		}
		_customEventInfo.cnt = value;
		_customEventInfo.version = VersionManager.instance.localVersionCode;
		_customEventInfo.platform = Application.platform.ToString().ToLower();
		// Runs after the attribute checks, so for purchase events this value replaces any
		// int_param taken from attributes.
		if (eventType == StatEvent.FirstPurchase_Completed
			|| eventType == StatEvent.Purchase_Completed)
		{
			_customEventInfo.int_param = PlayerPrefs.GetInt("FirstOpenTimeKey");
		}
		_customEventInfo.country = NativeTools.instance.GetCountryCode();

		string url = GetUrl("/event/" + JsonUtility.ToJson(_customEventInfo));
		new BestHTTP.HTTPRequest(new Uri(url), BestHTTP.HTTPMethods.Get).Send();
	}

	public void CustomEvent(string eventType, Dictionary<StatEventParam, string> attributes, int value)
	{
	}

	public void Buy(string item, int amount, double price)
	{

	}

	public void Bonus(double coin, StatBonusSource source)
	{

	}

	public void Bonus(string item, int amount, double price, StatBonusSource source)
	{

	}

	public void Use(string item, int amount, double price)
	{

	}

	public void Pay(double cash, StatPaySource source, string item, int amount, double price)
	{

	}

	public void Pay(double cash, StatPaySource source, double coin)
	{

	}

	public void OnApplicationPause(bool pauseStatus)
	{
	}

	/// <summary>
	/// Serialised by JsonUtility through its public fields; cnt starts at 1, though every send path
	/// assigns it explicitly.
	/// </summary>
	public class CustomEventInfo
	{
		public string event_type;

		public string string_param;

		public int int_param;

		public int level;

		public string fb_id;

		public int version;

		public string platform;

		public int operation;

		public string country;

		public int cnt = 1;
	}

	/// <summary>
	/// Serialised whole on each level report, including any fields left at their defaults.
	/// </summary>
	public class PlayLevelInfo
	{
		public int type;

		public int levelId;

		public int version;

		public int gold;

		public string fbId;

		public string platform;
		public string country;
	}
}
