/*
 * Runs one text-entry window that either sets the player name or, in gift mode, sends a gift code.
 * The callback passed as param[0] runs on close.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIComeUpName : BaseWindow
{
    public InputField nameInput;

    public Text notText;

    private Action _onPlayEnd;

    public GameObject CloseButton;

    private bool isOpenClose;

    public Text titleText;

    public Text note;

    private bool isShowGift;

    public void OnClickOK()
	{
		if (isShowGift)
		{
			// The gift code is trimmed and sent with no length check, and the window closes right
			// away.
			string code = nameInput.text.Trim();
			new UseGiftCodeRequest(code).Send();
			Close();
			return;
		}
		// Length is counted in Encoding.Default bytes, so 1 to 10 bytes pass. Example: "Alexander"
		// is accepted; an empty entry clears the field and shows the hint.
		byte[] bytes = Encoding.Default.GetBytes(nameInput.text);
		if (bytes.Length != 0 && bytes.Length < 11)
		{
			PlayerData.instance.playerName = nameInput.text;
			StatManager.instance.FirstEvent(StatEvent.Naming);
			Close();
		}
		else
		{
			nameInput.text = string.Empty;
			notText.text = "1 - 10 Char";
		}
	}

    protected override void OnShow(params object[] param)
	{
		CloseButton.gameObject.SetActive(value: false);
		nameInput.text = string.Empty;
		notText.text = string.Empty;
		titleText.text = "Your Name";
		isShowGift = false;
		// With no params, the callback from an earlier showing stays; param[1] shows the close
		// button and param[2] switches to gift mode.
		if (param.Length == 0)
		{
			return;
		}
		_onPlayEnd = (Action)param[0];
		if (param.Length > 1)
		{
			isOpenClose = (bool)param[1];
			if (isOpenClose)
			{
				CloseButton.gameObject.SetActive(value: true);
			}
		}
		if (param.Length > 2)
		{
			isShowGift = (bool)param[2];
			if (isShowGift)
			{
				titleText.text = "Gift Code";
				note.gameObject.SetActive(value: false);
			}
			else
			{
				titleText.text = "Your Name";
				note.gameObject.SetActive(value: true);
			}
		}
	}

    protected override void OnClose()
	{
		base.OnClose();
		if (_onPlayEnd != null)
		{
			_onPlayEnd();
		}
	}
}
