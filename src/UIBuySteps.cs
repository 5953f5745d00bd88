/*
 * Runs the window shown when a match runs out of moves or a bomb blows up. It offers five more
 * moves for silver, or else records the failure and opens a follow-up window. OnShow resets state
 * for each showing, reads the optional flags, fills the target rows through Target, and sets the
 * price from StepTable[stepId]. That price may be swapped for a one-time discount, or for zero in
 * guide mode. BuyStep charges _buyPrice, follows the table's m_NextId chain and gives five moves
 * back to the grid; when silver runs short, _chooseCount tells OnHide which window comes next.
 * GameOver updates the fail and pass streaks and adjusts PlayerAbility by how far the targets got.
 */
using System;
using System.Collections.Generic;
using ClientCore;
using ClientCore.MatchGame;
using DG.Tweening;
using Loxodon.Framework.Contexts;
using SharpCore.Messaging;
using UnityEngine;
using UnityEngine.UI;

public class UIBuySteps : BaseWindow
{
    public Text[] reqCurTexts;

    public Text[] reqTarTexts;

    public Image[] reqImages;

    public Image[] completeImages;

    public Sprite[] completeSprite;

    public GameObject itemsObj;

    public Image itemsImage;

    public Image jiahaoImage;

    public Text stepPrice;

    public GameObject machineTips;

    public Image machineImage;

    public Sprite[] machineSprite;

    public GameObject videoButton;

    public Text goldCount;

    public Text TitleText;

    public GameObject saleOffGameObject;

    public Animator saleOffImageAnimator;

    /// <summary>
    /// Sum of the remaining amounts of unfinished targets, rebuilt by Target; OnShow offers the
    /// discount only when it is 5 or less.
    /// </summary>
    private int leftAllNum;

    public Text saleText;

    public GameObject AddBombImage;

    public Text CountDownText;

    /// <summary>
    /// Seconds shown in CountDownText; Update lowers it once per second down to 0, and OnShow
    /// resets it to 9.
    /// </summary>
    private int countDownTime = 9;

    /// <summary>
    /// Picks the follow-up in OnHide: 1 restarts the level or closes the game, 2 opens the shop, 3
    /// opens BuyBomb, and 0 opens nothing.
    /// </summary>
    private int _chooseCount;

    /// <summary>
    /// OnHide disposes this and sets it to null, which is how OnShow knows to subscribe again.
    /// </summary>
    private IDisposable _goldChangeEvent;

    private bool isDigitalBomb;

    /// <summary>
    /// StepTable row that gives the current price and bonus item; OnShow does not reset it, so the
    /// next row stays in use on later showings.
    /// </summary>
    private int stepId = 1;

    private bool _isFromGuide;

    /// <summary>
    /// Set by a discounted purchase; the next OnShow then hides the sale badge and returns to the
    /// table price.
    /// </summary>
    private bool _buyStepInSale;

    /// <summary>
    /// True while the discounted price applies; it also stops OnShow from overwriting _buyPrice and
    /// stepPrice with the table price.
    /// </summary>
    private bool _isFromSaleOff;

    /// <summary>
    /// Makes BuyStep ignore clicks while a price tween is still counting.
    /// </summary>
    private bool _isPlayingPriceAni;

    private bool isShowMachineTips = true;

    private float _updateMachineTime;

    private float _checkcountDown;

    /// <summary>
    /// Normally true; BuyStepEx clears it, so a purchase leaves the window open and a shortfall
    /// goes to CloseEx instead of the shop.
    /// </summary>
    private bool WhetherClose = true;

    /// <summary>
    /// Silver charged by BuyStep: the table price, the discount price, or 0 in guide mode.
    /// </summary>
    private int _buyPrice;

    /// <summary>
    /// Purchases made by this window instance, sent as the value of the InLevel stat event.
    /// </summary>
    private int buyCount;

    protected override void OnCreated()
	{
		base.OnCreated();
		saleOffGameObject.SetActive(value: false);
		_goldChangeEvent = Messenger.Default.Subscribe<UserSetting>("ChangeGold", OnGoldChanged);
	}

    private void OnGoldChanged(UserSetting userSetting)
    {
        goldCount.text = CurrencyManager.instance.Silver.ToString();
        // Six or more digits (e.g. 100000) switch to the smaller font so the number fits; the
        // parameter is never read, so OnShow can pass null.
        if (CurrencyManager.instance.Silver.ToString().Length >= 6)
        {
            goldCount.fontSize = 45;
        }
        else
        {
            goldCount.fontSize = 58;
        }
    }

    protected override void OnInited()
    {
        base.OnInited();
        goldCount.text = CurrencyManager.instance.Silver.ToString();
        if (CurrencyManager.instance.Silver.ToString().Length >= 6)
        {
            goldCount.fontSize = 45;
        }
        else
        {
            goldCount.fontSize = 58;
        }
    }

    protected override void OnShow(params object[] param)
	{
		// A gold change while the window was hidden went unseen, so after subscribing again the
		// display is refreshed at once.
		if (_goldChangeEvent == null)
		{
			_goldChangeEvent = Messenger.Default.Subscribe<UserSetting>("ChangeGold", OnGoldChanged);
			OnGoldChanged(null);
		}
		// Only state for this showing is reset here; stepId, buyCount and the sale flags carry
		// over.
		_chooseCount = 0;
		isDigitalBomb = false;
		jiahaoImage.gameObject.SetActive(value: false);
		_isFromGuide = false;
		countDownTime = 9;
		WhetherClose = true;
		if (_buyStepInSale)
		{
			saleOffGameObject.SetActive(value: false);
			_isFromSaleOff = false;
		}
		// param[0] must be a bool and sets bomb mode; a second element of any value turns on guide
		// mode.
		if (param != null)
		{
			if (param.Length != 0)
			{
				isDigitalBomb = (bool)param[0];
			}
			if (param.Length > 1)
			{
				_isFromGuide = true;
			}
		}
		if (isDigitalBomb)
		{
			TitleText.text = "The bomb blew up";
			TitleText.fontSize = 42;
			AddBombImage.SetActive(value: true);
			jiahaoImage.gameObject.SetActive(value: true);
		}
		else
		{
			TitleText.text = "Out Of Moves";
			TitleText.fontSize = 48;
			AddBombImage.SetActive(value: false);
			jiahaoImage.gameObject.SetActive(value: false);
		}
		// All slots are hidden first, and Target turns back on one slot for each target it fills.
		for (int i = 0; i < reqImages.Length; i++)
		{
			reqImages[i].gameObject.SetActive(value: false);
		}
		// Must run before the discount check, because it computes leftAllNum.
		Target();
		int num = 0;
		// While an earlier discount is still in effect, the discounted price text stays and num
		// remains 0.
		if (!_isFromSaleOff)
		{
			num = TSingleton<TableDB>.Singleton.StepTable[stepId].m_PriceCount;
			_buyPrice = num;
			stepPrice.text = num.ToString();
			itemsObj.gameObject.SetActive(value: false);
		}
		// The one-time discount needs all of these: never shown before, at least two total
		// failures, 5 or fewer units left, and under 5000 silver. The flag is saved at once, so
		// the offer is never repeated.
		if (!GameRecord.User.hasShowBuyFiveStepOff && GameRecord.User.totalFailedCount >= 2 && leftAllNum <= 5 && CurrencyManager.instance.Silver < 5000)
		{
			int num2 = 0;
			int num3 = 0;
			int num4 = TSingleton<TableDB>.Singleton.BuyStepPrice.RowCount();
			// Rows 1 to RowCount are scanned, and a row matches when minPrice < silver <=
			// maxPrice; the last match wins. Example: 3000 silver with a row of min 2000 and max
			// 4000 takes that row's percent and price. With no match, both values stay 0.
			for (int j = 1; j <= num4; j++)
			{
				if (CurrencyManager.instance.Silver <= TSingleton<TableDB>.Singleton.BuyStepPrice[j].maxPrice && CurrencyManager.instance.Silver > TSingleton<TableDB>.Singleton.BuyStepPrice[j].minPrice)
				{
					num3 = TSingleton<TableDB>.Singleton.BuyStepPrice[j].saleOffPercent;
					num2 = TSingleton<TableDB>.Singleton.BuyStepPrice[j].saleOffPrice;
				}
			}
			GameRecord.User.hasShowBuyFiveStepOff = true;
			TSingleton<GameRecord>.Singleton.SaveUser(true);
			_isFromSaleOff = true;
			saleText.text = num3 + "%";
			_buyPrice = num2;
			StatManager.instance.Event(StatEvent.ShowAddStepSaleOff);
			_isPlayingPriceAni = true;
			// The badge appears after 0.5 s; after a 0.75 s delay the price counts from the table
			// price to the sale price over 0.7 s, and buying is blocked until it ends.
			LeanTween.delayedCall(0.5f, (Action)delegate
			{
				saleOffGameObject.SetActive(value: true);
			});
			LeanTween.value(stepPrice.gameObject, num, num2, 0.7f).setEase(LeanTweenType.easeInOutSine).setOnUpdate(delegate(float val)
			{
				stepPrice.text = ((int)val).ToString();
			})
				.setOnComplete((Action)delegate
				{
					_isPlayingPriceAni = false;
				})
				.delay = 0.75f;
		}
		// The text "NULL" in m_ItemsName means the row has no bonus item; bomb mode never shows
		// one.
		if (TSingleton<TableDB>.Singleton.StepTable[stepId].m_ItemsName != "NULL" && !isDigitalBomb)
		{
			itemsObj.gameObject.SetActive(value: true);
			itemsImage.sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(TSingleton<TableDB>.Singleton.StepTable[stepId].m_ItemsImage);
			jiahaoImage.gameObject.SetActive(value: true);
		}
		isShowMachineTips = true;
		// Guide mode makes the purchase free and counts the shown price down to 0 after a 1 s
		// delay.
		if (_isFromGuide)
		{
			_buyPrice = 0;
			_isPlayingPriceAni = true;
			GuideManager.instance.SetGuide(101);
			GuideManager.instance.ShowGuide();
			LeanTween.value(stepPrice.gameObject, num, 0f, 0.7f).setEase(LeanTweenType.easeInOutSine).setOnUpdate(delegate(float val)
			{
				stepPrice.text = ((int)val).ToString();
			})
				.setOnComplete((Action)delegate
				{
					_isPlayingPriceAni = false;
				})
				.delay = 1f;
		}
	}

    private void Update()
    {
        if (!visible)
        {
            return;
        }
        // Counts whole seconds of frame time; when countDownTime reaches 0 the text stays at 0.
        // Example: about nine seconds after showing it reads 0.
        _checkcountDown += Time.deltaTime;
        if (_checkcountDown >= 1f && countDownTime > 0)
        {
            _checkcountDown = 0f;
            countDownTime--;
            CountDownText.text = countDownTime.ToString();
        }
        _updateMachineTime += Time.deltaTime;
        // Runs once per showing, 0.8 s after the timer starts, because isShowMachineTips is
        // cleared here.
        if (!(_updateMachineTime >= 0.8f) || !isShowMachineTips)
        {
            return;
        }
        isShowMachineTips = false;
        _updateMachineTime = 0f;
        if (GameRecord.User.IsOpenMachine && PlayerData.instance.ContinuousPassLevels > 0)
        {
            machineTips.gameObject.SetActive(value: true);
            // Sprite index is ContinuousPassLevels - 1, kept within 0 to 2: one pass gives 0, two
            // give 1, and three or more give 2.
            machineImage.sprite = machineSprite[Mathf.Min(2, Mathf.Max(0, PlayerData.instance.ContinuousPassLevels - 1))];
        }
    }

    public void BuyStep()
    {
        if (_isPlayingPriceAni)
        {
            return;
        }
        // The bonus item is placed before stepId advances, so it comes from the row that set this
        // price.
        if (CurrencyManager.instance.enoughSliver(_buyPrice))
        {
            if (_isFromSaleOff)
            {
                _buyStepInSale = true;
                StatManager.instance.Event(StatEvent.BuyAddStepSaleOff);
            }
            if (TSingleton<TableDB>.Singleton.StepTable[stepId].m_ItemsName != "NULL" && !isDigitalBomb)
            {
                CreateBomb(TSingleton<TableDB>.Singleton.StepTable[stepId].m_ItemsName);
            }
            GSoundManager.instance.music.Play();
            // Charges first, then moves to the next row, so the next purchase uses the next row's
            // price.
            CurrencyManager.instance.UseSilver(_buyPrice, CurrencyType.BUYSTEP);
            stepId = TSingleton<TableDB>.Singleton.StepTable[stepId].m_NextId;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            GridManager.Instance().targetManager.addStepCallback(5);
            GridManager.Instance().targetManager.haveBuyStep = true;
            GridManager.Instance().pieceControl.InitDropPieceInBuyStep();
            buyCount++;
            Dictionary<StatEventParam, string> dictionary = new Dictionary<StatEventParam, string>();
            dictionary.Add(StatEventParam.Level, TSingleton<TableDB>.Singleton.GoodsTable[1006].m_StatisticsId.ToString());
            StatManager.instance.Event(StatEvent.InLevel, dictionary, buyCount);
            GridManager.instance.levelStat.buy_five_moves++;
            // In bomb mode every cell of the 12 by 9 grid is checked, and each middle piece that
            // is a DigitalBomb named "digitalBomb" gets BuyHp.
            if (isDigitalBomb)
            {
                for (int i = 0; i < 12; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        ClientCore.MatchGame.Piece.DigitalBomb digitalBomb = GridManager.Instance().m_grids[i, j].middlePiece as ClientCore.MatchGame.Piece.DigitalBomb;
                        if (digitalBomb != null && digitalBomb.name == "digitalBomb")
                        {
                            digitalBomb.BuyHp();
                        }
                    }
                }
            }
            // When reached through BuyStepEx, the window stays open after a purchase.
            if (WhetherClose)
            {
                Close();
            }
        }
        else if (WhetherClose)
        {
            // Short of silver: OnHide will open the shop.
            _chooseCount = 2;
            Close();
        }
        else
        {
            // Through BuyStepEx, a shortfall ends the level instead of opening the shop.
            CloseEx();
        }
    }

    public void BuyStepEx()
    {
        WhetherClose = false;
        BuyStep();
    }

    private void CloseEx()
    {
        // Records the failure and then calls OnHide directly rather than Close. It picks BuyBomb
        // (3) on exactly the fourth failure in a row at level 4 or above, and restart (1)
        // otherwise.
        _chooseCount = 1;
        if (PlayerData.instance.ContinuousFailLevels == 4 && GameRecord.User.level >= 4)
        {
            _chooseCount = 3;
        }
        GameOver();
        OnHide();
    }

    private void CreateBomb(string name)
    {
        // With no normal pieces, no bonus item is placed.
        List<BasePiece> normalPieceList = GridManager.Instance().GetNormalPieceList();
        if (normalPieceList.Count > 0)
        {
            BasePiece random = normalPieceList[ToolsFunctions.GetRandom(0, normalPieceList.Count)];
            MakeSpecialPiece(random.x, random.y, name);
        }
    }

    private BasePiece MakeSpecialPiece(int x, int y, string name)
    {
        string pname = name;
        Grid grid = GridManager.Instance().m_grids[x, y];
        BasePiece piece = null;
        if (grid.getHighestPiece() != null)
        {
            piece = grid.getHighestPiece();
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(piece.m_piece, PREFAB_TYPE.PIECE);
            SpecialPiece.createSpecialPiece(new Vector2(x, y), null, pname);
            piece = grid.getHighestPiece();
        }
        return piece;
    }

    protected override void OnHide()
    {
        base.OnHide();
        if (_goldChangeEvent != null)
        {
            _goldChangeEvent.Dispose();
            _goldChangeEvent = null;
        }
        // 1 restarts the level when stamina allows and otherwise closes the game; 2 opens the shop
        // with the bomb flag, sets TiShiType to 3 and shows TiShiFanKui on the Notice layer.
        if (_chooseCount == 1)
        {
            if (Stamina.instance.enoughStamina)
            {
                TSingleton<UIManager>.Singleton.ShowWindow("StartLevel");
            }
            else
            {
                GamePanelControl.instance.CloseGame();
            }
        }
        else if (_chooseCount == 2)
        {
            TSingleton<UIManager>.Singleton.ShowWindow("Shop", new object[] { 2, isDigitalBomb, 1 });
            TSingleton<GoodsManager>.Singleton.TiShiType = 3;
            TSingleton<UIManager>.Singleton.ShowWindow("TiShiFanKui", null, UILayer.Notice);
        }
        else if (_chooseCount == 3)
        {
            // Level 4 or above picks 4. From level 24 the two item counts decide: more BigHammer
            // picks 4, more Chuizi picks 6, and a tie is a coin flip. Example: level 30 with 2
            // BigHammer and 5 Chuizi picks 6.
            if (GameRecord.User.level >= 4)
            {
                TSingleton<ItemManager>.Singleton.buybomb = 4;
            }
            if (GameRecord.User.level >= 24)
            {
                if (GameRecord.User.itemBigHammerCount > GameRecord.User.itemChuiziCount)
                {
                    TSingleton<ItemManager>.Singleton.buybomb = 4;
                }
                else if (GameRecord.User.itemBigHammerCount < GameRecord.User.itemChuiziCount)
                {
                    TSingleton<ItemManager>.Singleton.buybomb = 6;
                }
                else if (GameRecord.User.itemBigHammerCount == GameRecord.User.itemChuiziCount)
                {
                    float value = UnityEngine.Random.value;
                    if (value < 0.5f)
                    {
                        TSingleton<ItemManager>.Singleton.buybomb = 4;
                    }
                    else
                    {
                        TSingleton<ItemManager>.Singleton.buybomb = 6;
                    }
                }
            }
            TSingleton<UIManager>.Singleton.ShowWindow("BuyBomb", new object[] { 1 });
        }
    }

    public void CloseWindow()
    {
        _chooseCount = 1;
        _chooseCount = 3;
        GameOver();
        Close();
    }

    public void Target()
    {
        int num = 0;
        leftAllNum = 0;
        Dictionary<string, TargetNum>.Enumerator enumerator = GridManager.instance.targetManager.targetsDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (num >= reqCurTexts.Length)
            {
                continue;
            }
            reqImages[num].gameObject.SetActive(value: true);
            reqImages[num].sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(enumerator.Current.Key);
            // A finished target shows curVal/targetVal in green; an unfinished one shows its
            // remaining amount plus " left" in orange.
            if (enumerator.Current.Value.finish)
            {
                reqCurTexts[num].text = enumerator.Current.Value.curVal.ToString();
                completeImages[num].sprite = completeSprite[0];
                reqCurTexts[num].color = new Color(0.62352943f, 0.85882354f, 0.10980392f);
                reqCurTexts[num].GetComponent<Outline>().effectColor = new Color(0.2f, 0.5058824f, 0.105882354f);
                reqTarTexts[num].text = "/" + enumerator.Current.Value.targetVal;
            }
            else
            {
                reqCurTexts[num].text = enumerator.Current.Value.ToString();
                // The target's ToString text is parsed as an int. Example: targets with 3 and 2
                // left give leftAllNum 5, which still qualifies for the discount.
                leftAllNum += int.Parse(enumerator.Current.Value.ToString());
                completeImages[num].sprite = completeSprite[1];
                reqCurTexts[num].color = new Color(0.9647059f, 0.40784314f, 0.11372549f);
                reqCurTexts[num].GetComponent<Outline>().effectColor = new Color(0.6509804f, 0.13333334f, 0f);
                reqTarTexts[num].text = " left";
            }
            num++;
        }
    }

    private void GameOver()
    {
        GameRecord.User.stuckCount++;
        TSingleton<GoodsManager>.Singleton.isGameFail = true;
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        TableDifficultControl tableDifficultControl = TSingleton<TableDB>.Singleton.DifficultControl[GridManager.Instance().getLevelConfig().getIntLevelName()];
        GridManager gridManager = GridManager.Instance();
        PlayerData.instance.ContinuousFailLevels++;
        TSingleton<GameRecord>.Singleton.SaveUser(true);
        PlayerData.instance.ContinuousPassLevels = 0;
        StatManager.instance.StatLevel(GridManager.instance.levelStat, isWin: false);
        // PlayerAbility is unchanged until the fail streak passes m_difficult_n; after that, bomb
        // mode adds a flat 10 and a streak above DynamicChangeN1 adds twice m_difficult_s1.
        if (PlayerData.instance.ContinuousFailLevels <= tableDifficultControl.m_difficult_n)
        {
            return;
        }
        if (isDigitalBomb)
        {
            PlayerData.instance.PlayerAbility += 10;
            return;
        }
        if (PlayerData.instance.ContinuousFailLevels > GridManager.instance.DynamicChangeN1())
        {
            PlayerData.instance.PlayerAbility += tableDifficultControl.m_difficult_s1 * 2;
            return;
        }
        // Each of the first three targets scores s1 * 2 * (1 - progress). For "bear" the progress
        // is the share of ice cleared, (iceCount - icePiece.Count) / iceCount, and for others it
        // is curVal / targetVal; a single remaining unit scores 1. Example: s1 5 with 3 of 10 done
        // scores 5 * 2 * 0.7 = 7.
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        int num4 = tableDifficultControl.m_difficult_s1;
        int num5 = 0;
        Dictionary<string, TargetNum>.Enumerator enumerator = gridManager.targetManager.targetsDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (num5 == 0)
            {
                if (enumerator.Current.Key == "bear")
                {
                    if (gridManager.hiddenManager.icePiece.Count == 1)
                    {
                        num = 1;
                    }
                    else
                    {
                        num = (int)((float)num4 * 2f * (1f - (float)(gridManager.hiddenManager.iceCount - gridManager.hiddenManager.icePiece.Count) / (float)gridManager.hiddenManager.iceCount));
                    }
                }
                else if (enumerator.Current.Value.leftValue == 1)
                {
                    num = 1;
                }
                else
                {
                    num = (int)((float)num4 * 2f * (1f - (float)enumerator.Current.Value.curVal / (float)enumerator.Current.Value.targetVal));
                }
            }
            else if (num5 == 1)
            {
                if (enumerator.Current.Key == "bear")
                {
                    if (gridManager.hiddenManager.icePiece.Count == 1)
                    {
                        num2 = 1;
                    }
                    else
                    {
                        num2 = (int)((float)num4 * 2f * (1f - (float)(gridManager.hiddenManager.iceCount - gridManager.hiddenManager.icePiece.Count) / (float)gridManager.hiddenManager.iceCount));
                    }
                }
                else if (enumerator.Current.Value.leftValue == 1)
                {
                    num2 = 1;
                }
                else
                {
                    num2 = (int)((float)num4 * 2f * (1f - (float)enumerator.Current.Value.curVal / (float)enumerator.Current.Value.targetVal));
                }
            }
            else if (num5 == 2)
            {
                if (enumerator.Current.Key == "bear")
                {
                    if (gridManager.hiddenManager.icePiece.Count == 1)
                    {
                        num3 = 1;
                    }
                    else
                    {
                        num3 = (int)((float)num4 * 2f * (1f - (float)(gridManager.hiddenManager.iceCount - gridManager.hiddenManager.icePiece.Count) / (float)gridManager.hiddenManager.iceCount));
                    }
                }
                else if (enumerator.Current.Value.leftValue == 1)
                {
                    num3 = 1;
                }
                else
                {
                    num3 = (int)((float)num4 * 2f * (1f - (float)enumerator.Current.Value.curVal / (float)enumerator.Current.Value.targetVal));
                }
            }
            num5++;
        }
        // num5 counts every target, including those past the third, and the integer division
        // truncates. Example: scores 7 and 1 over two targets add 4.
        PlayerData.instance.PlayerAbility += (num + num2 + num3) / num5;
    }
}
