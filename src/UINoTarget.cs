/*
 * Shows the level's targets with their progress in a popup and decides where the player goes when
 * it closes. OnShow fills the target slots and picks a mode. With a string parameter the window is
 * free, and hiding it re-enters scene 3 at the user's level. Without one, GameOver may offer
 * BuySteps when no steps remain, and hiding afterwards shows StartLevel or closes the game
 * depending on stamina.
 */
using ClientCore;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UINoTarget : BaseWindow {
	public Text TipText;
	public Text[] reqCurTexts;
	public Text[] reqTarTexts;
	public Image[] reqImages;
	public Image[] completeImages;
	public Sprite[] completeSprite;
	private int chooseCount = 0;

	/// <summary>
	/// True only when OnShow received a parameter; it makes GameOver skip the step check and makes
	/// OnHide re-enter the scene.
	/// </summary>
	private bool _free = false;

	protected override void OnShow(object[] param)
	{
		Target();
		_free = false;
		TipText.text = "There's no pink jelly in the screen!";
		if (param != null && param.Length > 0)
		{
			string str = param[0].ToString();
			TipText.text = str;
			_free = true;
		}
		chooseCount = 0;
	}

	public void GameOver()
	{
		if (!_free)
		{
			if (GridManager.Instance().targetManager.getStep() == 0)
			{
				TSingleton<UIManager>.Singleton.ShowWindow("BuySteps", new UnityEngine.Object[0], UILayer.Popup, null, false);
			}
		}
		chooseCount = 1;
		Close();
	}
	
	protected override void OnHide()
	{
		base.OnHide();
		if (_free)
		{
			TSingleton<Scene>.Singleton.EnterScene(3, GameRecord.User.level);
		}
		else
		{
			// chooseCount is 1 only after GameOver and is reset to 0 on every OnShow.
			if (chooseCount == 1)
			{
				if (Stamina.instance.enoughStamina)
				{
					TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", null, UILayer.Popup, null, true);
				}
				else
				{
					GamePanelControl.instance.CloseGame();
				}
			}
		}
	}

	private void Target()
	{
		int indexId = 0;
		//把关卡目标添加进来	
		var enumerator = GridManager.instance.targetManager.targetsDic.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// Targets beyond the number of text slots are skipped, so reqImages and completeImages
			// need at least as many entries as reqCurTexts; slots past the target count are not
			// touched here.
			if (indexId < reqCurTexts.Length)
			{
				reqImages[indexId].gameObject.SetActive(true);
				reqImages[indexId].sprite = TSingleton<RTexture>.Singleton.LoadObjSprite(enumerator.Current.Key);
				if (enumerator.Current.Value.finish)
				{
					reqCurTexts[indexId].text = enumerator.Current.Value.curVal.ToString();
					completeImages[indexId].sprite = completeSprite[0];
					// Finished targets show their current value over the target in green tones;
					// unfinished ones use orange tones and the word " left".
					reqCurTexts[indexId].color = new Color(159/255f, 219/255f,28/255f);
					reqCurTexts[indexId].GetComponent<Outline>().effectColor = new Color(51/255f,129/255f,27/255f);

					reqTarTexts[indexId].text = "/" + enumerator.Current.Value.targetVal;
				}
				else
				{
					reqCurTexts[indexId].text = enumerator.Current.Value.ToString();
					completeImages[indexId].sprite = completeSprite[1];
					reqCurTexts[indexId].color = new Color(246/255f, 104/255f, 29 / 255f);
					reqCurTexts[indexId].GetComponent<Outline>().effectColor = new Color(166/255f,34/255f, 0 / 255f);
					reqTarTexts[indexId].text = " left";
				}
				indexId++;
			}
		}
	}
}
