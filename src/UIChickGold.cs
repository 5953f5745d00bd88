/*
 * Runs a window that starts a level from the map. A tap on the background closes it, unless an
 * active guide step of scene 2 and type 1 blocks this. The start button closes the main panel and
 * the window. On hide, a start either enters scene 3 at the user's level, when the current guide
 * has a next step, or shows StartLevel, and then destroys Drama.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class UIChickGold : BaseWindow
{
    public GameObject Click;

    private bool _hasGuide;

    private int chooseCount;

    private bool _startGame;

    protected override void OnShow(object[] param)
	{
		_startGame = false;
		chooseCount = 0;
		Click.SetActive(value: true);
		// OnShow never clears _hasGuide, so once set it stays set until ShowGuide runs.
		if (!PlayerData.instance.IsFinishGuide)
		{
			Table<TableNewbieGuide> newbieGuideTable = TSingleton<TableDB>.Singleton.NewbieGuideTable;
			if (newbieGuideTable.ContainsRow(PlayerData.instance.GuideId))
			{
				TableNewbieGuide tableNewbieGuide = TSingleton<TableDB>.Singleton.NewbieGuideTable[PlayerData.instance.GuideId];
				// The row looked up above only has to exist; the scene and type checks read
				// GuideManager.curGuideCfg.
				if (tableNewbieGuide != null && GuideManager.instance.curGuideCfg.m_Scene == 2 && GuideManager.instance.curGuideCfg.m_GuideType == 1)
				{
					_hasGuide = true;
				}
			}
		}
		// During a guide the mask gets no close handler, so a background tap does nothing new.
		if (_backgroundMask != null && !_hasGuide)
		{
			_backgroundMask.onClick = delegate
			{
				chooseCount = 1;
				Close();
			};
		}
	}

    private System.Collections.IEnumerator ShowGuide()
	{
		yield return new WaitForSeconds(2f);
		GuideManager.instance.ShowGuide();
		_hasGuide = false;
	}

    protected override void OnAnimationStateExit(AnimatorStateInfo stateInfo)
	{
		base.OnAnimationStateExit(stateInfo);
		BaseWindow window = TSingleton<UIManager>.Singleton.GetWindow("StartLevel");
		// When StartLevel is visible after an animation state exits, the map camera is locked.
		if (window != null && window.visible)
		{
			MapCamera.current.operable = false;
		}
	}

    protected override void OnHide()
	{
		base.OnHide();
		if (chooseCount > 0)
		{
			Click.SetActive(value: false);
		}
		if (_startGame)
		{
			TableNewbieGuide curGuideCfg = GuideManager.instance.curGuideCfg;
			if (curGuideCfg != null && curGuideCfg.m_NextId > 0)
			{
				TSingleton<Scene>.Singleton.EnterScene(3, GameRecord.User.level);
			}
			else
			{
				TSingleton<UIManager>.Singleton.ShowWindow("StartLevel", new UnityEngine.Object[0]);
			}
			TSingleton<UIManager>.Singleton.DestroyWindow("Drama", unload: false);
		}
	}

    public void OpenStartGame()
	{
		// Ignored while a guide is active, so the guide controls how the level starts.
		if (!_hasGuide)
		{
			chooseCount = 2;
			if (MainPanelControl.instance != null)
			{
				MainPanelControl.instance.Close();
			}
			_startGame = true;
			Close();
		}
	}
}
