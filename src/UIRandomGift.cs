/*
 * Shows a random reward that the player claims by watching a rewarded video. OnCreated picks one
 * of up to seven indexes, and InitGift shows the matching slot in GiftObj, texiaoImage and items
 * with its amount from activity row 16. A successful ad sets _watched, and Update turns that flag
 * into the claim panel. CloseReward then flies the icon toward the main panel's start image, and
 * waitForReward grants the matching reward, saves and closes. Closing through CloseWindow counts
 * the showing in ShowRandomAdCount unless an ad was already watched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIRandomGift : BaseWindow
{
	public RewardItems[] GiftObj;
	public Image[] texiaoImage;
	public Button FreeButton;
	public GameObject GetRewardObj;
	public RewardItems[] items;
	public GameObject bgObj;
	private TableActivity reward = new TableActivity();
	private int randomCount = -1;
	public Image RewardTexiao;
	public Image rewardFly;
	private bool _watched = false;

	private int _chooseCount;
	protected override void OnCreated()
	{
		base.OnCreated();
		reward = TSingleton<TableDB>.Singleton.ActivityTable[16];
		randomCount = -1;
		// Random.Range with ints excludes the upper bound: full stamina picks 0 to 5, otherwise 0
		// to 6, so the stamina reward at index 6 is only offered when stamina is not full.
		if (Stamina.instance.isFullStamina)
		{
			randomCount = UnityEngine.Random.Range(0,6);
		}
		else
		{
			randomCount = UnityEngine.Random.Range(0, 7);
		}
		InitGift();
	}

	protected override void OnShow(object[] param)
	{
		base.OnShow(param);
		GetRewardObj.GetComponent<Button>().enabled = true;
		GetRewardObj.SetActive(false);
		bgObj.SetActive(true);
		FreeButton.enabled = true;
		TSingleton<GoodsManager>.Singleton._isVictoryShowRandomAd = false;
		if (MainPanelControl.instance != null)
		{
			MainPanelControl.instance._isShowRandomAd = false;
		}
		_chooseCount = 0;
	}
	
	void Update()
	{
		if (!visible)
		{
			return;
		}
		for (int i = 0; i < texiaoImage.Length; i++)
		{
			if (texiaoImage[i].IsActive())
			{
				texiaoImage[i].transform.Rotate(Vector3.back * 1.5f);
			}
		}
		// The ad callback only sets _watched; the UI change happens here on the next visible
		// frame, and the flag is cleared so this runs once.
		if (_watched)
		{
			_watched = false;
			FreeButton.enabled = false;			
			GetRewardObj.SetActive(true);
			bgObj.SetActive(false);
		}
		RewardTexiao.transform.Rotate(Vector3.back*1.5f);
	}

	private void InitGift()
	{
		for (int i = 0; i < GiftObj.Length; i++)
		{
			GiftObj[i].itemsObj.SetActive(false);
		}
		for (int j = 0; j < texiaoImage.Length; j++)
		{
			texiaoImage[j].gameObject.SetActive(false);
		}
		// GiftObj, texiaoImage and items are indexed by randomCount, so each needs at least seven
		// entries.
		GiftObj[randomCount].itemsObj.SetActive(true);
		texiaoImage[randomCount].gameObject.SetActive(true);
		items[randomCount].itemsObj.SetActive(true);
		rewardFly.transform.position = items[randomCount].transform.position;
		rewardFly.sprite = items[randomCount].itemsImage.sprite;
		if (randomCount == 0)
		{
			GiftObj[randomCount].itemsText.text = reward.m_GoldAward.ToString();
			items[randomCount].itemsText.text= reward.m_GoldAward.ToString();
		}
		else if (randomCount == 1)
		{
			GiftObj[randomCount].itemsText.text = reward.m_ChuiZiAward.ToString();
			items[randomCount].itemsText.text = reward.m_ChuiZiAward.ToString();
		}
		else if (randomCount == 2)
		{
			GiftObj[randomCount].itemsText.text = reward.m_ZhaDanAward.ToString();
			items[randomCount].itemsText.text = reward.m_ZhaDanAward.ToString();
		}
		else if (randomCount == 3)
		{
			GiftObj[randomCount].itemsText.text = reward.m_CaiHongAward.ToString();
			items[randomCount].itemsText.text = reward.m_CaiHongAward.ToString();
		}
		else if (randomCount == 4)
		{
			GiftObj[randomCount].itemsText.text = reward.m_ZhaYaoAward.ToString();
			items[randomCount].itemsText.text = reward.m_ZhaYaoAward.ToString();
		}
		else if (randomCount == 5)
		{
			GiftObj[randomCount].itemsText.text = reward.m_BigHammerAward.ToString();
			items[randomCount].itemsText.text = reward.m_BigHammerAward.ToString();
		}
		else if (randomCount == 6)
		{
			GiftObj[randomCount].itemsText.text = reward.m_InfiniteStrength.ToString();
			items[randomCount].itemsText.text = reward.m_InfiniteStrength.ToString();
		}
	}

	public void CloseWindow()
	{
		// -1 marks that a random-gift ad was watched; from then on closing no longer increments
		// the count.
		if (GameRecord.User.ShowRandomAdCount != -1)
        {
            GameRecord.User.ShowRandomAdCount++;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }
		_chooseCount = 1;
		Close();
	}

	protected override void OnHide()
	{
		base.OnHide();
		if (_chooseCount == 1)
		{
			if (MainPanelControl.instance != null)
			{
				MainPanelControl.instance.ShowWindow();
			}
		}
	}

	public void GetReward()
	{
		AdShowCallback callback = new AdShowCallback();
        callback.onRewardSuccess = str => {
            _watched = true;
            GameRecord.User.ShowRandomAdCount = -1;
        };
        // Without a loaded video nothing happens and the callback is never handed to the ad
        // manager.
        if (AdManager.instance.HasVideo(RewardVideoSource.RandomReward.ToString()))
        {
            AdManager.instance.ShowAd(10, callback);
        }        
	}

	public void CloseReward()
	{		
		// Disabling the claim button first keeps a second tap from starting another coroutine and
		// granting twice.
		GetRewardObj.GetComponent<Button>().enabled = false;
		RewardTexiao.gameObject.SetActive(false);
		items[randomCount].itemsObj.SetActive(false);
		StartCoroutine(waitForReward());
	}

	private IEnumerator waitForReward()
	{
		rewardFly.gameObject.SetActive(true);
		Fly(rewardFly.gameObject, items[randomCount].transform.position, MainPanelControl.instance.StartImage.transform.position, false);
		// Waits slightly longer than the 0.8 s flight in Fly so the icon lands before the reward
		// is added.
		yield return new WaitForSeconds(0.9f);
		if (randomCount == 0)
		{
			CurrencyManager.instance.AddSilver(reward.m_GoldAward, CurrencyType.RANDOMGIFT);
		}
		else if (randomCount == 1)
		{
			GameRecord.User.itemChuiziCount += reward.m_ChuiZiAward;
		}
		else if (randomCount == 2)
		{
			GameRecord.User.itemZhaDanCount += reward.m_ZhaDanAward;
		}
		else if (randomCount == 3)
		{
			GameRecord.User.itemCaihongCount += reward.m_CaiHongAward;
		}
		else if (randomCount == 4)
		{
			GameRecord.User.itemZhaYaoCount += reward.m_ZhaYaoAward;

		}
		else if (randomCount == 5)
		{
			GameRecord.User.itemBigHammerCount += reward.m_BigHammerAward;

		}
		else if (randomCount == 6)
		{
			Stamina.instance.IncreaseStamina(reward.m_InfiniteStrength, IncreaseStaminaSource.RandomGift);
		}
		TSingleton<GameRecord>.Singleton.SaveUser(true);
		NativeTools.instance.TakeSuperGift(System.DateTime.Now.Hour);
		// Closes without setting _chooseCount, so OnHide does not reopen the main panel on this
		// path.
		Close();	
	}

	private void Fly(GameObject obj, Vector3 from, Vector3 to, bool isEffect)
	{
		// The two middle Bezier control points sit Constants.gapoffest below the start, one under
		// each end, bending the path downward on its way to the target; easeInQuad makes the
		// motion start slowly.
		Vector3 vector = new Vector3(to.x, from.y - Constants.gapoffest, 0f);
		Vector3 vector2 = new Vector3(from.x, from.y - Constants.gapoffest, 0f);
		Vector3[] pts = new Vector3[]
		{
			from,
			vector,
			vector2,
			to
		};
		LTBezierPath lTBezierPath = new LTBezierPath(pts);
		float time = 0.8f;
		LeanTween.move(obj, lTBezierPath.pts, time).setEase(LeanTweenType.easeInQuad).setOnComplete(delegate
		{
			// Pooled effects go back to the pool; plain objects, such as rewardFly here, are only
			// deactivated.
			if (isEffect)
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(obj, PREFAB_TYPE.EFFECT);
			}
			else
			{
				obj.SetActive(false);
			}
		});
	}
}
