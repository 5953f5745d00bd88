/*
 * Runs the piggy-bank gift window, where a bar shows saved money toward a cap read from the goods
 * row for the user's current price level, and a paid purchase pays that money out as silver.
 * OnCreated sets the labels and the starting fill from PreviousMoney, and on first open it adds
 * the row's starting amount once. If PiggyGoldNum has moved on, it arms an animation. Update
 * drives a countdown and, after WhenAnimEnd, animates the bar up to PiggyGoldNum. Half the cap
 * enables buying; the full cap swaps the bar for the description.
 */
using System;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPiggyGift : BaseWindow
{
	public Button buyButton;

	public Sprite enableImage;

	public Image buyButtonImage;

	public Outline buyPriceOutLine;

	public Gradient buyPriceGradient;

	public GameObject description;

	public GameObject progressBar;

	public Text buyPrice;

	private int maxMoney;

	private int startMoney;
	
	private bool isOnShow;

	[HideInInspector]
	public int chooseCount = 0;

	private int currentMoney;

	public Image mSlider;

	public Button popInfoPanelButton;

	public Button getIt;

	public Button closeButton;

	public GameObject mBgPanel;

	public GameObject mNoticePanel;

	private float slideSpeed = 1f;

	public int money;

	public GameObject middleRightIcon;

	public GameObject endRightIcon;

	public Text countDownText;

	public Text savedMoney;

	public Text middleMoney;

	public Text endMoney;

	private bool upSlider;

	private float sliderValue;

	private bool animEnd;

	[HideInInspector]
	public int goodsId;

	private void BindBuyPiggyEvent()
	{
		buyButton.onClick.AddListener(delegate
		{
			TableGoods giftGoods = TSingleton<TableDB>.Singleton.GoodsTable[GameRecord.User.PiggyCurrentPriceLevel];
			IAPManager.instance.BuyProductID(giftGoods.m_IAPId.ToString(), delegate(IAPItem iap)
			{
				Debug.Log("购买成功");
				CurrencyManager.instance.AddSilver(GameRecord.User.PiggyGoldNum, CurrencyType.PIGGYGIFT);
				TSingleton<GoodsManager>.Singleton.TiShiType = 2;
				TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice, null, true);
				GameRecord.User.GoldPayCount += giftGoods.m_Price;
				MainPanelControl.instance.ClosePiggyGift();
				GameRecord.User.GiftIsOpenTime = DateTime.Now.ToString();
				TSingleton<GameRecord>.Singleton.SaveUser(true);
				CloseWindow();
				Dictionary<StatEventParam, string> dictionary = new Dictionary<StatEventParam, string>();
				dictionary[StatEventParam.Item_Id] = giftGoods.m_IAPId.ToString();
				StatManager.instance.Event(StatEvent.BuyPiggyGift, dictionary);
				// Advances to the next price level, capped at 3023; giftGoods was read at click
				// time, so the stats above report the level actually bought.
				GameRecord.User.PiggyCurrentPriceLevel = Mathf.Min(3023, (GameRecord.User.PiggyCurrentPriceLevel += 1));
				TSingleton<GameRecord>.Singleton.SaveUser(true);
			}, delegate
			{
				Debug.Log("购买失败");
			});
		});
	}

	protected override void OnCreated()
	{
		Debug.Log("创建存钱罐");
		base.OnCreated();
		goodsId = 3021;
		TableGoods tableGoods = TSingleton<TableDB>.Singleton.GoodsTable[GameRecord.User.PiggyCurrentPriceLevel];
		startMoney = tableGoods.m_Send;
		maxMoney = tableGoods.m_Count;
		BindBuyPiggyEvent();
		popInfoPanelButton.onClick.AddListener(OpenInfoPanel);
		getIt.onClick.AddListener(CloseInfoPanel);
		closeButton.onClick.AddListener(CloseWindow);
		buyPrice.text = "Buy <color=#FBFF00FF>$</color>" + tableGoods.m_Price;
		endMoney.text = maxMoney.ToString();
		middleMoney.text = (maxMoney / 2).ToString();
		currentMoney = GameRecord.User.PreviousMoney;
		savedMoney.text = "$" + currentMoney.ToString();
		// Image.fillAmount is clamped to 0..1, so money above the cap shows a full bar; for
		// example PreviousMoney 300 and m_Count 1000 give 0.3, which leaves the buy button
		// unchanged here.
		mSlider.fillAmount = (float)currentMoney / (float)maxMoney;
		if (mSlider.fillAmount >= 0.5f)
		{
			middleRightIcon.SetActive(true);
			ChangeButtonStatus();
			buyButton.interactable = true;
			if (mSlider.fillAmount >= 1f)
			{
				endRightIcon.SetActive(true);
				ChangeUpSlider();
			}
		}
		// Adds the row's m_Send once per user; the flag is cleared and saved right away so later
		// windows do not add it again.
		if (GameRecord.User.IsFirstOpenPiggy)
		{
			GameRecord.User.PiggyGoldNum += startMoney;
			GameRecord.User.IsFirstOpenPiggy = false;
			TSingleton<GameRecord>.Singleton.SaveUser(true);
		}
		// A difference between the shown and saved amounts arms the bar animation, which only
		// starts once WhenAnimEnd sets animEnd.
		if (currentMoney != GameRecord.User.PiggyGoldNum)
		{
			sliderValue = (float)GameRecord.User.PiggyGoldNum / (float)maxMoney;
			upSlider = true;
		}
	}

	protected override void OnShow(object[] param)
	{
		base.OnShow(param);
		isOnShow = true;
		Dictionary<StatEventParam, string> props = new Dictionary<StatEventParam, string>();
		props[StatEventParam.Item_Id] = GameRecord.User.PiggyCurrentPriceLevel.ToString();
		StatManager.instance.Event(StatEvent.OpenPiggyGift, props);
	}
	
	void Update()
	{
		ShowCountDownTime();
		UpdateProgressBar();
	}
	
	protected override void OnHide()
	{
		base.OnHide();
		if (chooseCount == 1)
		{
			if (MainPanelControl.instance != null)
			{
				MainPanelControl.instance.ShowWindow();
			}
		}
	}

	private void ChangeButtonStatus()
	{
		buyButtonImage.sprite = enableImage;
		buyButton.interactable = true;
		buyPriceGradient.enabled = true;
		buyPriceOutLine.enabled = true;
	}

	private void ChangeUpSlider()
	{
		progressBar.SetActive(false);
		description.SetActive(true);
	}

	private void OpenInfoPanel()
	{
		mNoticePanel.SetActive(true);
		mBgPanel.SetActive(false);
	}

	private void CloseInfoPanel()
	{
		mNoticePanel.SetActive(false);
		mBgPanel.SetActive(true);
	}

	public void WhenAnimEnd()
	{
		animEnd = true;
	}

	private void ShowCountDownTime()
	{
		if (isOnShow)
		{
			if (string.IsNullOrEmpty(GameRecord.User.PiggyEndTime))
			{
				return;
			}
			TimeSpan timeSpan = DateTime.Parse(GameRecord.User.PiggyEndTime) - DateTime.Now;
		    // A day or more left shows the fixed text "2 Days"; below that, hours come from
		    // truncated TotalHours, so 5 h 3 min 9 s gives "05:03:09".
		    if (timeSpan.TotalDays >= 1)
		    {
		        countDownText.text = "2 Days";
		    }
		    else
		    {
		        countDownText.text = ((int) timeSpan.TotalHours).ToString().PadLeft(2, '0') + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
            }			
		}
	}

	private void UpdateProgressBar()
	{
		if (upSlider && animEnd)
		{
			// Each frame the fill closes the fraction deltaTime * slideSpeed of the remaining gap;
			// for example, going from 0.3 toward 0.6 at deltaTime 0.02 moves it by 0.006, so it
			// slows as it nears the target.
			mSlider.fillAmount = Mathf.Lerp(mSlider.fillAmount, sliderValue, Time.deltaTime * slideSpeed);
			if (currentMoney < GameRecord.User.PiggyGoldNum)
			{
				// The money label climbs 10 per frame, clamped to PiggyGoldNum, independent of the
				// bar's pace.
				currentMoney += 10;
				if (currentMoney > GameRecord.User.PiggyGoldNum)
				{
					currentMoney = GameRecord.User.PiggyGoldNum;
				}
				savedMoney.text = "$" + currentMoney.ToString();
			}
			// Finishes when the gap is under 0.01, which holds at once if the target is below the
			// current fill; it snaps both values, stores PreviousMoney so the next window starts
			// from here, and disarms until the next change.
			if (sliderValue - mSlider.fillAmount < 0.01f)
			{
				mSlider.fillAmount = sliderValue;
				currentMoney = GameRecord.User.PiggyGoldNum;
				savedMoney.text = "$" + currentMoney.ToString();
				GameRecord.User.PreviousMoney = currentMoney;
				TSingleton<GameRecord>.Singleton.SaveUser(true);
				TagRightSymbol();
				animEnd = false;
				upSlider = false;
			}
		}
	}

	private void TagRightSymbol()
	{
		if (mSlider.fillAmount >= 0.5f && !middleRightIcon.activeSelf)
		{
			middleRightIcon.SetActive(true);
			ChangeButtonStatus();
		}
		// Exact equality works because the snap above sets fillAmount to sliderValue, which the
		// Image clamps to 1 once the cap is reached.
		if (mSlider.fillAmount == 1f && !endRightIcon.activeSelf)
		{
			endRightIcon.SetActive(true);
			ChangeUpSlider();
		}
	}

	private void CloseWindow()
	{
		isOnShow = false;
		// chooseCount 1 tells OnHide to reopen the main panel; isOnShow false stops the countdown
		// from updating.
		chooseCount = 1;
		Close();
	}
}
