/*
 * Letter window. OnShow resets the layout, then, depending on how many parameters it receives,
 * fills the text from a dialog table row, switches the picture and sender layout by index and
 * stores a callback. OKBtn closes the window and runs that callback.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIStoryLetter : BaseWindow
{
    Action onEnd;
    public Text ContentText;
    public Image[] Pictures;
    public Text Address;
    public Text Name;
    int picIndex;
    string defaultName;

    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        Reset();
        if (param.Length > 0)
            ContentText.text = TSingleton<TableDB>.Singleton.CharactersDialogTable[(int)param[0]].m_Content;
        if (param.Length > 1)
        {
            picIndex = (int)param[1];
            // Index 1 switches to the second picture with a fixed name, and index 2 hides the
            // picture block and blanks the address and name. Any other value keeps the layout set
            // by Reset.
            switch (picIndex)
            {
                case 1:
                    Pictures[0].enabled = false;
                    Pictures[1].enabled = true;
                    Name.text = "Fabio";
                    break;
                case 2:
                    Pictures[0].transform.parent.parent.gameObject.SetActive(false);
                    Address.text = string.Empty;
                    Name.text = string.Empty;
                    break;
            }
        }
        if (param.Length > 2)
        {
            onEnd = (Action)param[2];
        }
    }

    public void OKBtn()
    {
        Close();
        if (onEnd != null)
        {
            onEnd();
        }
    }

    void Reset()
    {
        Pictures[0].transform.parent.parent.gameObject.SetActive(true);
        Pictures[0].enabled = true;
        Pictures[1].enabled = false;
        // The first call records the name set in the scene, so later shows can restore it after
        // case 1 or 2 has changed it.
        if (defaultName == null)
            defaultName = Name.text;
        else
            Name.text = defaultName;
        Address.text = "To My Best Friend Maria";
        onEnd = null;
    }
}
