/*
 * Bubble window that follows a world anchor on screen each frame and sizes its width to its text.
 * Text that fits uses preferred width. Longer text gets a width ending at the space nearest the
 * overflow point.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialogBubble : BaseWindow
{
    public Text bgText;
    public Text showText;
    public ContentSizeFitter SizeFitter;
    public float contentWidth = 480;
    RectTransform rectTran;
    private Vector3 screenPos;
    Transform DialogBubblePos;
    private Camera mainCamera;
    bool isShow = false;
    string newstr;
    int showLogPlayerID = 1;
    protected override void OnCreated()
    {
        base.OnCreated();
        lockCamera = false;
        rectTran = transform.GetComponent<RectTransform>();
        mainCamera = GameObject.FindGameObjectWithTag("SceneCamera").GetComponent<Camera>();
    }

    /// <summary>
    /// Resets the fit mode and width before measuring, so the previous message's sizing does not
    /// carry over. Nothing is shown unless at least three parameters arrive; param[0] must be a
    /// boxed int.
    /// </summary>
    protected override void OnShow(params object[] param)
    {
        base.OnShow(param);
        this.SizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        rectTran.sizeDelta = new Vector2(this.contentWidth, rectTran.sizeDelta.y);
        if (param.Length >= 3)
        {
            this.DialogBubblePos = (Transform)param[2];
            SetBubblePos();
            ShowMes((int)param[0], param[1].ToString());
        }
    }

    void Update()
    {
        SetBubblePos();
    }

    void SetBubblePos()
    {
        if (DialogBubblePos != null && mainCamera != null)
        {
            screenPos = mainCamera.WorldToScreenPoint(DialogBubblePos.position);
            // Converts screen pixels to canvas units by dividing by the UI scale factor, then
            // shifts 50 units right. For example, screen x 540 at scale 1.5 becomes 410.
            rectTran.anchoredPosition = new Vector2(screenPos.x * 1f / ClientCore.UIManager.instance.scaleFactor + 50, screenPos.y * 1f / ClientCore.UIManager.instance.scaleFactor);
        }

    }

    void ShowMes(int ActorId, string str)
    {
        isShow = true;
        showLogPlayerID = ActorId;
        bgText.gameObject.SetActive(true);
        UpdateContent(str, out newstr);
        bgText.text = newstr;
        showText.text = newstr;
    }

    private void UpdateContent(string str, out string newstr)
    {
        // Substitutes the player's name for the "PlayerName" placeholder before measuring, so the
        // width reflects the final text.
        newstr = str.Replace("PlayerName", PlayerData.instance.playerName);

        this.contentWidth = this.rectTran.sizeDelta.x;
        Font font = this.bgText.font;
        CharacterInfo ch = new CharacterInfo();
        int lenth = 0;
        // Makes sure the glyphs are in the font texture, so GetCharacterInfo returns valid
        // advances for this size and style.
        font.RequestCharactersInTexture(newstr, this.bgText.fontSize, this.bgText.fontStyle);
        char[] chArray = newstr.ToCharArray();
        for (var i = 0; i < chArray.Length; i++)
        {
            char ss = chArray[i];
            font.GetCharacterInfo(ss, out ch, this.bgText.fontSize);
            lenth += ch.advance;
        }

        int index = 0;
        // The text's total advance width is compared with the current rect width. If it fits, the
        // ContentSizeFitter takes over horizontally.
        if (lenth <= this.contentWidth)
        {
            this.SizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        else {
            lenth = 0;
            //当前算出最佳的X坐标轴应该改变的位置
            for (var i = 0; i < chArray.Length; i++)
            {
                char ss = chArray[i];
                font.GetCharacterInfo(ss, out ch, this.bgText.fontSize);
                lenth += ch.advance;
                if (lenth >= this.contentWidth)
                {
                    int I = 1;
                    int II = -1;
                    while (i + I < chArray.Length && chArray[(i + I)] != ' ')
                    {
                        I += 1;
                    }
                    while (i + II >= 0 && chArray[(i + II)] != ' ')
                    {
                        II -= 1;
                    }
                    if (I < -1 * II)
                    {
                        index = i + I;
                    }
                    else {
                        index = i + II;
                    }

                    if (index <= chArray.Length)
                    {
                        int lenth2 = 0;
                        for (var j = 0; j < index; j++)
                        {
                            char ss2 = chArray[j];
                            font.GetCharacterInfo(ss2, out ch, this.bgText.fontSize);
                            lenth2 += ch.advance;
                        }
                        // The width becomes the advance sum of the characters before the chosen
                        // break, plus 4 units.
                        this.rectTran.sizeDelta = new Vector2(lenth2 + 4, rectTran.sizeDelta.y);
                    }

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns the bubble to unconstrained fit and a width of 250 units.
    /// </summary>
    public void ResetBubble()
    {
        this.SizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        rectTran.sizeDelta = new Vector2(250, rectTran.sizeDelta.y);
    }
}
