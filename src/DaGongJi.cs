/*
 * A 2×2 board obstacle wrapped in eight vines, each of which lowers hp by one when removed. A
 * match next to the block removes the one vine facing it. Special effects, striped hits and the
 * small hammer on one of its four cells remove that cell's two outer vines. The big hammer removes
 * the vines of three cells. When hp reaches zero, CheckCrush starts the fly animation and Fly
 * schedules the exit. The exit shrinks and destroys the object, frees its four cells, and then
 * crushes up to four random board targets. Each target is hit by a feather effect and then hands
 * control back to the crush state machine.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ClientCore;
using Anima2D;
using DG.Tweening;

public class DaGongJi : BaseObstacle
{
    /// <summary>
    /// The total number of pieces the exit may crush, shared across all three search passes of
    /// RandomEliminate.
    /// </summary>
    private int eliminCount = 4;
    private bool hasElimina = false;
    /// <summary>
    /// The eight cells around the 2×2 block. Index i is the neighbour whose match removes vine i.
    /// </summary>
    private List<Vector2> dirPos;
    /// <summary>
    /// The four cells the block covers, in order (x,y), (x+1,y), (x+1,y+1), (x,y+1). Indices 0–3
    /// are the cell numbers used by the hammer and special-effect methods.
    /// </summary>
    private List<Vector2> bombPos;
    private SpriteMeshInstance sprite; 
    private List<Transform> effects;  
    private SpriteRenderer[] tengMans;    
    private Animator animator;
    private Vector2 affectOriginPos;
    private Piece[] pieces;
    private bool isDaGongJiFly = false;

    public SpriteRenderer[] renders;
    public SpriteMeshInstance[] meshInstance;

    /// <summary>
    /// GetComponent and InitDirPos both read m_piece, so the prefab must already be spawned by the
    /// time they run.
    /// </summary>
    public DaGongJi(int _x, int _y, int _hp)
        : base(_x, _y, _hp)
    {
        name = "DaGongJi";
        layer = "middle";
        moveable = false;
        hasElimina = false;
        id = 393;
        GetComponent();
        InitDirPos();
    }


    private bool hasFly = false;
    public bool IsDaGongJiFly
    {
        get
        {
            return isDaGongJiFly;
        }
    }




    public Vector2 AffectOriginPos
    {
        set
        {
            affectOriginPos = value;
        }
    }

    /// <summary>
    /// The colour string carries the current hp. The prefab is always the eight-vine variant.
    /// </summary>
    public override void createPiece()
    {
        pieceColor = "daGongJi_" + hp;
        m_piece = PrefabPoolManager.Singleton.SpawnObject("DaGongJi_8", PREFAB_TYPE.PIECE);
        SetSnowMonsterPosition();
        refreshComponent();
    }

    /// <summary>
    /// Direct crushes do nothing; hp only drops through the vine-removal paths.
    /// </summary>
    public override void onCrush(string origin)
    {
    }

    /// <summary>
    /// Hitting cell i removes the vines of that cell and of its two orthogonal neighbours in the
    /// block, leaving the diagonally opposite cell's two vines. For example, cell 0 clears cells 0,
    /// 1 and 3, which is 6 of 8 vines.
    /// </summary>
    public void OnBigHammer(int x, int y)
    {
        List<int> needElimin = new List<int>();//需要消除塔的编号
        for (int i = 0; i < bombPos.Count; i++)
        {
            if (bombPos[i].x == x)
            {
                if (bombPos[i].y == y)
                {
                    if (i == 0)
                    {
                        needElimin.Add(0);
                        needElimin.Add(1);
                        needElimin.Add(3);
                    }
                    else if (i == 1)
                    {
                        needElimin.Add(0);
                        needElimin.Add(1);
                        needElimin.Add(2);
                    }
                    else if (i == 2)
                    {
                        needElimin.Add(2);
                        needElimin.Add(1);
                        needElimin.Add(3);
                    }
                    else
                    {
                        needElimin.Add(0);
                        needElimin.Add(2);
                        needElimin.Add(3);
                    }
                }
            }
        }
        for (int e = 0; e < needElimin.Count; e++)
        {
            EliminateTengMan(needElimin[e]);
        }
    }



    public void OnLittleHammer(Point point)
    {
        for (int i = 0; i < bombPos.Count; i++)
        {
            if (bombPos[i].x == point.x)
            {
                if (bombPos[i].y == point.y)
                {
                    EliminateTengMan(i);
                }
            }
        }
    }

    private void SetSnowMonsterPosition()
    {
        // Centres the sprite on the 2×2 block by averaging the positions of its bottom-left and
        // top-right cells, then nudges it by a fixed offset.
        Vector3 pos = (Common.getPiecePosition(x, y) + Common.getPiecePosition(x + 1, y + 1)) / 2;
        m_piece.transform.position = new Vector3(pos.x + 0.07f, pos.y - 0.23f, 0);
        getGameObject().transform.SetParent(GameObject.Find("board/pieces").transform);
    }

    /// <summary>
    /// Relies on AffectOriginPos having been set to the cell of the match before this call.
    /// </summary>
    public override void onNormalAffect()
    {
        JudgeDir(affectOriginPos);
    }

    public override void onStriped()
    {
        onSpecialAffect();
    }

    public override void onSpecialAffect()
    {
        for (int i = 0; i < bombPos.Count; i++)
        {
            if (bombPos[i].x == affectOriginPos.x)
            {
                if (bombPos[i].y == affectOriginPos.y)
                {
                    EliminateTengMan(i);
                }
            }
        }
    }

    /// <summary>
    /// The origin only removes a vine when it is one of the eight neighbouring cells; any other
    /// position does nothing.
    /// </summary>
    private void JudgeDir(Vector2 origin)
    {
        for (int i = 0; i < dirPos.Count; i++)
        {
            if (dirPos[i].x == origin.x)
            {
                if (dirPos[i].y == origin.y)
                {
                    TengManAffect(i);
                }
            }
        }
    }

    /// <summary>
    /// Maps a block cell to the two vines on its outer sides. Cell 0 at (x,y) maps to vines 5 and
    /// 6, which face (x,y−1) and (x−1,y). Values outside 0–3 are ignored.
    /// </summary>
    public void EliminateTengMan(int i)
    {
        if (i == 0)
        {
            TengManAffect(5);
            TengManAffect(6);
        }
        else if (i == 1)
        {
            TengManAffect(3);
            TengManAffect(4);
        }
        else if (i == 2)
        {
            TengManAffect(1);
            TengManAffect(2);
        }
        else if (i == 3)
        {
            TengManAffect(0);
            TengManAffect(7);
        }
    }

    /// <summary>
    /// Each vine is counted once, because an already hidden vine is skipped. Nothing changes once
    /// the level target is finished. Resetting haveCheck makes the DaGongJi check state examine
    /// this obstacle again.
    /// </summary>
    private void TengManAffect(int index)
    {
        if (GridManager.Instance().targetManager.isFinishTarget)
        {
            return;
        }
        if (tengMans[index].gameObject.activeSelf)
        {
            tengMans[index].gameObject.SetActive(false);
            MainState_CheckDaGongJi.Instance().haveCheck = false;
            effects[index].gameObject.SetActive(true);
            hp--;
            animator.SetTrigger("Jump");
        }
    }

    private void InitDirPos()
    {
        dirPos = new List<Vector2>();
        dirPos.Add(new Vector2(x, y + 2));
        dirPos.Add(new Vector2(x + 1, y + 2));
        dirPos.Add(new Vector2(x + 2, y + 1));
        dirPos.Add(new Vector2(x + 2, y));
        dirPos.Add(new Vector2(x + 1, y - 1));
        dirPos.Add(new Vector2(x, y - 1));
        dirPos.Add(new Vector2(x - 1, y));
        dirPos.Add(new Vector2(x - 1, y + 1));

        bombPos = new List<Vector2>();
        bombPos.Add(new Vector2(x, y));
        bombPos.Add(new Vector2(x + 1, y));
        bombPos.Add(new Vector2(x + 1, y + 1));
        bombPos.Add(new Vector2(x, y + 1));
        // Gives the four touch children the grid coordinates of the block cells, so taps map to
        // cells. The "Touch" node needs at least four Piece children.
        pieces = m_piece.transform.Find("Touch").GetComponentsInChildren<Piece>();
        for (int i = 0; i < bombPos.Count; i++)
        {
            pieces[i].x = (int)bombPos[i].x;
            pieces[i].y = (int)bombPos[i].y;
        }
    }


    /// <summary>
    /// Zeroes the alpha of every renderer and mesh and caches them in renders and meshInstance.
    /// Hide and Show loop over those arrays.
    /// </summary>
    public void ResetAlpha()
    {
        animator.enabled = false;
        renders = m_piece.GetComponentsInChildren<SpriteRenderer>();
        meshInstance = m_piece.GetComponentsInChildren<SpriteMeshInstance>();
        Color c = Color.white;
        for (int i = 0; i < renders.Length; i++)
        {
            c = renders[i].color;
            renders[i].color = new Color(c.r, c.g, c.b, 0);
        }
        for (int i = 0; i < meshInstance.Length; i++)
        {
            c = meshInstance[i].color;
            meshInstance[i].color = new Color(c.r, c.g, c.b, 0);
        }
    }

    /// <summary>
    /// Fades everything out over one second after the delay and deactivates the object once the
    /// fade ends.
    /// </summary>
    public void Hide(float time)
    {
        animator.enabled = false;
        for (int i = 0; i < renders.Length; i++)
        {
            LeanTween.alpha(renders[i].gameObject, 0, 1f).delay = time;
        }
        for (int i = 0; i < meshInstance.Length; i++)
        {
            LeanTween.alpha(meshInstance[i].gameObject, 0, 1f).delay = time;
        }
        LeanTween.delayedCall(time + 1f,()=> { m_piece.SetActive(false); });
    }

    /// <summary>
    /// Fades back in after the delay; the animator restarts as the fade begins.
    /// </summary>
    public void Show(float time)
    {
        for (int i = 0; i < renders.Length; i++)
        {
            LeanTween.alpha(renders[i].gameObject, 1, 1f).delay = time;
        }
        for (int i = 0; i < meshInstance.Length; i++)
        {
            LeanTween.alpha(meshInstance[i].gameObject, 1, 1f).delay = time;
        }
        LeanTween.delayedCall(time, () => { animator.enabled = true; });
    }

    private void GetComponent()
    {
        // The vine renderers come from the children of "Cane vine", and eight effect children sit
        // under its "effect" node. Each effect starts hidden and is shown when its vine is
        // removed.
        Transform tengMan = m_piece.transform.Find("Cane vine").transform;
        tengMans = tengMan.GetComponentsInChildren<SpriteRenderer>();
        animator = m_piece.transform.Find("Cock").GetComponent<Animator>();
        sprite = m_piece.transform.Find("Cock/SpriteMesh/JiGuan").GetComponent<SpriteMeshInstance>();
        effects = new List<Transform>();
        for (int i = 0; i < 8; i++)
        {
            Transform effect = tengMan.Find("effect").GetChild(i);
            effects.Add(effect);
            effect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Separate from Fly: this only starts the animation, and isDaGongJiFly keeps it from being
    /// triggered twice.
    /// </summary>
    public void CheckCrush()
    {
        if (hp <= 0 && !isDaGongJiFly)
        {
            animator.SetBool("Fly", true);
            isDaGongJiFly = true;
        }
    }

    /// <summary>
    /// hasFly guards the exit so it runs once, even if the fly flag was cleared earlier.
    /// </summary>
    public void Fly()
    {
        if (hp <= 0 && !hasFly)
        {
            hasFly = true;
            LeanTween.delayedCall(0.25f, OnJumpEnd);
        }
    }

    /// <summary>
    /// Timeline from here: the shrink starts at once, the random crushes start at 0.8 s, and the
    /// object is destroyed and the fly flag cleared at 1 s.
    /// </summary>
    private void OnJumpEnd()
    {
        m_piece.GetComponentInChildren<SpriteRenderer>().enabled = false;
        GSoundManager.instance.PlayAudio(51);
        m_piece.GetComponentInChildren<SpriteRenderer>().enabled = true;

        LeanTween.delayedCall(1f,
            () =>
            {
                isDaGongJiFly = false;
                GameObject.Destroy(m_piece);
            });
        LeanTween.delayedCall(0.8f, () => RandomEliminate());
        DaGongJiDisappear();
    }

    private void DaGongJiDisappear()
    {
        if (LeanTween.isTweening(m_piece))
        {
            LeanTween.cancel(m_piece);
        }
        // When the shrink completes, the four covered cells stop pointing at this obstacle, so
        // later drops can fill them.
        LeanTween.scale(m_piece, new Vector3(0, 0, 0.5f), disappearTime)
            .setEase(LeanTweenType.easeOutQuad)
            .setOnComplete(() =>
            {
                if (layer == "middle" && layer == "middle")
                {
                    for (int i = 0; i < bombPos.Count; i++)
                    { 
                        gridManager.m_grids[(int)bombPos[i].x, (int)bombPos[i].y].middlePiece = null;
                    }
                }

            });
        playDisappearEffect();
    }

    /// <summary>
    /// Collects matching cells only while crushes remain, then takes random picks layer by layer.
    /// Points that Eliminate refuses are dropped without using up a crush.
    /// </summary>
    private void ContinusSeekAndEliminate(List<Point> list, Func<BasePiece, BasePiece, BasePiece, bool> FindFunc)
    {
        List<Point> topList = new List<Point>();
        List<Point> bottomList = new List<Point>();
        List<Point> middleList = new List<Point>();
        List<Point> underList = new List<Point>();
        List<List<Point>> layerList = new List<List<Point>>();
        int randomNum = 0;

        if (eliminCount > 0)
        {
            GetCollectObstaclePieces(list, FindFunc);
        }
        // The lists are passed in a different order from the parameter names. This list gets
        // bottom-layer points and the bottom list gets middle-layer points, so the order processed
        // is top, middle, bottom, under.
        SortByLayer(list, topList, middleList, bottomList, underList);

        layerList.Add(topList);
        layerList.Add(bottomList);
        layerList.Add(middleList);
        layerList.Add(underList);

        for (int j = 0; j < layerList.Count; j++)
        {
            Point point = null;
            while (layerList[j].Count > 0 && eliminCount > 0)
            {
                randomNum = UnityEngine.Random.Range(0, layerList[j].Count);
                point = layerList[j][randomNum];
                if (Eliminate(point))
                {
                    eliminCount--;
                }
                layerList[j].RemoveAt(randomNum);
            }
        }
    }

    /// <summary>
    /// Sorts each point by the layer of its highest piece. Points whose layer is none of the four
    /// are discarded.
    /// </summary>
    private void SortByLayer(List<Point> list, List<Point> topList, List<Point> bottomList
        , List<Point> middleList, List<Point> underList)
    {
        Point point = null;
        for (int i = 0; i < list.Count; i++)
        {
            point = list[i];
            BasePiece piece = gridManager.m_grids[point.x, point.y].getHighestPieceByJia();
            switch (piece.layer)
            {
                case "middle":
                    middleList.Add(point);
                    break;
                case "top":
                    topList.Add(point);
                    break;
                case "bottom":
                    bottomList.Add(point);
                    break;
                case "under":
                    underList.Add(point);
                    break;
                default:
                    break;
            }
        }       
    }

    /// <summary>
    /// Three passes in priority order: collectible obstacles, other crushable obstacles, then plain
    /// "normal" pieces. They share the eliminCount budget, so at most four pieces are crushed in
    /// total.
    /// </summary>
    public void RandomEliminate()
    {
        List<Point> collectList = new List<Point>();
        List<Point> canCrushList = new List<Point>();
        List<Point> normalList = new List<Point>();
        ContinusSeekAndEliminate(collectList, CollectObstacle); 
        ContinusSeekAndEliminate(canCrushList, CanEliminateObstacle);
        ContinusSeekAndEliminate(normalList, NormalPiece);
    }

    /// <summary>
    /// Refuses collect and bomb pieces, this obstacle itself, and cells over an unavailable flip
    /// door. Marking HasFind keeps a cell out of later passes' searches. The crush waits 0.6 s so
    /// it lands when the feather flight ends. Each accepted point also schedules its own switch to
    /// the check-and-crush state at 1.6 s.
    /// </summary>
    private bool Eliminate(Point point)
    {
        BasePiece piece = GridManager.Instance().m_grids[point.x, point.y].getHighestPieceByJia();
        if (piece != null && piece.pieceColor != "collect" && piece.pieceColor != "bomb" && piece.name != "DaGongJi" && SpecialDealFlipDoor(point))
        { 
            gridManager.m_grids[point.x, point.y].HasFind = true;
            Debug.Log("JOHNDOE 消除" + point.x + point.y);
            changePiece(point);
            LeanTween.delayedCall(0.6f, () =>
            {
                piece.onCrush("Special");
                GSoundManager.instance.PlayAudio(28);
                // Crushing these pieces clears the matching state flags so those states run their
                // checks again.
                if (piece.pieceColor == "bees")
                {
                    MainState_CheckBees.Instance().haveSplit = false;
                }
                if (piece.name == "honeyPot")
                {
                    MainState_CheckHoneyPot.Instance().haveCheck = false;
                }
                if (piece.name == "tree")
                {
                    MainState_CheckDye.Instance().haveChecked = false;
                }
            });
            LeanTween.delayedCall(1.6f, () =>
            {
                GridManager.Instance().main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                GridManager.Instance().hiddenManager.crushHiddens();
            });
            return true;
        }
        return false;
    }

    //现阶段对FlipDoor的特殊处理
    private bool SpecialDealFlipDoor(Point point)
    {
        FlipDoor flip = gridManager.m_grids[point.x, point.y].underPiece as FlipDoor;
        if (flip != null)
        {
            if (!flip.avaliable)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Flies a feather effect from this obstacle to the target cell along a four-point Bézier path.
    /// Its two middle points sit half a cell gap below the start, or above it when the start is
    /// higher than the target. When the start and target share an x, one middle point is shifted
    /// sideways at random by half a gap so the path is not a straight line. The effect flies for
    /// 0.6 s and returns to the pool at 1.2 s.
    /// </summary>
    private void changePiece(Point to)
    {
        GameObject piece = PrefabPoolManager.Singleton.SpawnObject("yumao", PREFAB_TYPE.EFFECT);
        piece.transform.position = m_piece.transform.position + new Vector3(0.0f, 0.0f, -5);
        Vector3 mid = new Vector3(Common.getPiecePosition(to.x, to.y).x, piece.transform.position.y - Constants.gapoffest / 2, 0);
        Vector3 mid2 = new Vector3(piece.transform.position.x, piece.transform.position.y - Constants.gapoffest / 2, 0);

        if (piece.transform.position.y > Common.getPiecePosition(to.x, to.y).y)
        {
            mid = new Vector3(Common.getPiecePosition(to.x, to.y).x, piece.transform.position.y + Constants.gapoffest / 2, 0);
            mid2 = new Vector3(piece.transform.position.x, piece.transform.position.y + Constants.gapoffest / 2, 0);
        }

        if (piece.transform.position.x == Common.getPiecePosition(to.x, to.y).x)
        {
            mid.x += ToolsFunctions.GetRandom(0, 2) != 0 ? -Constants.gapoffest / 2 : Constants.gapoffest / 2;
        }


        Vector3[] path = { piece.transform.position,
                            mid,
                            mid2,
                         Common.getPiecePosition(to.x, to.y)} ;
        LTBezierPath ltPath = new LTBezierPath(path);
        LeanTween.move(piece, ltPath.pts, 0.6f).setEase(LeanTweenType.easeOutQuad);
        LeanTween.delayedCall(1.2f, () =>
        {
            PrefabPoolManager.Singleton.DespawnObject(piece, PREFAB_TYPE.EFFECT);
        }
        );
    }

    /// <summary>
    /// Scans only cells valid in the level config and tests the middle, top and bottom pieces; the
    /// under layer is not checked. Cells already marked HasFind are skipped.
    /// </summary>
    private void GetCollectObstaclePieces(List<Point> list, Func<BasePiece, BasePiece, BasePiece, bool> FindFunc)
    {
        Level level = gridManager.getLevelConfig();
        BasePiece middlePiece = null;
        BasePiece topPiece = null;
        BasePiece bottomPiece = null;
        for (int i = 0; i < level.getColumn(); i++)
        {
            for (int j = 0; j < level.getRow(); j++)
            {
                if (level.isValid(i, j))
                {
                    middlePiece = gridManager.m_grids[i, j].middlePiece;
                    topPiece = gridManager.m_grids[i, j].topPiece;
                    bottomPiece = gridManager.m_grids[i, j].bottomPiece;
                    if (FindFunc(middlePiece, topPiece, bottomPiece)
                        && !gridManager.m_grids[i, j].HasFind)
                    {
                        list.Add(new Point(i, j));
                    }
                }
            }
        }
    }

    private bool CollectObstacle(BasePiece middlePiece, BasePiece topPiece, BasePiece bottomPiece)
    {
        if (CheckCollectObstacle(middlePiece)
            || CheckCollectObstacle(bottomPiece)
            || CheckCollectObstacle(topPiece))
        {
            return true;
        }
        return false;
    }

    private bool CheckCollectObstacle(BasePiece piece)
    {
        // A collectible obstacle qualifies only if it is also eliminable and not already crushing.
        return piece != null && IsCollectObstacle(piece) && !piece.isCrushing
              && Common.IsAObstacleCanEliminate(piece.name);
    }

    private bool CanEliminateObstacle(BasePiece middlePiece, BasePiece topPiece, BasePiece bottomPiece)
    {
        if (CheckCanEliminate(middlePiece)
            || CheckCanEliminate(bottomPiece)
            || CheckCanEliminate(topPiece))
        {
            return true;
        }
        return false;
    }

    private bool CheckCanEliminate(BasePiece piece)
    {
        return piece != null && Common.IsAObstacleCanEliminate(piece.name) && !piece.isCrushing;
    }

    /// <summary>
    /// Only a middle piece named "normal" that is not crushing qualifies; top and bottom pieces are
    /// ignored.
    /// </summary>
    private bool NormalPiece(BasePiece middlePiece, BasePiece topPiece, BasePiece bottomPiece)
    {
        if (middlePiece != null && middlePiece.name == "normal" && !middlePiece.isCrushing)
        {
            return true;
        }
        return false;
    }

    private bool IsCollectObstacle(BasePiece piece)
    {
        if (Common.isStringAObstacle(piece.name) && Common.IsCollectPiece(piece.name))
        {
            return true;
        }
        return false;
    }
}
