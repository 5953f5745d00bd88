/*
 * Keeps one shared PlayerInfo snapshot and, once RegisterEvent has run, refreshes it from the user
 * record, login data and device info whenever a ChangeLevel, ChangeAP or ChangeGold message
 * arrives. It then sends the snapshot to a stats server. AdManager also writes the snapshot's
 * isAdvertise flag, which goes out with the next upload.
 */
using ClientCore;
using SharpCore;
using SharpCore.Messaging;
using System;
using UnityEngine;

public class PlayerWatcher
{
	private static PlayerWatcher _instance;

	private IDisposable _changeGoldEvent;

	private IDisposable _changeAPEvent;

	private IDisposable _changeLevelEvent;

	private PlayerInfo _playerInfo = new PlayerInfo();

	public static PlayerWatcher instance => _instance ?? (_instance = new PlayerWatcher());

	public PlayerInfo playerInfo => _playerInfo;

	/// <summary>
	/// All three messages lead to the same full refresh and upload.
	/// </summary>
	public void RegisterEvent()
	{
		_changeLevelEvent = Messenger.Default.Subscribe<UserSetting>("ChangeLevel", UploadData);
		_changeAPEvent = Messenger.Default.Subscribe<UserSetting>("ChangeAP", UploadData);
		_changeGoldEvent = Messenger.Default.Subscribe<UserSetting>("ChangeGold", UploadData);
	}

	public void UploadData(UserSetting msg)
	{
		playerInfo.level = GameRecord.User.level;
		playerInfo.gold = GameRecord.User.silver;
		playerInfo.ap = GameRecord.User.linePower;
		playerInfo.firstLoginVersion = LoginBase.firstLoginVersion;
		playerInfo.maxContinueLoginDay = LoginBase.maxContinueLoginDay;
		playerInfo.continueLoginDay = LoginBase.continueLoginDay;
		playerInfo.fbID = NativeTools.instance.GetUniquePsuedoID();
		playerInfo.version = VersionManager.instance.localVersionCode;
		playerInfo.platform = Application.platform.ToString().ToLower();
		playerInfo.country = NativeTools.instance.GetCountryCode();
		playerInfo.deviceID = NativeTools.instance.GetUniquePsuedoID();
		// Whole seconds since the game started, from Time.time.
		playerInfo.playTime = (int)Time.time;
		// story takes the first entry of currentPoint and keeps its previous value when the list
		// is empty.
		if (msg.currentPoint.Count > 0)
		{
			playerInfo.story = msg.currentPoint[0];
		}
		string empty = string.Empty;
		string arg = "playerinfo";
		empty = ServerConfig.instance.GetUrl(arg) + "/";
		// The snapshot is serialized to JSON and appended to the URL path, and the request is sent
		// without handling its response.
		new BestHTTP.HTTPRequest(new Uri(empty + JsonUtility.ToJson(playerInfo))).Send();
	}
}
