/*
 * One input window serves both to name the dog and to redeem a gift code, and isShowGift chooses
 * between the two. OnShow always resets the window to naming mode. It also stores an optional
 * callback that OnClose runs.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;

public class UIComeUpDogName : BaseWindow
{
    public InputField nameInput;
    public Text notText;
    System.Action _onPlayEnd;
    public Text titleText;

    bool isShowGift = false;
    public void OnClickOK()
    {
        if (isShowGift)
        {
            string giftCode = nameInput.text.Trim();
            UseGiftCodeRequest req = new UseGiftCodeRequest(giftCode);
            req.Send();
            this.Close();
        }
        else
        {
            // Length is counted in bytes of the default encoding, not in characters, so a
            // multi-byte character counts more than once. An empty or too long name clears the
            // field and shows the 1 - 10 hint.
            byte[] byte_num = System.Text.Encoding.Default.GetBytes(nameInput.text);
            if (byte_num.Length > 0 && byte_num.Length < 11)
            {
                PlayerData.instance.DogName = nameInput.text;
                this.Close();
            }
            else
            {
                nameInput.text = string.Empty;
                notText.text = "1 - 10 Char";
            }
        }
    }

    protected override void OnShow(params object[] param)
    {
        nameInput.text = string.Empty;
        titleText.text = "Dog Name";
        isShowGift = false;
        if (param.Length > 0)
        {
            _onPlayEnd = (System.Action)param[0];
        }
    }

    protected override void OnClose()
    {
        base.OnClose();
        if(_onPlayEnd != null)
        {
            _onPlayEnd();
        }
    }
}
