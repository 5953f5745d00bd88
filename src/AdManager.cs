/*
 * Singleton front end over an AdmobAd backend that loads and shows rewarded videos and
 * interstitials. It wraps each caller's callbacks so that sound pauses and resumes, analytics
 * events go out, and counts and cooldowns are recorded on the main thread. Rewarded videos must
 * pass three gates: a CooldownManager group cooldown, a per-UTC-day count kept in _watchAdList and
 * saved to PlayerPrefs, and backend readiness. Interstitials are skipped for remove-ads buyers and
 * held back for two minutes after a rewarded video closes. Otherwise they show from the load
 * callback when BackMainSceneCount reaches a spacing chosen by spending tier and DiminiRank.
 */
using ClientCore;
using LitJson;
using Loxodon.Framework.Execution;
using Org.BouncyCastle.Utilities.Date;
using SharpCore;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Daily view tally for one ad id; timestamp is the Unix milliseconds of the last counted view and
/// decides whether count belongs to the current UTC day.
/// </summary>
[System.Serializable]
public class WatchAdCount
{
	public int adId;

	public int count;

	public long timestamp;
}

/// <summary>
/// Wrapper so JsonUtility, which cannot serialize a bare list, can store the tally list as one JSON
/// string.
/// </summary>
[System.Serializable]
public class WatchAdData
{
	public List<WatchAdCount> watchAdList = new List<WatchAdCount>();
}

public class AdManager
{
	/// <summary>
	/// Daily tallies, restored by Init and rewritten in full by CountAd.
	/// </summary>
	[SerializeField]
	private List<WatchAdCount> _watchAdList = new List<WatchAdCount>();

	private BaseAd _ad;

	private static AdManager _instance;

	/// <summary>
	/// Time.time of the last rewarded-video load callback; LoadAd skips reloading for 1800 s (30
	/// minutes) after it while a video is ready.
	/// </summary>
	private float _lastVideoLoadedTime;

	private float _lastLoadedTime;

	/// <summary>
	/// Set when an interstitial became due while the LuckyGuy window was visible; each
	/// LoadInterstitial call clears it, as does showing the ad.
	/// </summary>
	public bool delayShowInterstitial;

	/// <summary>
	/// Config of the latest ShowAd call; its cdGroup and cdTime set the video cooldown when any
	/// reward arrives, so overlapping shows share it.
	/// </summary>
	private TableAd _curAdCfg;

	private TableAd _curInterstitialCfg;

	/// <summary>
	/// Environment.TickCount in milliseconds when a rewarded video last closed; ShowInterstitial
	/// does nothing within AD_DURATION_TIMER of it.
	/// </summary>
	public int closeAdTimer;

	private uint _addInterstitialTimeID1;

	private uint _addInterstitialTimeID2;

	private Dictionary<string, float> _lastShowAdTime = new Dictionary<string, float>();

	/// <summary>
	/// Interstitial spacing, counted in BackMainSceneCount returns and indexed by DiminiRank 0-3,
	/// for players whose GoldPayCount is at most 1.99.
	/// </summary>
	private int[] lowPlayer = new int[4]
	{
		6,
		1,
		1,
		1
	};

	/// <summary>
	/// Spacing for GoldPayCount above 1.99 and below 9.99; for example, rank 2 gives 4 returns.
	/// </summary>
	private int[] middlePlayer = new int[4]
	{
		6,
		5,
		4,
		3
	};

	/// <summary>
	/// Spacing for GoldPayCount of 9.99 or more.
	/// </summary>
	private int[] highPlayer = new int[4]
	{
		8,
		7,
		6,
		5
	};

	/// <summary>
	/// Milliseconds (120000 = 2 minutes), compared against differences of Environment.TickCount.
	/// </summary>
	public static int AD_DURATION_TIMER = 120000;

	/// <summary>
	/// Created on first access, which also builds and initializes the backend in the constructor.
	/// </summary>
	public static AdManager instance => _instance ?? (_instance = new AdManager());

	private AdManager()
	{
		_ad = new AdmobAd();
        _ad.Init("YOUR_AD_APP_ID");
    }

	/// <summary>
	/// Restores daily tallies and falls back to an empty list when nothing is saved or the JSON
	/// lacks the list; debug builds also put the backend in debug mode.
	/// </summary>
	public void Init()
	{
		if (Debug.isDebugBuild)
		{
			SetDebugModel(isDebug: true);
		}
		string @string = PlayerPrefs.GetString("WatchAdCountList");
		if (!string.IsNullOrEmpty(@string))
		{
			WatchAdData watchAdData = JsonUtility.FromJson<WatchAdData>(@string);
			_watchAdList = watchAdData.watchAdList;
		}
		if (_watchAdList == null)
		{
			_watchAdList = new List<WatchAdCount>();
		}
	}

	public void LoadAd(int adType)
	{
		// The request is skipped only when the id already has a ready video and the last load
		// callback came under 30 minutes ago; with nothing ready it always reloads.
		if (HasVideo(string.Empty + adType) && Time.time - _lastVideoLoadedTime < 1800f)
		{
			Debug.Log("Video is loaded and time span is too short");
			return;
		}
		Debug.Log("Load Video");
		TableAd tableAd = TSingleton<TableDB>.Singleton.AdTable[adType];
		AdPreloadCallback adPreloadCallback = new AdPreloadCallback();
		adPreloadCallback.onVideoAdLoaded = delegate
		{
			// The body runs on the main thread, where Time.time is read.
			Executors.RunOnMainThread(delegate
			{
				Debug.Log("Video loaded callback");
				_lastVideoLoadedTime = Time.time;
			});
		};
		_ad.LoadAd(adType, adPreloadCallback);
		// The request event is sent whether or not loading later succeeds.
		Dictionary<StatEventParam, string> dictionary = new Dictionary<StatEventParam, string>();
		dictionary.Add(StatEventParam.Video_Type, string.Empty + adType);
		StatManager.instance.Event(StatEvent.RquestVideo, dictionary);
	}

	public void LoadInterstitial(int adType)
	{
		// Buyers of the remove-ads gift never get interstitials loaded.
		if (GameRecord.User.IsBuyRemoveAdsGift)
		{
			return;
		}
		delayShowInterstitial = false;
		AdPreloadCallback adPreloadCallback = new AdPreloadCallback();
		adPreloadCallback.onCPAdLoaded = delegate
		{
			Executors.RunOnMainThread(delegate
			{
				Debug.Log("Interstitial Loaded Time:" + Time.time);
				_lastLoadedTime = Time.time;
				// The ad is due only when the return counter equals the spacing exactly; for
				// example, GoldPayCount 5 and DiminiRank 1 give middlePlayer[1] = 5, so the fifth
				// return triggers it.
				if (TSingleton<GoodsManager>.Singleton.BackMainSceneCount == GetIntervalTimes())
				{
					TSingleton<GoodsManager>.Singleton.BackMainSceneCount = 0;
					// Each due interstitial raises DiminiRank up to 3, so spacing shrinks over
					// time; the middle tier goes 6, 5, 4, 3.
					if (GameRecord.User.DiminiRank < 3)
					{
						GameRecord.User.DiminiRank++;
					}
					BaseWindow window = UIManager.instance.GetWindow("LuckyGuy");
					// While LuckyGuy is open, the ad is deferred through delayShowInterstitial
					// instead of shown; the counter has already been reset in both branches.
					if (window != null && window.visible)
					{
						delayShowInterstitial = true;
					}
					else
					{
						delayShowInterstitial = false;
						// Shows with id 14 whatever adType was loaded, using an empty callback
						// set.
						ShowInterstitial(14, new AdShowCallback());
						GameRecord.User.LastInsertTime = DateTime.Now.ToString();
						TSingleton<GameRecord>.Singleton.SaveUser(true);
					}
				}
			});
		};
		// A ready interstitial loaded under 30 minutes ago is reused by running the loaded
		// callback directly, so the spacing check happens without a new load.
		if (_ad.HasInterstitial(adType) && Time.time - _lastLoadedTime < 1800f)
		{
			Debug.Log("The interstitial is loaded");
			adPreloadCallback.onCPAdLoaded(adType);
		}
		else
		{
			_ad.LoadInterstitial(adType, adPreloadCallback);
		}
	}

	private int GetIntervalTimes()
	{
		int diminiRank = GameRecord.User.DiminiRank;
		// The clamp keeps the rank a valid index into the four-entry tables.
		diminiRank = Mathf.Clamp(diminiRank, 0, 3);
		float goldPayCount = GameRecord.User.GoldPayCount;
		if (goldPayCount <= 1.99f)
		{
			return lowPlayer[diminiRank];
		}
		if (goldPayCount < 9.99f && goldPayCount >= 1.99f)
		{
			return middlePlayer[diminiRank];
		}
		return highPlayer[diminiRank];
	}

	public bool CanWatchAd(int adType)
	{
		// All three gates must pass: no group cooldown, fewer views than the daily cap, and the
		// backend reporting a video ready for the table's adUnit.
		TableAd tableAd = TSingleton<TableDB>.Singleton.AdTable[adType];
		string adUnit = string.Empty;
		adUnit = tableAd.adUnit;
		if (IsAdCooldown(adType))
		{
			return false;
		}
		if (!IsEnoughCount(adType))
		{
			return false;
		}
		if (!_ad.HasVideo(adUnit))
		{
			return false;
		}
		return true;
	}

	public bool IsAdCooldown(int adType)
	{
		TableAd tableAd = TSingleton<TableDB>.Singleton.AdTable[adType];
		string adUnit = string.Empty;
		adUnit = tableAd.adUnit;
		// The cooldown is keyed by cdGroup, so ads that share a group block each other.
		return CooldownManager.instance.IsCoolingDown(CooldownType.WatchVideo, tableAd.cdGroup);
	}

	public int GetCooldownLeftTime(int adType)
	{
		TableAd tableAd = TSingleton<TableDB>.Singleton.AdTable[adType];
		int cooldownTime = CooldownManager.instance.GetCooldownTime(CooldownType.WatchVideo, tableAd.cdGroup);
		// Subtracts the whole seconds of Time.time from CooldownManager's value, so that value is
		// read as an end time on the Time.time clock; the result goes negative once that time has
		// passed.
		return cooldownTime - (int)Time.time;
	}

	public bool IsEnoughCount(int adType)
	{
		TableAd tableAd = TSingleton<TableDB>.Singleton.AdTable[adType];
		int adCount = GetAdCount(adType);
		// A count under maxCount allows another view; a maxCount of 0 never allows one.
		return adCount < tableAd.maxCount;
	}

	public int GetAdCount(int adType)
	{
		TableAd tableAd = TSingleton<TableDB>.Singleton.AdTable[adType];
		WatchAdCount watchAdCount = GetWatchAdCount(adType);
		if (watchAdCount == null)
		{
			return 0;
		}
		// A tally from an earlier UTC day is zeroed in memory here; the saved copy changes only on
		// the next CountAd.
		DateTime dateTime = DateTimeUtilities.UnixMsToDateTime(watchAdCount.timestamp);
		if (DateTime.UtcNow.Date != dateTime.Date)
		{
			watchAdCount.count = 0;
		}
		return watchAdCount.count;
	}

	private WatchAdCount GetWatchAdCount(int adId)
	{
		WatchAdCount watchAdCount = null;
		// The loop scans the whole list without stopping, so the last matching entry wins; the
		// method returns null when nothing matches.
		for (int i = 0; i < _watchAdList.Count; i++)
		{
			if (_watchAdList[i].adId == adId)
			{
				watchAdCount = _watchAdList[i];
			}
		}
		return watchAdCount;
	}

	private void CountAd(int adId)
	{
		WatchAdCount watchAdCount = null;
		for (int i = 0; i < _watchAdList.Count; i++)
		{
			if (_watchAdList[i].adId == adId)
			{
				watchAdCount = _watchAdList[i];
			}
		}
		// A view on the same UTC day increments the tally, while a new day restarts it at 1; for
		// example, 3 views yesterday become 1 today.
		if (watchAdCount != null)
		{
			DateTime dateTime = DateTimeUtilities.UnixMsToDateTime(watchAdCount.timestamp);
			if (DateTime.UtcNow.Date != dateTime.Date)
			{
				watchAdCount.count = 1;
			}
			else
			{
				watchAdCount.count++;
			}
			watchAdCount.timestamp = DateTimeUtilities.CurrentUnixMs();
		}
		else
		{
			watchAdCount = new WatchAdCount();
			watchAdCount.adId = adId;
			watchAdCount.count = 1;
			watchAdCount.timestamp = DateTimeUtilities.CurrentUnixMs();
			_watchAdList.Add(watchAdCount);
		}
		// The whole list is rewritten under the key Init reads, so tallies survive restarts.
		WatchAdData data = new WatchAdData
		{
			watchAdList = _watchAdList
		};
		string data2 = JsonUtility.ToJson(data);
		Debug.Log("JSON:" + data2);
		PlayerPrefs.SetString("WatchAdCountList", data2);
	}

	public void ShowAd(int adId, AdShowCallback showCallback)
	{
		Debug.Log("ShowVideoAd:" + adId);
		_curAdCfg = TSingleton<TableDB>.Singleton.AdTable[adId];
		// Pass-through callbacks go straight to the backend, while the wrapped ones add sound,
		// analytics and bookkeeping; the caller's onClosed is not forwarded.
		AdShowCallback adShowCallback = new AdShowCallback();
		adShowCallback.onClicked = showCallback.onClicked;
		adShowCallback.onClosed = delegate
		{
			Debug.Log("Show Ad:onClosed");
			// Closing stamps closeAdTimer, which blocks interstitials for the next two minutes.
			closeAdTimer = Environment.TickCount;
			Debug.Log("Set Closed Timer:" + closeAdTimer);
			Executors.RunOnMainThread(delegate
			{
				SoundManager.UnPause();
			});
		};
		adShowCallback.onShowSuccess = delegate (int id)
		{
			Debug.Log("Show Ad:onSuccess");
			Executors.RunOnMainThread(delegate
			{
				// isAdvertise is set to 1 and never reset here; it goes out with the next player
				// data upload.
				PlayerWatcher.instance.playerInfo.isAdvertise = 1;
				SoundManager.Pause();
				if (showCallback.onShowSuccess != null)
				{
					showCallback.onShowSuccess(id);
				}
				Dictionary<StatEventParam, string> dictionary = new Dictionary<StatEventParam, string>();
				dictionary.Add(StatEventParam.Video_Type, string.Empty + id);
				StatManager.instance.Event(StatEvent.Show_Video, dictionary);
			});
		};
		adShowCallback.onShowFailed = showCallback.onShowFailed;
		// The view counts toward the daily cap and starts the group cooldown only on reward, not
		// on show, and the cooldown uses _curAdCfg from the latest ShowAd call.
		adShowCallback.onRewardSuccess = delegate (int id)
		{
			Debug.Log("Show Ad:onSuccess");
			Executors.RunOnMainThread(delegate
			{
				if (showCallback.onRewardSuccess != null)
				{
					showCallback.onRewardSuccess(id);
				}
				Dictionary<StatEventParam, string> dictionary = new Dictionary<StatEventParam, string>();
				dictionary.Add(StatEventParam.Video_Type, string.Empty + id);
				StatManager.instance.Event(StatEvent.Reward_Video, dictionary);
				CountAd(id);
				CooldownManager.instance.SetCooldown(CooldownType.WatchVideo, _curAdCfg.cdGroup, _curAdCfg.cdTime);
			});
		};
		adShowCallback.onRewardFailed = showCallback.onRewardFailed;
		adShowCallback.onPlayCompleted = showCallback.onPlayCompleted;
		_ad.ShowAd(adId, adShowCallback);
	}

	public void ShowInterstitial(int adId, AdShowCallback showCallback)
	{
		if (!GameRecord.User.IsBuyRemoveAdsGift)
		{
			// Enforces a two-minute gap after a rewarded video closes; when skipped, the caller
			// gets no callback at all.
			if (Environment.TickCount - instance.closeAdTimer < AD_DURATION_TIMER)
			{
				return;
			}
			Debug.Log("ShowInterstitial");
			_curInterstitialCfg = TSingleton<TableDB>.Singleton.AdTable[adId];
			AdShowCallback adShowCallback = new AdShowCallback();
			adShowCallback.onClicked = showCallback.onClicked;
			adShowCallback.onClosed = showCallback.onClosed;
			adShowCallback.onShowSuccess = delegate (int id)
			{
				Executors.RunOnMainThread(delegate
				{
					PlayerWatcher.instance.playerInfo.isAdvertise = 1;
					SoundManager.Pause();
					if (showCallback.onShowSuccess != null)
					{
						showCallback.onShowSuccess(id);
					}
					GameRecord.User.PlayInsertAdsCount++;
					TSingleton<GameRecord>.Singleton.SaveUser(true);
					Dictionary<StatEventParam, string> dictionary = new Dictionary<StatEventParam, string>();
					dictionary.Add(StatEventParam.Video_Type, string.Empty + id);
					StatManager.instance.Event(StatEvent.ShowInterstitial, dictionary);
				});
			};
			adShowCallback.onShowFailed = showCallback.onShowFailed;
			// This assignment replaces the pass-through onClosed above: on close, sound resumes,
			// the caller's onRewardSuccess runs, the view is tallied, and the group's interstitial
			// cooldown starts.
			adShowCallback.onClosed = delegate (int id)
			{
				Executors.RunOnMainThread(delegate
				{
					SoundManager.UnPause();
					if (showCallback.onRewardSuccess != null)
					{
						showCallback.onRewardSuccess(id);
					}
					CountAd(id);
					CooldownManager.instance.SetCooldown(CooldownType.Interstitial, _curInterstitialCfg.cdGroup, _curInterstitialCfg.cdTime);
				});
			};
			adShowCallback.onRewardFailed = showCallback.onRewardFailed;
			adShowCallback.onPlayCompleted = showCallback.onPlayCompleted;
			_ad.ShowInterstitial(adId, adShowCallback);
		}
	}

	/// <summary>
	/// Reads the Interstitial cooldown that starts when an interstitial closes, for the table's
	/// cdGroup.
	/// </summary>
	public bool IsInterstitialCooldown(int adType)
	{
		TableAd tableAd = TSingleton<TableDB>.Singleton.AdTable[adType];
		string adUnit = string.Empty;
		adUnit = tableAd.adUnit;
		return CooldownManager.instance.IsCoolingDown(CooldownType.Interstitial, tableAd.cdGroup);
	}

	public void SetDebugModel(bool isDebug)
	{
		_ad.SetDebugModel(isDebug);
	}

	/// <summary>
	/// Passes the string straight to the backend; LoadAd supplies the ad type as text.
	/// </summary>
	public bool HasVideo(string sceneId)
	{
		return _ad.HasVideo(sceneId);
	}
}
