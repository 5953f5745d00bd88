/*
 * Turns pointer input on a board piece into either a swap or a tap. OnPointerDown records the
 * touch in world space. During a drag, each OnDrag compares the pointer with that point, and once
 * the offset passes the minimum distance it plays a direction effect and asks GridManager to swap
 * the piece with its neighbour. A release without a drag is handled as a tap. Both paths are
 * skipped while the grid's touch lock is set or no steps are left.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using ClientCore;
using ClientCore.MatchGame.Util;

/// <summary>
/// 宝石触摸事件
/// </summary>
public class PieceTouch : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IBeginDragHandler, IPointerUpHandler, IDragHandler, IEndDragHandler
{
    private bool dragBegin;
    private bool dragEnd;

	//开始触摸点
    private Vector3 startPos;
	//移动的最小距离
    private static float g_miniDistance = 0.5f;
    //获取宝石信息组件
	private Piece pieceInfo;

    public bool moveable = true;

    public float GMiniDistance
    {
        get { return g_miniDistance; }
        set { g_miniDistance = value; }
    }

	//起始和结束X,Y
    private int posX, posY;

    void Start()
    {
        
    }

	//判断方向
    public static Point detectDirection(Vector3 positon, PointerEventData eventData, float minidistance)
    {
        Vector3 v3 = getWorldPosition(eventData.position);
        Vector3 v12 = positon;
        //获取X、Y轴的差值
        float tPosX = v3.x - v12.x;
        float tPosY = v3.y - v12.y;
        float tAbsX = Math.Abs(tPosX);
        float tAbsY = Math.Abs(tPosY);
        Point p = new Point(0, 0);

		//判断是否为合法拖动
        if (tAbsX >= minidistance || tAbsY >= minidistance)
        {
			//判断是横向拖动还是纵向
            if (Math.Abs(tPosX) > Math.Abs(tPosY))
            {
                if (tPosX > 0)
                {
                    p.x = 1;
                    return p;
                }
                else
                {
                    p.x = -1;
                    return p;
                }
            }
            else
            {
                if (tPosY > 0)
                {
                    p.y = 1;
                    return p;
                }
                else
                {
                    p.y = -1;
                    return p;
                }
            }
        }
        else
        {
            return p;
        }
    }

    void Update()
    {
    }

	//屏幕坐标转换为游戏世界坐标(与透视图坐标一致)
    private static Vector3 getWorldPosition(Vector2 pos)
    {
        Vector3 screenPos = new Vector3(pos.x, pos.y, 10.0f);
        Vector3 v2 = ToolsFunctions.GetCurrentCamera().ScreenToWorldPoint(screenPos);
        return v2;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (moveable)
        {
            dragBegin = true;
            dragEnd = false;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragBegin && !dragEnd && moveable && !GridManager.Instance().touchLock && !GridManager.Instance().itemLock)
        {

            if (GridManager.Instance().targetManager.getStep() <= 0)
            {
                return;
            }
			//获取拖动方向
            Point p = detectDirection(startPos, eventData, g_miniDistance);

            //检查宝石
			Piece pce = this.gameObject.GetComponent<Piece>();
			//检查是否是合法拖动
            if (GridManager.Instance().level.isValid(pce.x + p.x, pce.y + p.y))
            {
                //拖动的宝石，棒棒糖单位，以及另一个非棒棒糖宝石单位
				BasePiece sourcePce = GridManager.Instance().m_grids[pce.x, pce.y].middlePiece;
                BasePiece otherPce = GridManager.Instance().m_grids[pce.x + p.x, pce.y + p.y].middlePiece;

                // Reset before the direction calls, so that only those calls can stop the swap
                // below.
                GridManager.Instance().isStopMove = false;

				//根据不同方向进行判断
                if (p.x > 0)
                {
                    //特效，可能会提前终止棒棒糖移动且可能对其他宝石造成影响
                    UseExPieceEffect("E_XCright");
                    GridManager.Instance().UsePopsicle(sourcePce, otherPce, "popsicle_1", "popsicle_2");
                    //移动宝石
                    GridManager.Instance().PopsiclePieceMoveAni(sourcePce, otherPce, 0.5f, 0, 0.2f, 0);
                }
                if (p.x < 0)
                {
                    UseExPieceEffect("E_XCleft");
                    GridManager.Instance().UsePopsicle(sourcePce, otherPce, "popsicle_2", "popsicle_1");
                    GridManager.Instance().PopsiclePieceMoveAni(sourcePce, otherPce, -0.5f, 0, -0.2f, 0);
                }
                if (p.y > 0)
                {
                    UseExPieceEffect("E_XCup");
                    GridManager.Instance().UsePopsicle(sourcePce, otherPce, "popsicle_3", "popsicle_4");
                    GridManager.Instance().PopsiclePieceMoveAni(sourcePce, otherPce, 0, 0.5f, 0, 0.2f);
                }
                if (p.y < 0)
                {
                    UseExPieceEffect("E_XCdown");
                    GridManager.Instance().UsePopsicle(sourcePce, otherPce, "popsicle_4", "popsicle_3");
                    GridManager.Instance().PopsiclePieceMoveAni(sourcePce, otherPce, 0, -0.5f, 0, -0.2f);
                }

				//如果不是错误方向且移动没有被终止了
                if ((!(p.x == 0 && p.y == 0)) && (!GridManager.Instance().isStopMove))
                {
                    //滑动结束
					dragEnd = true;
                    //交换宝石
                    GridManager.Instance().SwapPiece(pce.x, pce.y, p);
                }
            }
        }
    }

    private void UseExPieceEffect(string effectName)
    {
        GameObject effect = null;
        effect = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(effectName, PREFAB_TYPE.EFFECT, 1);
        if (effect != null)
        {
            effect.transform.position = transform.position + new Vector3(0, 0, 0.1f);
            // Parented to the piece so the effect moves with it; the scheduled despawn below
            // returns it to the pool 15 FrameScheduler ticks later.
            effect.transform.SetParent(transform);
        }
        FrameScheduler.Instance().add(15, () =>
        {
            if (effect != null)
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
        });
    }


    public void OnEndDrag(PointerEventData eventData)
    {
        // dragBegin stays true until the next pointer down, so the release that ends a drag is
        // never taken as a tap.
        dragEnd = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        startPos = getWorldPosition(eventData.position);
        // Cleared so that a release with no drag in between counts as a tap in OnPointerUp.
        dragBegin = false;
    }

	//弹起
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!dragBegin && !dragEnd && !GridManager.Instance().touchLock)
        {

            if (GridManager.Instance().targetManager.getStep() <= 0)
            {
                return;
            }
			//道具单独处理
            if (GridManager.Instance().gameItem != null)
            {
                Piece pce = this.gameObject.GetComponent<Piece>();
                GridManager.Instance().gameItem.onClickPiece(pce.x, pce.y);
            }
            else    
            {
                //shader效果处理											//游戏没有被锁定
                if (!GridManager.Instance().itemLock)
                {
                    Piece pce = this.gameObject.GetComponent<Piece>();
                    GridManager.Instance().playPieceSelectedAnimation(GridManager.Instance().m_grids[pce.x, pce.y].getHighestPiece());
                }
            }
            // Runs on every accepted tap, whether or not an item handled it.
            MoveHelper.resetPiece();
        }
    }
}
