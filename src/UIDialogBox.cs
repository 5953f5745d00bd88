/*
 * Plays a scripted conversation from the characters dialog table. OnShow takes a pipe-separated
 * list of row ids, an optional end callback and an optional story name, and fills dialogContent
 * with the rows. For each line, the speaking 3D actor is animated, a task tip may be shown, the
 * portrait slots are set up and the text is typed by a DOTween tween. ContinueClick either
 * completes the typing or moves playIndex on. After the last line, close hides the box, resets
 * per-conversation flags and calls the end callback.
 */
using DG.Tweening;
using ClientCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using UnityEngine.Events;

public class UIDialogBox : BaseWindow
{
    /// <summary>
    /// Seconds per character, so a 100-character line types in 100 × 0.008 = 0.8 seconds.
    /// </summary>
    public float DialogSpeed = 0.008f;
    public Image PicLeft;
    public Image PicRight;
    public Text NameLeft;
    public Text NameRight;
    public Text DialogContent;
    public DialogItem[] items;
    public GameObject SkipDialogBtn;
    public GameObject ContinueBtn;


    bool isSkip;
    /// <summary>
    /// Per slot, whether its entry animation has already played in this conversation; close resets
    /// all four.
    /// </summary>
    bool[] FirstEntry = new bool[4];
    List<TableCharactersDialog> dialogContent = new List<TableCharactersDialog>();

    System.Action _onPlayEnd;
    /// <summary>
    /// SetTaskTips searches this text for Story, HotDogs or Party to choose which story table names
    /// the tip.
    /// </summary>
    public StringBuilder storyName = new StringBuilder();
    GameObject Actor;
    string animInt;
    bool isShowTaskTips;
    /// <summary>
    /// Index of the line on screen. A value equal to dialogContent.Count means the conversation is
    /// past its last line.
    /// </summary>
    int playIndex;
    [HideInInspector]
    public GameObject symbol;
    public Animator[] anims;
    StringBuilder s;
    protected override void OnShow(params object[] param)
    {
        playIndex = 0;

        _onPlayEnd = null;
        if (param.Length > 1)
        {
            _onPlayEnd = (System.Action)param[1];
        }
        if (param.Length > 2)
        {
            storyName.AppendFormat(param[2].ToString());
        }
        // For example 12|13 gives ids 12 and 13. A row already in the list is skipped, and a part
        // that is not a number throws in int.Parse.
        string[] str = param[0].ToString().Split("|".ToCharArray());
        int[] type = new int[str.Length];
        for (int i = 0; i < str.Length; i++)
        {
            type[i] = int.Parse(str[i]);
        }
        dialogContent.Clear();
        for (int i = 0; i < type.Length; i++)
        {
            if (!dialogContent.Contains(TableDB.Singleton.CharactersDialogTable[type[i]]))
            {
                dialogContent.Add(TableDB.Singleton.CharactersDialogTable[type[i]]);
                int last = dialogContent.Count - 1;
                // Fills the PlayerName and DogName placeholders in the row object held in the
                // list, using the current player data.
                dialogContent[last].m_Content = dialogContent[last].m_Content.Replace("PlayerName", PlayerData.instance.playerName).Replace("DogName", PlayerData.instance.DogName);
            }
        }

        showDialog();

    }

    public void ContinueClick()
    {
        if (playIndex == dialogContent.Count)
        {
            if (DialogContent.text == dialogContent[playIndex - 1].m_Content)
            {
                playIndex--;
                close();
            }
            else
            {
                StopAllCoroutines();
                DialogContent.DOKill();
                DialogContent.text = dialogContent[playIndex - 1].m_Content;
            }
        }
        else
        {
            // Comparing the shown text with the full line tells whether the typing tween has
            // ended. If it has, the next line starts; if not, the tween and coroutines are stopped
            // and the whole line is shown at once.
            if (DialogContent.text == dialogContent[playIndex].m_Content)
            {
                playIndex++;
                showDialog();
            }
            else
            {
                StopAllCoroutines();
                DialogContent.DOKill();
                DialogContent.text = dialogContent[playIndex].m_Content;
            }
        }
    }

    void showDialog()
    {
        if (playIndex < dialogContent.Count)
        {
            // The speaker is found among the map objects by m_TalkActorID.
            Actor = MapObjectManager.instance.GetMapObject((int)dialogContent[playIndex].m_TalkActorID).transform.gameObject;
            Set3DAction(Actor);
            SetTaskTips();
            SetDialogBoxAnim();
            items[0].InitOtherSymbols();
            items[0].InitBubble();
            // Fills one portrait slot per entry of m_Type, so a row's m_Type must not be longer
            // than items.
            for (int i = 0; i < dialogContent[playIndex].m_Type.Length; i++)
            {
                items[i].parentUI = this;
                items[i].setInfo(dialogContent[playIndex].m_Type[i], dialogContent[playIndex].m_TypeExpress[i],
                dialogContent[playIndex].m_Side, dialogContent[playIndex].m_2DBubbleID, i);
            }
            StartCoroutine(ShowText(dialogContent[playIndex].m_Content));
        }
        else if (playIndex == dialogContent.Count)
        {
            playIndex--;
            close();
        }
    }

    void Set3DAction(GameObject actor)
    {
        // An action id of -1 means no 3D action, and talk actors 11 and 7 are never animated here.
        if (dialogContent[playIndex].m_3DActionID == -1)
        {
            return;
        }
        if (dialogContent[playIndex].m_TalkActorID != 11 && dialogContent[playIndex].m_TalkActorID != 7)
        {
                // The animator parameter is the character's name followed by Int; setIdleAnim and
                // setsitAnim write to the same parameter.
                animInt = TSingleton<TableDB>.Singleton.Characters[actor.GetComponent<MapObject>().instanceId].m_CharacterName + "Int";
                Animator anim = actor.GetComponent<Animator>();
                // Actions 53 and 60, and action 19 for actor 38, are set and left running. From
                // stand01, a nonzero action is set and reset to 40 after 0.2 seconds. From one of
                // the four sitting states it is reset to 19 instead. In any other state a nonzero
                // action goes straight to 40.
                if (dialogContent[playIndex].m_3DActionID == 53 || dialogContent[playIndex].m_3DActionID == 60 || (dialogContent[playIndex].m_TalkActorID == 38 && dialogContent[playIndex].m_3DActionID == 19))
                {
                    anim.SetInteger(animInt, dialogContent[playIndex].m_3DActionID);
                }
                else if (anim.GetCurrentAnimatorStateInfo(0).IsName("stand01") && dialogContent[playIndex].m_3DActionID != 0)
                {
                    anim.SetInteger(animInt, dialogContent[playIndex].m_3DActionID);
                    Invoke("setIdleAnim", 0.2f);
                }
                else
                {
                    if (anim.GetCurrentAnimatorStateInfo(0).IsName("Sit down_02") || anim.GetCurrentAnimatorStateInfo(0).IsName("Taishou") || anim.GetCurrentAnimatorStateInfo(0).IsName("Chenglian") || anim.GetCurrentAnimatorStateInfo(0).IsName("SitTalk"))
                    {
                        if (dialogContent[playIndex].m_3DActionID != 0)
                        {
                            anim.SetInteger(animInt, dialogContent[playIndex].m_3DActionID);
                            Invoke("setsitAnim", 0.2f);
                            return;
                        }
                    }
                    if (dialogContent[playIndex].m_3DActionID != 0) setIdleAnim();
                }

        }
    }

    void SetTaskTips()
    {
        // The tip title comes from the story row after the user's current progress, in the main or
        // the extra table depending on the keywords in storyName.
        if (dialogContent[playIndex].m_TaskTipPicID != 0)
        {
            if (storyName.ToString().Contains("Story") || storyName.ToString().Contains("HotDogs"))
            {
                UIManager.instance.ShowWindow("TaskTips", new object[] { TableDB.Singleton.StoryPointTable[GameRecord.User.progressPlot + 1].m_StoryName, dialogContent[playIndex].m_TaskTipPicID }, UILayer.Notice);
            }
            if (storyName.ToString().Contains("Party"))
            {
                UIManager.instance.ShowWindow("TaskTips", new object[] { TableDB.Singleton.StoryPointExtraTable[GameRecord.User.ExtraprogressPlot + 1].m_StoryName, dialogContent[playIndex].m_TaskTipPicID }, UILayer.Notice);
            }
            isShowTaskTips = true;
        }
    }

    void SetDialogBoxAnim()
    {
        for (int i = 0; i < dialogContent[playIndex].m_Type.Length; i++)
        {
            // A slot's entry animation plays only the first time a nonzero type appears in it. On
            // the first line, the slot whose type equals m_Side[0] also drives anims[4]: state 0
            // for slots 0 and 1, and state 1 for the others.
            if (dialogContent[playIndex].m_Type[i] != 0 && !FirstEntry[i])
            {
                anims[i].enabled = true;
                anims[i].SetInteger("state", 0);
                FirstEntry[i] = true;

                if (playIndex == 0 && dialogContent[0].m_Type[i] == dialogContent[0].m_Side[0])
                {
                    anims[4].enabled = true;
                    if (i == 0 || i == 1)
                    {
                        anims[4].SetInteger("state", 0);
                    }
                    else
                    {
                        anims[4].SetInteger("state", 1);
                    }
                }
            }
        }
    
    }

    void CloseDialogBoxAnim()
    {
        // Reads the line at playIndex. Each visible portrait plays exit state 1, and the speaker's
        // slot sets anims[4] to 2 on the left or 3 on the right.
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].Icon.IsActive()) anims[i].SetInteger("state", 1);
            if (dialogContent[playIndex].m_Type[i] == dialogContent[playIndex].m_Side[0])
            {
                if (i == 0 || i == 1)
                {
                    anims[4].SetInteger("state", 2);
                }
                else
                {
                    anims[4].SetInteger("state", 3);
                }
            }
        }
    
    }

    void setIdleAnim()  //动画错误 人物回到Idle动画
    {
        Actor.GetComponent<Animator>().SetInteger(animInt, 40);
    }

    void setsitAnim()   //动画错误 人物回到坐姿动画
    {
        Actor.GetComponent<Animator>().SetInteger(animInt, 19);
    }

    IEnumerator ShowText(string str)
    {
            // The first line waits 0.4 seconds on an empty box before typing starts.
            if (playIndex == 0)
            {
                DialogContent.text = string.Empty;
                yield return new WaitForSeconds(0.4f);
            }
            DialogContent.text = string.Empty;
            DialogContent.DOText(str, str.Length * DialogSpeed);
            SkipDialogBtn.SetActive(true);
            ContinueBtn.SetActive(true);
            // The tween keeps running after this stop, because the typing is done by DOTween;
            // ContinueClick and close end it with DOKill.
            StopAllCoroutines();
    }

    void close()
    {
        DialogContent.DOKill();
        DialogContent.text = string.Empty;
        SkipDialogBtn.SetActive(false);
        ContinueBtn.SetActive(false);
        base.GetComponent<Animator>().SetInteger("state", 1);
        OnDestroy();
        CloseDialogBoxAnim();
        for (int i = 0; i < 4; i++)
        {
            FirstEntry[i] = false;
        }
        // Hides the symbol picked by SetOtherSymbols and closes the task tip if this conversation
        // opened one. The end callback runs last and stays null when OnShow got only one
        // parameter.
        if (symbol != null) symbol.SetActive(false);
        if (isShowTaskTips)
        {
            isShowTaskTips = false;
            UIManager.instance.GetWindow("TaskTips").Close();
        }
        if (_onPlayEnd != null)
        {
            _onPlayEnd();
        }
    }

    // close all content
    public void skipAll()
    {
        SkipDialogBtn.SetActive(false);
        close();
    }
    
    [System.Serializable]
    public class DialogItem
    {
        public UIDialogBox parentUI;
        public Image Icon;
        public Text Name;
        public RectTransform Bubble;
        public Image BubblePicPos;
        public RectTransform OtherPos;
        public GameObject[] OtherSymbols;

        /// <summary>
        /// A zero type or zero expression hides the portrait and skips naming, bubbles and
        /// highlighting; bubbles are set only for type 1.
        /// </summary>
        public void setInfo(int mType, int mTypeExpress, int[] mSide, int m2DBubbleID, int i)
        {
            if (mType == 0 || mTypeExpress == 0)
            {
                Icon.gameObject.SetActive(false);
                return;
            }
            else
            {
                Icon.gameObject.SetActive(true);
            }

            SetNameAndSprite(mType, mTypeExpress);
            if (mType == 1)
            {
                SetBubbles(m2DBubbleID, i);
            }
            
            SetColorAndScale(mType, mSide);
        }
        void SetBubbles(int m2DBubbleID, int i)
        {
            if (m2DBubbleID == 0)
            {
                Bubble.gameObject.SetActive(false);
                OtherPos.gameObject.SetActive(false);
            }
            else
            {
                // m_BoolInBubble picks the layout. A value of 0 or 1 shows the bubble picture at
                // its native size, 2 hides the bubble and shows a preset symbol, and any other
                // value hides both.
                int wayToSet = TSingleton<TableDB>.Singleton.BubblePic[m2DBubbleID].m_BoolInBubble;
                if (wayToSet == 1 || wayToSet == 0)
                {
                    OtherPos.gameObject.SetActive(false);
                    SetBubblePos(i, Bubble);
                    BubblePicPos.sprite = parentUI.LoadSprite("ui/sprites/plot", TSingleton<TableDB>.Singleton.BubblePic[(int)m2DBubbleID].m_TextureName + ".png");
                    Bubble.gameObject.SetActive(true);
                    //气泡图片设置为自身大小
                    BubblePicPos.gameObject.SetActive(true);
                    BubblePicPos.SetNativeSize();
                }
                else if (wayToSet == 2)    //关闭气泡，选择开启PS图片代替气泡
                {
                    Bubble.gameObject.SetActive(false);
                    OtherPos.gameObject.SetActive(true);
                    SetOtherPos(i, OtherPos);

                    // Only bubble ids 8, 9 and 10 choose a symbol; another id in mode 2 leaves the
                    // symbols as they were.
                    switch (m2DBubbleID)
                    {
                        case 8:
                            SetOtherSymbols(new bool[] { false, true, false});
                            break;
                        case 9:
                            SetOtherSymbols(new bool[] { true, false, false});
                            break;
                        case 10:
                            SetOtherSymbols(new bool[] { false, false, true});
                            break;
                    }
                }
                else
                {
                    Bubble.gameObject.SetActive(false);
                    OtherPos.gameObject.SetActive(false);
                }
            }
        }

        void SetOtherSymbols(bool[] bs)
        {

            for (int i = 0; i < OtherSymbols.Length; i++)
            {
                // bs needs at least as many entries as OtherSymbols. The active symbol is stored
                // on the UIDialogBox of the icon's parent so that close can hide it.
                OtherSymbols[i].SetActive(bs[i]);
                if (bs[i] == true)
                {
                    Icon.transform.parent.gameObject.GetComponent<UIDialogBox>().symbol = OtherSymbols[i];
                }
            }
        
        }

        void SetColorAndScale(int mType, int[] mSide)
        {
            // The first entry of mSide that matches highlights the portrait and returns: it turns
            // white, scales to 1.1 over 0.3 seconds, moves to sibling index 3 and shows its name.
            // Every earlier entry that does not match applies the grey state. A type missing from
            // mSide therefore ends up grey with its name hidden, and an empty mSide changes
            // nothing.
            for (int i = 0; i < mSide.Length; i++)
            {
                if (mType == mSide[i])
                {
                    Icon.color = Color.white;
                    LeanTween.scale(Icon.gameObject, new Vector3(1.1f, 1.1f, 1.1f), 0.3f);
                    Icon.transform.SetSiblingIndex(3);
                    Name.transform.parent.gameObject.SetActive(true);
                    return;
                }
                else
                {
                    Icon.color = Color.gray;
                    LeanTween.scale(Icon.gameObject, new Vector3(1, 1, 1), 0.3f);
                    Name.transform.parent.gameObject.SetActive(false);
                }
            }
        }

        void SetNameAndSprite(int mType, int mTypeExpress)
        {
            // Type 36 shows the player's dog name and type 48 a fixed string; any other type is
            // looked up in the Characters table.
            if (mType == 36)
            {
                Name.text = PlayerData.instance.DogName;
            }
            else if (mType == 48)
            {
                Name.text = "Lily";
            }
            else
            {
                Name.text = TSingleton<TableDB>.Singleton.Characters[mType].m_CharacterName;
            }
            Icon.sprite = TSingleton<RTexture>.Singleton.LoadCharacterSprite("03.UI/Prefabs/Map/CharacterExpress/", TSingleton<TableDB>.Singleton.CharactersInfoTable[mTypeExpress].m_ResourceName + ".prefab");
        }

        void SetBubblePos(int num, RectTransform rt)
        {
            // Slots 0 and 1 are on the left. The right side mirrors the bubble with a 180-degree Y
            // rotation and a negative X scale.
            SetPos(rt);
            if (num == 0 || num == 1)
            {
                SetBubbleLeft(rt);
            }
            else
            {
                SetBubbleRight(rt);
            }
        }

        void SetOtherPos(int num, RectTransform rt)
        {
            SetPos(rt);

            if (num == 0 || num == 1)
            {
                SetOtherLeft(rt);
            }
            else
            {
                SetOtherRight(rt);
            }
        }
        void SetPos(RectTransform rt)
        {
            // Moves the element under the portrait icon and centres its anchors, so the offsets
            // set afterward are measured from the icon's centre.
            rt.SetParent(Icon.rectTransform);
            rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.anchorMin = new Vector2(0.5f, 0.5f);

        }
        void SetBubbleLeft(RectTransform rt)
        {
            rt.anchoredPosition3D = new Vector3(121, 296, 0);
            rt.localRotation = Quaternion.Euler(Vector3.zero); 
            rt.localScale = Vector3.one;
        }
        void SetBubbleRight(RectTransform rt)
        {
            rt.anchoredPosition3D = new Vector3(177, 287, 0);
            rt.localRotation = Quaternion.Euler(0, -180, 0);
            rt.localScale = new Vector3(-1, 1, 1);
        }
        void SetOtherLeft(RectTransform rt)
        {
            rt.anchoredPosition3D = new Vector3(57, 328, 0);
            rt.localRotation = Quaternion.Euler(Vector3.zero);
        }
        void SetOtherRight(RectTransform rt)
        {
            rt.anchoredPosition3D = new Vector3(85, 330, 0);
            rt.localRotation = Quaternion.Euler(0, -180, 48);
        }

        public void InitOtherSymbols()
        {
            for (int i = 0; i < OtherSymbols.Length; i++)
            {
                if (OtherSymbols[i].activeSelf) OtherSymbols[i].SetActive(false);
            }
        }
        public void InitBubble()
        {
            if (Bubble.gameObject.activeSelf) Bubble.gameObject.SetActive(false);
        }
    }
}
