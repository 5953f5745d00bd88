/*
 * Tutorial overlay window. OnShow reads a guide table row and lays out the speech text, the head
 * images and either a finger or an arrow pointer. When the row names a window and a path, OnShow
 * also re-parents that target transform under this window. A step is finished either by the tap
 * button (OnClickTapBtn) or by clicking the target's first button (OnClick). Both put the target
 * back under its saved parent, mark the guide complete and advance GuideManager to the next id.
 * For board steps, clickCheck and dragCheck are installed on GridManager so that only cells listed
 * in the current guide's pieces2 are accepted.
 */
using ClientCore;
using DG.Tweening;
using SharpCore.Messaging;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NewbieGuideControl : BaseWindow
{
	/// <summary>
	/// Set by init; TapClick finishes the tutorial only while this is false.
	/// </summary>
	private bool isIntractive;
	/// <summary>
	/// Assigned in Awake, so it points at the most recently awakened copy.
	/// </summary>
	public static NewbieGuideControl instance;
	/// <summary>
	/// Handle returned by the subscription in OnCreated; OnDestroy disposes it and sets it to null.
	/// </summary>
	private IDisposable _tutorialChangeEvent;
	private Transform _curTrans;
	/// <summary>
	/// Parent the target had before OnShow moved it. It stays null when no target was moved, and is
	/// reset to null when the target lookup fails; OnClickTapBtn checks it before restoring.
	/// </summary>
	private Transform _lastParent;
	/// <summary>
	/// The target transform moved under this window by OnShow, restored by OnClickTapBtn or
	/// OnClick.
	/// </summary>
	private Transform _lastTrans;

	public RectTransform finger;
	[SerializeField]
	private Image HeadImage;
	[SerializeField]
	private Text guideText;
	[SerializeField]
    private Text guideText2;
    [SerializeField]
    private Text guideTemp;
	[SerializeField]
	private Image GuideMask;
	[SerializeField]
	private Button tapBtn;
	[SerializeField]
	private RectTransform[] ResizeShadow;
	[SerializeField]
	private GameObject TapCon;
	[SerializeField]
	private GameObject Tips;

	public RectTransform guideRectTrans;
	public GameObject leftHeadImg;
	public GameObject rightHeadImg;
	public RectTransform arrowImg;


	private void Awake()
	{
		// Pointer and both head images start hidden; OnShow decides which of them to show.
		instance = this;
		finger.gameObject.SetActive(false);
		leftHeadImg.SetActive(false);
		rightHeadImg.SetActive(false);
		arrowImg.gameObject.SetActive(false);
	}

	protected override void OnCreated()
	{
		base.OnCreated();
		// Each message on the "ChangeTutotial" topic reruns init for the player's current guide
		// id.
		_tutorialChangeEvent = Messenger.Default.Subscribe<TutorialManager>("ChangeTutotial", OnGuideChanged);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (_tutorialChangeEvent != null)
		{
			_tutorialChangeEvent.Dispose();
			_tutorialChangeEvent = null;
		}
	}

	private void OnGuideChanged(TutorialManager guide)
	{
		init();
	}

	private void Start()
	{
		ImageInit();
	}

	private void ImageInit()
	{
		// The row is looked up by PlayerData's current GuideId, and its m_Rotation becomes the
		// arrow's rotation about the z axis.
		TableNewbieGuide curArrowConfig = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
		arrowImg.transform.localEulerAngles = new Vector3(0, 0, curArrowConfig.m_Rotation);
	}

	protected override void OnShow(object[] param)
	{
		base.OnShow(param);

		// param[0] must be a TableNewbieGuide; for any other type the as-cast yields null, and the
		// next line then throws a NullReferenceException.
		TableNewbieGuide guide = param[0] as TableNewbieGuide;
		// All three text fields get the same content, so whichever text the head-side choice below
		// shows is already filled.
		guideText.text = guideText2.text = guideTemp.text = guide.m_GuideContent;

		// A CANT_TAP step turns off this window's own Image and the game panel's settings button;
		// OnHide turns the button back on in GameScene.
		if (guide.m_GuideType == (int)TutorialType.CANT_TAP)
		{
			gameObject.GetComponent<Image>().enabled = false;
			if (GamePanelControl.instance != null)
			{
				GamePanelControl.instance.SettingButton.GetComponent<Button>().enabled = false;
			}
		}

		// Only m_needTap2 == 1 shows the tap button; any other value hides it.
		if (guide.m_needTap2 == 1)
		{
			tapBtn.gameObject.SetActive(true);
		}
		else
		{
			tapBtn.gameObject.SetActive(false);
		}

		// Side 0 pairs the left head with guideText, and side 1 pairs the right head with
		// guideText2; any other value leaves both heads and texts as they were.
		if (guide.m_HeadSide == 0)
		{
			leftHeadImg.SetActive(true);
			rightHeadImg.SetActive(false);
			guideText.gameObject.SetActive(true);
			guideText2.gameObject.SetActive(false);
		}
		else if (guide.m_HeadSide == 1)
		{
			leftHeadImg.SetActive(false);
			rightHeadImg.SetActive(true);
			guideText.gameObject.SetActive(false);
			guideText2.gameObject.SetActive(true);
		}

		// The text box moves only for GUIDE steps in the hall, and for CANT_TAP steps in the game
		// at unlock levels 2, 3, 9, 22, 24 or 81. For example, a CANT_TAP game step at level 5
		// keeps the box's previous position.
		if ((guide.m_Scene == (int)SceneType.HALL && guide.m_GuideType == (int)TutorialType.GUIDE) || (guide.m_Scene == (int)SceneType.GAME && guide.m_GuideType == (int)TutorialType.CANT_TAP && (guide.m_UnlockLevel == 2 || guide.m_UnlockLevel == 3 ||  guide.m_UnlockLevel == 9 || guide.m_UnlockLevel == 22 || guide.m_UnlockLevel == 24 || guide.m_UnlockLevel == 81)))
		{
			// The three position strings go through float.Parse, which throws on a malformed
			// entry; assigning the Vector3 to the 2D anchoredPosition drops z.
			guideRectTrans.anchoredPosition = new Vector3(float.Parse(guide.m_GuideContentPos[0]), float.Parse(guide.m_GuideContentPos[1]), float.Parse(guide.m_GuideContentPos[2]));
		}
		
		// A value of 0 shows the animated finger, 1 shows the arrow, and anything else hides both.
		if (guide.m_ShowArrowImg == 0)
		{
			arrowImg.gameObject.SetActive(false);
			finger.gameObject.SetActive(true);
			finger.anchoredPosition = new Vector3(float.Parse(guide.m_OperationContentPos[0]), float.Parse(guide.m_OperationContentPos[1]), float.Parse(guide.m_OperationContentPos[2]));

			// The Animator integer "Shouzhi" is set from the row's m_fingerAnimation.
			finger.GetComponentInChildren<Animator>().SetInteger("Shouzhi", guide.m_fingerAnimation);
		}
		else if (guide.m_ShowArrowImg == 1)
		{
			finger.gameObject.SetActive(false);
			arrowImg.gameObject.SetActive(true);
			arrowImg.anchoredPosition = new Vector3(float.Parse(guide.m_OperationContentPos[0]), float.Parse(guide.m_OperationContentPos[1]), float.Parse(guide.m_OperationContentPos[2]));
		}else
		{
			finger.gameObject.SetActive(false);
			arrowImg.gameObject.SetActive(false);
		}

		// The target step runs only when both the window name and the transform path are
		// non-empty.
		if (!string.IsNullOrEmpty(guide.m_WindowName) && !string.IsNullOrEmpty(guide.m_transformPath))
		{
			BaseWindow wnd = UIManager.instance.GetWindow(guide.m_WindowName);
			if (wnd == null)
			{
				Debug.LogErrorFormat("wnd {0} is null", guide.m_WindowName);
				// An early return here also skips the text box visibility step at the end of
				// OnShow.
				return;
			}

			// The parent path is every segment except the last. For "Panel/Bottom/Btn", the loop
			// builds "/Panel/Bottom" and Substring(1) gives "Panel/Bottom". A single-segment path
			// uses the window root as the parent.
			string[] paths = guide.m_transformPath.Split(new char[] { '/' });
			if (paths.Length > 1)
			{
				string temp = string.Empty;
				for (int i = 0; i < paths.Length - 1; ++i)
				{
					temp += "/" + paths[i];
				}
				_lastParent = wnd.transform.Find(temp.Substring(1));
			}
			else
			{
				_lastParent = wnd.transform;
			}

            Transform trans = wnd.transform.Find(guide.m_transformPath);
			if (trans == null)
			{
				// On a failed lookup, _lastParent is cleared so that OnClickTapBtn skips restoring
				// the target.
				Debug.LogErrorFormat("{0} can't find {1}", guide.m_WindowName, guide.m_transformPath);
				_lastParent = null;
				return;
			}
            // The target is now a child of this window; _lastTrans remembers it so the click
            // handlers can move it back.
            trans.SetParent(transform);
            _lastTrans = trans;
			Button[] btns = trans.GetComponentsInChildren<Button>();
			if (btns.Length > 0)
			{
				// Only the first Button found in the target's hierarchy gets OnClick, and OnClick
				// removes it again.
				btns[0].onClick.AddListener(OnClick);
			}

            // The finger is re-parented under the target, so its anchored position is relative to
            // the target. It is visible only in finger mode (m_ShowArrowImg 0).
            finger.SetParent(trans);
            var pos = new Vector3(float.Parse(guide.m_OperationContentPos[0]), float.Parse(guide.m_OperationContentPos[1]), float.Parse(guide.m_OperationContentPos[2]));
            finger.anchoredPosition = pos;
			finger.gameObject.SetActive(guide.m_ShowArrowImg == 0);
		}

		// An empty guide content hides the whole text box; any content shows it.
		if (string.IsNullOrEmpty(guide.m_GuideContent))
		{
			guideRectTrans.gameObject.SetActive(false);
		}
		else
		{
			guideRectTrans.gameObject.SetActive(true);
		}
	}

	protected override void OnHide()
	{
		// The settings button is re-enabled only when the active scene is named "GameScene" and
		// the game panel exists.
		if(SceneManager.GetActiveScene().name == "GameScene" && GamePanelControl.instance != null)
		{
			GamePanelControl.instance.SettingButton.GetComponent<Button>().enabled = true;
		}

		base.OnHide();
	}

	/// <summary>
	/// Finishes a step from the tap button. It returns the finger and the target, hides this
	/// window, completes the current guide and, when m_NextId &gt; 0, sets the next one. That next
	/// step is shown at once if it is a GUIDE step, or a CANT_TAP step for the current scene.
	/// Without a next step, or without a current guide, the create manager's guide object is hidden
	/// instead.
	/// </summary>
	public void OnClickTapBtn()
	{
		finger.gameObject.SetActive(false);
		finger.SetParent(transform);
		if(_lastParent != null)
		{
            _lastTrans.SetParent(_lastParent);
		}
	    
		Hide();
		TableNewbieGuide cfg = GuideManager.instance.curGuideCfg;
	    if (cfg != null)
	    {
	        GuideManager.instance.CompleteGuide(cfg.m_ID);
	        if (cfg.m_NextId > 0)
	        {
	            GuideManager.instance.SetGuide(cfg.m_NextId);
	            if (GuideManager.instance.curGuideCfg.m_GuideType == (int)TutorialType.GUIDE ||
	                (GuideManager.instance.curGuideCfg.m_GuideType == (int)TutorialType.CANT_TAP &&
	                 (int)TSingleton<ClientCore.Scene>.Singleton.SceneType == GuideManager.instance.curGuideCfg.m_Scene))
	            {
	                GuideManager.instance.ShowGuide();
	            }
	        }
            else if (GridManager.Instance().createManager != null)
            {
                GridManager.Instance().createManager.guide.gameObject.SetActive(false);
            }
	    }
        else if (GridManager.Instance().createManager != null)
        {
            GridManager.Instance().createManager.guide.gameObject.SetActive(false);
        }
        
	}


    /// <summary>
    /// Runs from the target's first button. Unlike the tap path, it restores _lastTrans to
    /// _lastParent without a null check; this relies on OnShow having set both, which holds because
    /// the listener is added only after the target is found.
    /// </summary>
    private void OnClick()
    {
		finger.gameObject.SetActive(false);
        finger.SetParent(transform);
        _lastTrans.SetParent(_lastParent);
        Button[] btns = _lastTrans.GetComponentsInChildren<Button>();
        if (btns.Length > 0)
        {
            // Removing the listener keeps later presses of that button from rerunning this
            // handler.
            btns[0].onClick.RemoveListener(OnClick);
        }
	    
	    TableNewbieGuide cfg = GuideManager.instance.curGuideCfg;
	    if (cfg != null)
	    {
	        GuideManager.instance.CompleteGuide(cfg.m_ID);
	        if (cfg.m_NextId > 0)
	        {
	            // The next guide is set here but displayed right away only for the two ids checked
	            // below; other steps wait for something else to call ShowGuide.
	            GuideManager.instance.SetGuide(cfg.m_NextId);
	        }
	        else
	        {
	            Hide();
	        }
	        //这两个指引点击第一步箭头点击后直接触发第二步
	        if (cfg.m_ID == 18)
	        {
	            GuideManager.instance.ShowGuide();
	        }
	        if (cfg.m_ID == 38)
	        {
	            GuideManager.instance.ShowGuide();
	        }
	    }
	    else
	    {
	        Hide();
	    }
	    
    }

    /// <summary>
    /// Only CANT_TAP steps install both board checks; for other step types, GridManager's delegates
    /// are left unchanged.
    /// </summary>
    public void SetDeleaget()
    {
        if (GuideManager.instance.curGuideCfg.m_GuideType == (int)TutorialType.CANT_TAP)
        {
            GridManager.Instance().clickDeleaget = clickCheck;
            GridManager.Instance().dragDelegate = dragCheck;
        }
    }

	/// <summary>
	/// Clears both delegates, presumably so the board accepts input without these guide checks.
	/// </summary>
	public void CleanDeleaget()
	{
		GridManager.Instance().clickDeleaget = null;
		GridManager.Instance().dragDelegate = null;
	}

    /// <summary>
    /// Reloads the current guide row by GuideId, positions HeadImage from m_GuideContentPos, fills
    /// the texts and sets isIntractive.
    /// </summary>
    private void init()
	{
	    TableNewbieGuide config = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
	    HeadImage.transform.localPosition = new Vector3(float.Parse(config.m_GuideContentPos[0]),
		    float.Parse(config.m_GuideContentPos[1]), float.Parse(config.m_GuideContentPos[2]));
        guideText.text = guideText2.text = guideTemp.text = config.m_GuideContent;
	    if (config.m_GuideType == (int)TutorialType.GUIDE &&
	        !string.IsNullOrEmpty(config.m_WindowName))
	    {
		    // The enclosing test already requires a non-empty m_WindowName, so this condition
		    // holds and this branch hides TapCon and sets isIntractive to false.
		    if (!config.m_WindowName.Equals(string.Empty))
		    {
			    TapCon.SetActive(false);
			    isIntractive = false;
		    }
		    else
		    {
			    TapCon.SetActive(true);
			    isIntractive = true;
		    }
	    }
	    else if (config.m_GuideType == (int) TutorialType.CANT_TAP)
	    {
		    isIntractive = true;
		    TapCon.SetActive(false);
		    // One entry in m_PiecePos2 installs clickCheck and two install dragCheck; any other
		    // length installs neither.
		    if (config.m_PiecePos2.Length == 1)
		    {
			    GridManager.Instance().clickDeleaget = clickCheck;
		    }
		    if (config.m_PiecePos2.Length == 2)
		    {
			    GridManager.Instance().dragDelegate = dragCheck;
		    }
	    }
	}

	/// <summary>
	/// Acts only while isIntractive is false: it records the GUIDE_TAP stat event and finishes the
	/// tutorial.
	/// </summary>
	public void TapClick()
	{
		if (!isIntractive)
		{
			StatManager.instance.OperateEvent(StatManager.EventKey.GUIDE_TAP);
			TSingleton<TutorialManager>.Singleton.finishTutorial();
		}
	}

	/// <summary>
	/// Accepts only the cell equal to pieces2[0]. With pieces2[0] = (3,4), a click at (3,4) returns
	/// true and a click at (4,3) returns false.
	/// </summary>
	private bool clickCheck(int x, int y)
	{
		TableNewbieGuide config = GuideManager.instance.curGuideCfg;
		if (config.pieces2[0].x == x && config.pieces2[0].y == y)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Both the start cell and the cell one step along direction must be listed, in any order. With
	/// pieces2 {(2,5),(3,5)}, (2,5) with direction (1,0) reaches (3,5) and passes, and (3,5) with
	/// (-1,0) passes too.
	/// </summary>
	private bool dragCheck(int x, int y, Point direction)
	{
		List<Point> samples = GuideManager.instance.curGuideCfg.pieces2;
		if (isExist(samples, x, y) && isExist(samples, x + direction.x, y + direction.y))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Linear scan over the list; an empty list returns false.
	/// </summary>
	private bool isExist(List<Point> sample, int x, int y)
	{
		for (int i = 0; i < sample.Count; ++i)
		{
			if (sample[i].x == x && sample[i].y == y)
			{
				return true;
			}
		}
		return false;
	}
}
