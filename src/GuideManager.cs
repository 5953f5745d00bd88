/*
 * Drives the newbie guide. SetGuide loads a row from the TableDB guide table into the current
 * config and PlayerData. ShowGuide opens the NewbieGuide window and, for GuideMask guides, raises
 * the sorting orders of listed board cells and lowers or restores others. CompleteGuide notifies
 * listeners, sends a stat event, clears the config and, for certain IDs, restores default orders
 * through ResetSortingOrder. The current config is the shared state: ShowGuide logs an error
 * without it, IsGuidePiece reads its point list, and isInGuide reports whether it is set.
 * Completion is read from PlayerPrefs keys "Guide" plus the ID, which this class checks but never
 * writes.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using ClientCore;
using ClientCore.MatchGame.Piece;

public class GuideManager
{
    /// <summary>
    /// The board's default order. ResetSortingOrder puts top pieces at this value or one below it,
    /// and lower layers beneath that.
    /// </summary>
    private const int DEFAULT_PIECE_RENDERORDER = 7;
    /// <summary>
    /// The highlight order, two above GUIDE_BACKGROND_RENDERORDER. Guided under and bottom pieces
    /// get 16, which sits between the two, and some top pieces use a literal 18 above it.
    /// </summary>
    private const int GUIDE_PIECE_RENDERORDER = 17;
    private const int GUIDE_BACKGROND_RENDERORDER = 15;

    /// <summary>
    /// Invoked with the guide ID before the stat event and the cleanup run.
    /// </summary>
    public event Action<int> GuideCompleted;
    private TableNewbieGuide _curGuideCfg = null;

    #region Instance
    private GuideManager()
    {
    }

    public static GuideManager instance
    {
        get
        {
            return TSingleton<GuideManager>.Singleton;
        }
    }
    #endregion //Instance

    /// <summary>
    /// Runs in this order: listeners, stat event, clearing PlayerData.GuideId, per-ID resets,
    /// delegate cleanup, and finally clearing the config. Because _curGuideCfg is cleared last,
    /// listeners still see isInGuide as true.
    /// </summary>
    public void CompleteGuide(int guideId)
    {
        if (GuideCompleted != null)
        {
            GuideCompleted(guideId);
        }

        var param = new Dictionary<StatEventParam, string>();
        param.Add(StatEventParam.Guide_ID, guideId.ToString());
        StatManager.instance.Event(StatEvent.CompleteGuide, param);

        PlayerData.instance.GuideId = 0;

        // Only these five IDs restore default orders, conveyor sprites included. Any other ID
        // leaves the raised orders from ShowGuide in place.
        if(guideId == 35) {
            ResetSortingOrder(true);
        }
            
        if(guideId == 47) {
            ResetSortingOrder(true);
        }

        if(guideId == 53) {
            ResetSortingOrder(true);
        }

        if(guideId == 54) {    // 冰冻搭档
            ResetSortingOrder(true);
        }

        if(guideId == 59) {    // 友情鱼 - 最后一步
            ResetSortingOrder(true);
            PlayerData.instance.IsFinishGuide = true;
        }
        
        NewbieGuideControl.instance.CleanDeleaget();
        _curGuideCfg = null;
    }

    public TableNewbieGuide curGuideCfg
    {
        get 
        {
            return _curGuideCfg;
        }
    }

    /// <summary>
    /// Does nothing for an already completed guide or an ID missing from the table. In both cases
    /// any previously set config stays current.
    /// </summary>
    public void SetGuide(int guideId)
    {
        if (IsCompleteGuide(guideId))
        {
            return;
        }

        var tableNewbieGuide = TSingleton<TableDB>.Singleton.NewbieGuideTable;
        if (tableNewbieGuide.ContainsRow(guideId))
        {
            _curGuideCfg = tableNewbieGuide[guideId];
            PlayerData.instance.GuideId = _curGuideCfg.m_ID;

            if (curGuideCfg.m_Scene != (int)TSingleton<Scene>.Singleton.SceneType && NewbieGuideControl.instance != null)
            {// 新手引导数据的场景不是当前场景, 并且此时是显示状态, 影藏
                NewbieGuideControl.instance.Hide(); 
            }
        }
    }

    /// <summary>
    /// A coroutine: it has to be started by a MonoBehaviour, since this class is not one. It waits
    /// time seconds of scaled game time before showing the current guide.
    /// </summary>
    public IEnumerator WaitShowGuide(float time) {
        yield return new WaitForSeconds(time);
        instance.ShowGuide();
    }

    /// <summary>
    /// Requires a config from SetGuide whose m_Scene matches the current scene type; otherwise it
    /// only logs an error.
    /// </summary>
    public void ShowGuide()
    {
        if (curGuideCfg != null && curGuideCfg.m_Scene == (int)TSingleton<Scene>.Singleton.SceneType)
        {
            UIManager.instance.ShowWindow("NewbieGuide", new object[] { curGuideCfg }, UILayer.Guide, null, true);
            NewbieGuideControl.instance.SetDeleaget();

            // For mask guides in scene 2 that name a window other than MainPanel, that window is
            // opened as a popup if UIManager does not already have it.
            if (curGuideCfg.m_GuideType == (int)NewbieGuideType.Mask && instance.curGuideCfg.m_Scene == 2 && curGuideCfg.m_WindowName != "MainPanel")
            {
                BaseWindow windowGame = UIManager.instance.GetWindow(curGuideCfg.m_WindowName);
                if(windowGame == null) {
                    TSingleton<UIManager>.Singleton.ShowWindow(curGuideCfg.m_WindowName, null, UILayer.Popup, null, false);
                }
            }

            // GuideMask guides activate the board's guide object, then visit every enabled cell in
            // the 12 by 9 range. Cells without a highest piece are left unchanged.
            if (curGuideCfg.m_GuideType == (int)NewbieGuideType.GuideMask )
            {
                GridManager.Instance().createManager.guide.gameObject.SetActive(true);

                for (int x = 0; x < 12; x++)
                {
                    for (int y = 0; y < 9; y++)
                    {
                        var grid = GridManager.instance.m_grids[x, y];
                        if (grid.enabled == false)
                        {
                            continue;
                        }

                        var highestPiece = grid.getHighestPiece();
                        var middlePiece = grid.middlePiece;
                        var underPiece = grid.underPiece;
                        var bottomPiece = grid.bottomPiece;

                        if (highestPiece != null)
                        {
                            // Guided cell: a striped or bomb top piece goes to 17, other top
                            // pieces with a sprite renderer go to 18, and a DaGongJi without one
                            // has every mesh instance and renderer set to 18.
                            if (IsGuidePiece(x, y))
                            {
                                if(highestPiece.pieceColor == "striped" || highestPiece.pieceColor == "bomb") {
                                    highestPiece.spriteRender.sortingOrder = GUIDE_PIECE_RENDERORDER;
                                } else if (highestPiece.spriteRender != null)
                                {
                                    highestPiece.spriteRender.sortingOrder = 18; 
                                }
                                else if (highestPiece is DaGongJi)
                                {
                                    var daGongJi = highestPiece as DaGongJi;

                                    for (int i = 0; i < daGongJi.meshInstance.Length; i++)
                                    {
                                        daGongJi.meshInstance[i].sortingOrder = 18;
                                    }

                                    for (int i = 0; i < daGongJi.renders.Length; i++)
                                    {
                                        daGongJi.renders[i].sortingOrder = 18;
                                    }
                                }

                                // The middle piece is then raised according to its renderer: a
                                // Spine mesh for mouse, Anima2D meshes plus TestChangeRenderOrder
                                // for gasfish, and TestChangeRenderOrder at 18 for digitalBomb.
                                // Other pieces use their sprite renderer or DaGongJi parts. When
                                // the middle piece is also the highest one with a sprite renderer,
                                // this step overwrites the 18 set above with 17.
                                if (middlePiece != null)
                                {
                                    if(middlePiece.name == "mouse") { 
                                        middlePiece.getGameObject().GetComponentInChildren<Spine.Unity.SkeletonAnimation>().GetComponent<MeshRenderer>().sortingOrder = GUIDE_PIECE_RENDERORDER;
                                        
                                    } else if(middlePiece.name == "gasfish") {
                                        // The true argument also collects meshes on inactive
                                        // children, so hidden parts get the same order.
                                        Anima2D.SpriteMeshInstance[] spriteMeshs = middlePiece.getGameObject().GetComponentsInChildren<Anima2D.SpriteMeshInstance>(true);
                                        for (int i = 0; i < spriteMeshs.Length; i++)
                                        {
                                            spriteMeshs[i].sortingOrder = GUIDE_PIECE_RENDERORDER;
                                        }

                                        TestChangeRenderOrder renderOrder = middlePiece.getGameObject().transform.GetComponentInChildren<TestChangeRenderOrder>();
                                        if(renderOrder != null) {
                                            renderOrder.order = GUIDE_PIECE_RENDERORDER;
                                        }

                                    } else if (middlePiece.name == "digitalBomb") {
                                        var renderOrder = middlePiece.getGameObject().transform.GetComponentInChildren<TestChangeRenderOrder>();
                                        renderOrder.order = 18;
                                    } else if (middlePiece.spriteRender != null)
                                    {
                                        middlePiece.spriteRender.sortingOrder = GUIDE_PIECE_RENDERORDER; 
                                    }
                                    else if(middlePiece is DaGongJi)
                                    {
                                        var daGongJi = middlePiece as DaGongJi;

                                        for (int i = 0; i < daGongJi.meshInstance.Length; i++)
                                        {
                                            daGongJi.meshInstance[i].sortingOrder = GUIDE_PIECE_RENDERORDER;
                                        }

                                        for (int i = 0; i < daGongJi.renders.Length; i++)
                                        {
                                            daGongJi.renders[i].sortingOrder = GUIDE_PIECE_RENDERORDER;
                                        }

                                    }
                                }

                                // Under and bottom layers go to 16, above the di sprite at 15 but
                                // below the guided pieces.
                                if (underPiece != null)
                                {
                                    underPiece.spriteRender.sortingOrder = 16;
                                }

                                if (bottomPiece != null)
                                {
                                    bottomPiece.spriteRender.sortingOrder = 16;
                                }
                                var di = grid.getGameObject().transform.Find("di");

                                var diSpriteRender = di.GetComponentInChildren<SpriteRenderer>(true);
                                if (diSpriteRender != null)
                                {
                                    diSpriteRender.sortingOrder = GUIDE_BACKGROND_RENDERORDER;
                                }
                            }
                            else
                            {
                                // Unguided cell: only mouse and digitalBomb middle pieces are
                                // touched. The mouse mesh copies its own sprite renderer's current
                                // order, digitalBomb returns to 7, and all other layers keep their
                                // present orders.
                                if (middlePiece != null)
                                {
                                    if (middlePiece.name == "mouse")
                                    {
                                        middlePiece.getGameObject().GetComponentInChildren<Spine.Unity.SkeletonAnimation>().GetComponent<MeshRenderer>().sortingOrder = middlePiece.spriteRender.sortingOrder;
                                    }
                                    else if (middlePiece.name == "digitalBomb") {
                                    var renderOrder = middlePiece.getGameObject().transform.GetComponentInChildren<TestChangeRenderOrder>();
                                        renderOrder.order = DEFAULT_PIECE_RENDERORDER;
                                    }
                                }

                                // The di sprite of an unguided cell goes to 2, the same value
                                // ResetSortingOrder uses.
                                var di = grid.getGameObject().transform.Find("di");

                                var diSpriteRender = di.GetComponentInChildren<SpriteRenderer>(true);
                                if (diSpriteRender != null)
                                {
                                    diSpriteRender.sortingOrder = 2;
                                }
                            }

                            // 传送带的sortOrder
                            if(curGuideCfg.m_ID == 35) {
                                SpriteRenderer _sprite;
                                GridManager.Instance().createManager._dicConveyor.TryGetValue(new Vector2(x,y),out _sprite);
                                if(_sprite != null) {
                                    _sprite.sortingOrder = 16;
                                }
                            }
                        }// end if (highestPiece != null)
                    }// end for (int y = 0; y < 9; y++)
                }// end for (int x = 0; x < 12; x++)
            }// end if (curGuideCfg.m_GuideType == 2)
        }
        else
        {
            Debug.LogError("需要先设置引导");
        }
    }

    // 重置SortIndex
    public void ResetSortingOrder(bool isChuansongdai = false)
    {
        for (int x = 0; x < 12; x++)
        {
            for (int y = 0; y < 9; y++)
            {
                var grid = GridManager.instance.m_grids[x, y];
                if (grid.enabled == false)
                {
                    continue;
                }

                var highestPiece = grid.getHighestPiece();

                if (highestPiece != null)
                {
                    if(highestPiece.pieceColor == "striped" || highestPiece.pieceColor == "bomb") {
                        highestPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().sortingOrder = DEFAULT_PIECE_RENDERORDER - 1;
                    } else {
                        if (highestPiece.spriteRender != null)
                        {
                            highestPiece.spriteRender.sortingOrder = DEFAULT_PIECE_RENDERORDER; 
                        }

                        if (highestPiece is DaGongJi)
                        {
                            var daGongJi = highestPiece as DaGongJi;

                            for (int i = 0; i < daGongJi.meshInstance.Length; i++)
                            {
                                daGongJi.meshInstance[i].sortingOrder = DEFAULT_PIECE_RENDERORDER-1;
                            }

                            for (int i = 0; i < daGongJi.renders.Length; i++)
                            {
                                daGongJi.renders[i].sortingOrder = DEFAULT_PIECE_RENDERORDER - 1;
                            }
                        }
                    }
                    
                    var middlePiece = grid.middlePiece;
                    if (middlePiece != null)
                    {
                        if (middlePiece.name == "mouse")
                        {
                            middlePiece.getGameObject().GetComponentInChildren<Spine.Unity.SkeletonAnimation>().GetComponent<MeshRenderer>().sortingOrder = DEFAULT_PIECE_RENDERORDER - 1;
                            
                        }
                        else
                        {
                            if (middlePiece.spriteRender != null)
                            {
                                middlePiece.spriteRender.sortingOrder = DEFAULT_PIECE_RENDERORDER - 1;
                            }

                            // digitalBomb draws through TestChangeRenderOrder, so it is reset to 7
                            // separately from its sprite renderer.
                            if (middlePiece.name == "digitalBomb") {
                                var renderOrder = middlePiece.getGameObject().transform.GetComponentInChildren<TestChangeRenderOrder>();
                                renderOrder.order = 7;
                            }
                        }
                    }

                    var underPiece = grid.underPiece;
                    if (underPiece != null)
                    {
                        underPiece.spriteRender.sortingOrder = DEFAULT_PIECE_RENDERORDER - 3;
                    }

                    var bottomPiece = grid.bottomPiece;
                    if (bottomPiece != null)
                    {
                        bottomPiece.spriteRender.sortingOrder = DEFAULT_PIECE_RENDERORDER - 2;
                    }

                    // CompleteGuide always passes true, which returns conveyor sprites to 4 as
                    // well.
                    if (isChuansongdai)
                    {
                        SpriteRenderer _sprite;
                        GridManager.Instance().createManager._dicConveyor.TryGetValue(new Vector2(x, y), out _sprite);
                        if (_sprite != null)
                        {
                            _sprite.sortingOrder = DEFAULT_PIECE_RENDERORDER - 3; 
                        }
                    }

                    var di = grid.getGameObject().transform.Find("di");

                    var diSpriteRender = di.GetComponentInChildren<SpriteRenderer>(true);
                    if (diSpriteRender != null)
                    {
                        diSpriteRender.sortingOrder = 2;
                    }
                }
            }
        }
    }

    /// <summary>
    /// False when no guide is set or its pieces list is null. Otherwise it runs a linear search for
    /// a point matching both x and y exactly.
    /// </summary>
    public bool IsGuidePiece(int x, int y)
    {
        if (curGuideCfg == null)
        {
            return false;
        }

        List<Point> pieces = curGuideCfg.pieces;
        if (pieces == null)
        {
            return false;
        }

        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i].x == x && pieces[i].y == y)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tests only whether the key exists; the stored value is never read.
    /// </summary>
    public bool IsCompleteGuide(int guideId)
    {
        return PlayerPrefs.HasKey("Guide" + guideId);
    }

    /// <summary>
    /// True from the moment SetGuide finds a table row until CompleteGuide clears it.
    /// </summary>
    public bool isInGuide
    {
        get { return _curGuideCfg != null; }
    }
}
