/*
 * One board cell, holding up to four stacked pieces (top, middle, bottom, under) plus conveyor and
 * jam pieces, and the rules for dropping into the cells below it. initBlankInfo must run before
 * checkDrop or createPortal, because it allocates dropCheckPositions. A cell's highest piece (top
 * or middle) decides whether it counts as blank or as an obstacle, and an unavailable FlipDoor in
 * the under layer also makes it an obstacle. Tap cells hold a queue of piece ids with a preview
 * effect, and a portal cell checks its portal exit instead of the cells below.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientCore.MatchGame.Piece;
using MatchGame.MapEditor;

namespace ClientCore
{
    public class Grid
    {
        public BasePiece topPiece;
        private BasePiece _middlePiece;
        public BasePiece bottomPiece;
        public BasePiece underPiece;
        public BasePiece conveyorPiece; 
        public BasePiece jamPiece; //现存的草果酱
        /// <summary>
        /// One flag per entry of Constants.gridBottomBlankOffset, set by initBlankInfo and
        /// createPortal; checkDrop only tries slots whose flag is true.
        /// </summary>
        public bool[] bottomBlank = new bool[3];

        private int dropCheckCount;
        /// <summary>
        /// Stays null until initBlankInfo runs; createPortal overwrites slot 1 with the portal
        /// exit.
        /// </summary>
        private Point[] dropCheckPositions;
        public GameObject gridObstacleEffect;

        public bool enabled;
        public int fishCount;
        public bool isConveyorStraight;
        private bool _isDroping;
        public bool isPort;
        public bool isPortalIn;
        public bool isPortalOut;
        public bool isTargetByStrawberry;
        public bool isTargetByTree;

        public string lastPiece = string.Empty;
        public int lastPieceSameCount;

        public GameObject m_grid;
        public GameObject portalEffect;
        public PortalType portalType;

        public float portSpeed;
        public PortType portType;
        public GameObject tapEffect;
        /// <summary>
        /// Expanded id queue built by initTap, with each piece id repeated as many times as its
        /// count.
        /// </summary>
        public List<int> tapList = new List<int>();
        public int x;
        public int y;

        /// <summary>
        /// Chooses an alternating background prefab: even rows use 1 + x%2 and odd rows use 2 -
        /// x%2. For example (0,0) gives 01, (1,0) gives 02, (0,1) gives 02 and (1,1) gives 01, a
        /// checkerboard. Disabled cells spawn nothing, and m_grid stays null for them.
        /// </summary>
        public Grid(LogicMain _main, int x, int y, bool enabled)
        {
            this.x = x;
            this.y = y;
            this.enabled = enabled;
            this.lastPieceSameCount = 0;
            int type = this.y % 2 != 0 ? 2 - this.x % 2 : 1 + this.x % 2;
            if (this.enabled)
            {
                m_grid = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("game_elementgrid_0" + type,
                    PREFAB_TYPE.PIECE, 1);
                this.setPosition();
            }
        }

        public BasePiece middlePiece
        {
            get { return _middlePiece; }
            set { _middlePiece = value; }
        }

        public bool isDroping { get { return _isDroping; } set { _isDroping = value; } }

        /// <summary>
        /// 放置物件
        /// </summary>
        /// <param name="layer">0: top 1: middle 2: bottom 3: under</param>
        public void SetPiece(BasePiece piece, int layer)
        {
            if (piece != null)
            {
                piece.setPosition(this.x, this.y);
                piece.x = x;
                piece.y = y;
                piece.refreshComponent();
                piece.isMoving = false;
            }
            switch (layer)
            {
                case 1:
                    this._middlePiece = piece;
                    break;
                case 0:
                    this.topPiece = piece;
                    break;
                case 2:
                    this.bottomPiece = piece;
                    break;
                case 3:
                    this.underPiece = piece;
                    break;
                default:
                    break;
            }
            this.isDroping = false;
        }

        /// <summary>
        /// Scans the below slots in offset order and stops at the first flagged one that is blank,
        /// whether or not a drop then happens. A drop is attempted only in RANDOM drop mode, and
        /// the result is true only when PieceDropManager.DropPieceTo returns true for this cell and
        /// that neighbour.
        /// </summary>
        public bool checkDrop()
        {
            bool result = false;
            for (int i = 0; i < dropCheckCount; i++)
            {
                if (this.bottomBlank[i] && this.checkGridIsBlank(this.dropCheckPositions[i].x, this.dropCheckPositions[i].y))
                {
                    Grid g = GridManager.Instance().m_grids[this.dropCheckPositions[i].x, this.dropCheckPositions[i].y];
                    if ((Constants.pieceDropType == PieceDropType.RANDOM) &&
                        PieceDropManager.DropPieceTo(this, g, this.isPortalIn)) //掉落积木
                    {
                        result = true;
                    }

                    break;                    
                }
            }

            return result;
        }

        public bool HasFind
        {
            get;
            set;
        }

        /// <summary>
        /// The bottom and under layers do not matter here: a cell is blank when its top and middle
        /// are empty and no drop into it is pending. The grid is indexed without a bounds check,
        /// and checkDrop calls this only for slots that initBlankInfo has validated.
        /// </summary>
        public bool checkGridIsBlank(int x, int y)
        {
            Grid grid = GridManager.Instance().m_grids[x, y];
            return (grid.getHighestPiece() == null && !grid.isDroping);
        }

        /// <summary>
        /// 创建传送带
        /// </summary>
        public void createConveyor(float zRotation, bool isStraight, bool isFlip)
        {
            this.isConveyorStraight = isStraight;
            this.conveyorPiece = new Conveyor(this.x, this.y, isStraight);
            this.conveyorPiece.getGameObject().transform.Rotate(0f, 0f, zRotation);
            if (isFlip)
                this.conveyorPiece.getGameObject().transform.Rotate(0, 180, 180);
            if (!isStraight)
            {
                this.conveyorPiece.getGameObject().transform.Rotate(0f, 180f, 180f);
            }
            else
            {
                this.conveyorPiece.getGameObject().transform.Rotate(0f, 0f, 180f);
                this.conveyorPiece.getGameObject().transform.localScale = new Vector3(-1f, 1f, 1f);
            }

        }

        /// <summary>
        /// 创建草果酱
        /// </summary>
        public void createJam()
        {
            if (this.jamPiece == null)
            {
                this.jamPiece = PieceCreater.createPieceByConfigName("jam", this.x, this.y);
            }
        }

        /// <summary>
        /// Leaves only the middle check slot active and points it at portal_out, so checkDrop looks
        /// at the portal exit instead of the cells below.
        /// </summary>
        public void createPortal(PortalType portal)
        {
            this.portalType = portal;
            this.bottomBlank[1] = true;
            this.bottomBlank[0] = false;
            this.bottomBlank[2] = false;
            this.dropCheckPositions[1].x = (int)portal.portal_out.x;
            this.dropCheckPositions[1].y = (int)portal.portal_out.y;
        }

        /// <summary>
        /// 创建传送带出口
        /// </summary>
        public void createStream()
        {
            if (!this.isObstacle() && this.bottomPiece == null)
            {
                this.bottomPiece = PieceCreater.createPieceByConfigName("stream", this.x, this.y);
                GridManager.Instance().targetManager.CrushPiece(this.bottomPiece);
            }
        }

        private void createTapEffect()
        {
            string name = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.TAP);
            this.tapEffect = EffectManager.playEffectByName(name, Common.getPiecePosition(this.x, this.y + 1) - new Vector3(0, Constants.gap / 2), Vector3.zero, "board");
        }

        /// <summary>
        /// First counts the ids greater than 6, then spawns each of those at 0.4 scale one row
        /// above the cell and spreads them by that count: one stays centred, two sit at -0.12 and
        /// +0.12, and three make one raised by 0.1 with two lowered by 0.1 and spread. The offsets
        /// use k, the index among the special pieces only, so with two pieces the first special
        /// one goes left and the second goes right.
        /// </summary>
        private void createTapPieces()
        {
            int specialnum = 0;
            for (int i = 0; i < this.portType.pieces.Count; i++)
            {
                if (this.portType.pieces[i] > 6)
                {
                    specialnum++;
                }
            }
            int k = 0;
            for (int j = 0; j < this.portType.pieces.Count; j++)
            {
                if (this.portType.pieces[j] > 6)
                {
                    var piece = PieceCreater.createPieceByConfigName(Common.getPiecePrefabNameByID(this.portType.pieces[j]), this.x, this.y);
                    piece.m_piece.transform.position = Common.getPiecePosition(this.x, this.y + 1);
                    piece.m_piece.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
                    switch (specialnum)
                    {
                        case 1:
                            break;
                        case 2:
                            piece.m_piece.transform.position += new Vector3(k == 0 ? -0.12f : 0.12f, 0, 0);
                            break;
                        case 3:
                            if (k == 0)
                                piece.m_piece.transform.position += new Vector3(0, 0.1f, 0);
                            else
                                piece.m_piece.transform.position += new Vector3(k == 1 ? -0.12f : 0.12f, -0.1f, 0);
                            break;
                        default:
                            break;
                    }
                    k++;
                }
            }
        }

        public GameObject getGameObject()
        {
            return this.m_grid;
        }

        /// <summary>
        /// Checks all four layers from the top down, unlike getHighestPiece, which stops at the
        /// middle; it returns null only when every layer is empty.
        /// </summary>
        public BasePiece getHighestPieceByJia()
        {
            if (this.topPiece != null)
            {
                return this.topPiece;
            }
            else if (this.middlePiece != null)
            {
                return this.middlePiece;
            }
            else if (this.bottomPiece != null)
            {
                return this.bottomPiece;
            }
            else if (this.underPiece != null)
            {
                return this.underPiece;
            }
            return null;
        }

        /// <summary>
        /// Searches from the bottom layer upward but never returns the under piece.
        /// </summary>
        public BasePiece GetBottomPiece()
        {
            if (this.bottomPiece != null)
            {
                return this.bottomPiece;
            }
            if (this.middlePiece != null)
            {
                return this.middlePiece;
            }
            return this.topPiece;
        }

        /// <summary>
        /// Looks at the top and middle layers only; the blank, obstacle and skip checks all depend
        /// on this.
        /// </summary>
        public BasePiece getHighestPiece()
        {
            if (this.topPiece != null)
            {
                return this.topPiece;
            }
            return this.middlePiece;
        }

        /// <summary>
        /// Returns "random" when the middle layer is empty or holds something other than a
        /// NormalPiece.
        /// </summary>
        public string getMiddlePieceColor()
        {
            if (this.middlePiece != null && this.middlePiece is NormalPiece)
            {
                return ((NormalPiece)this.middlePiece).pieceColor;
            }
            return "random";
        }

        /// <summary>
        /// Ice counts only while its hp is positive.
        /// </summary>
        public bool haveIce()
        {
            return ((this.bottomPiece != null) && (this.bottomPiece.name == "ice")) && (this.bottomPiece.hp > 0);
        }

        public bool haveStream()
        {
            return (this.bottomPiece != null) && (this.bottomPiece.name == "stream");
        }

        /// <summary>
        /// Each slot's target is one row lower (y - 1), shifted by
        /// Constants.gridBottomBlankOffset[i]. A slot is active only when the config marks that
        /// cell valid and that cell is not a port. Because &amp;&amp; short-circuits, isValid runs
        /// first, so m_grids is never indexed at invalid positions. Positions are stored even for
        /// inactive slots.
        /// </summary>
        public void initBlankInfo()
        {
            this.dropCheckPositions = new Point[3];
            this.dropCheckCount = 3;

            for (int i = 0; i < 3; i++)
            {
                this.bottomBlank[i] = GridManager.Instance().getLevelConfig().isValid(this.x + Constants.gridBottomBlankOffset[i],
                    this.y - 1) && !GridManager.Instance().m_grids[this.x + Constants.gridBottomBlankOffset[i], this.y - 1].isPort;
                this.dropCheckPositions[i] = new Point(this.x + Constants.gridBottomBlankOffset[i], this.y - 1);
            }
        }

        /// <summary>
        /// 设置收集物提示特效
        /// </summary>
        public void initCollectTip()
        {
            if (this.m_grid == null)
            {
                Debug.LogError("关卡配置错误，此处设置了一个收集物口袋，但此格子并未开启:" + this.ToString());
                return;
            }
            GameObject piece = BasePiece.InstantiatePiece("tip_lingdang");

            piece.transform.parent = this.m_grid.transform;

            piece.transform.position = this.m_grid.transform.position + new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Clearing first keeps a second call from appending to the queue. Only port type 3 builds
        /// the queue; for example, pieces {7, 2} with counts {2, 1} give [7, 7, 2]. The tap effect
        /// and preview pieces are then created.
        /// </summary>
        public void initTap()
        {
            this.tapList.Clear();
            if (this.portType.type == 3)
            {
                for (int i = 0; i < this.portType.pieces.Count; i++)
                {
                    for (int j = 0; j < this.portType.counts[i]; j++)
                    {
                        this.tapList.Add(this.portType.pieces[i]);
                    }
                }
                this.createTapEffect();
                this.createTapPieces();
            }
        }

        /// <summary>
        /// True for cells whose highest piece is an obstacle not listed by
        /// Common.isStringAObstacleNeedCompute, or is being crushed. getHighestPiece is
        /// dereferenced without a null check, so the cell must hold a top or middle piece.
        /// </summary>
        public bool isNoNeedToCompute()
        {
            return ((this.isObstacle() && !Common.isStringAObstacleNeedCompute(this.getHighestPiece().name)) || this.getHighestPiece().isCrushing);
        }

        /// <summary>
        /// A cell is an obstacle when its top or middle piece is an obstacle that cannot move, or
        /// when its under piece has id 331, the id FlipDoor sets, and that door is not available.
        /// </summary>
        public bool isObstacle()
        {
            if (this.getHighestPiece() != null && this.getHighestPiece().isObstacle && !this.getHighestPiece().moveable)
            {
                return true;
            }
            if (this.underPiece != null && this.underPiece.id == 331)
            {
                FlipDoor door = this.underPiece as FlipDoor;
                if (!door.avaliable)
                {
                    return true;
                }
            }
            return false;
        }

        public void moveConveyor()
        {
        }

        /// <summary>
        /// Crushing the middle layer also crushes the bottom piece and the jam once each with
        /// origin "Normal", and the jam reference is dropped so it cannot be hit twice. Crushing
        /// the top layer turns the middle piece's effect back on.
        /// </summary>
        public void onPieceCrush(string origin)
        {
            if ((origin == "middle") && this.bottomPiece != null)
            {
                this.bottomPiece.onCrush("Normal");
            }
            if (origin == "middle" && this.jamPiece != null)
            {
                this.jamPiece.onCrush("Normal");
                this.jamPiece = null;
            }
            if (origin == "top" && this.middlePiece != null)
            {
                this.middlePiece.setEffectActive(true);
            }
        }

        /// <summary>
        /// Each tap raises the Animator's "count" and lowers it again after a FrameScheduler delay
        /// of 40, so overlapping taps stack and then unwind.
        /// </summary>
        public void playTapEffect()
        {
            if (this.tapEffect != null)
            {
                Animator animator = this.tapEffect.GetComponent<Animator>();
                animator.SetInteger("count", animator.GetInteger("count") + 1);
                FrameScheduler.Instance().add(40, delegate
                {
                    animator.SetInteger("count", animator.GetInteger("count") - 1);
                });
            }
        }

        /// <summary>
        /// Matches by the type-name string of the piece's class or its direct base class, so a
        /// class deeper in the hierarchy is not recoloured.
        /// </summary>
        public void setMiddlePieceColor(string color)
        {
            if (this.middlePiece != null && (this.middlePiece.GetType().ToString() == "NormalPiece" || this.middlePiece.GetType().BaseType.ToString() == "NormalPiece"))
            {
                ((NormalPiece)this.middlePiece).pieceColor = color;
            }
        }

        /// <summary>
        /// Looks up "board/grids" on every call to use as the parent, and copies that parent's
        /// layer to the cell object and its children; it needs m_grid, so it applies to enabled
        /// cells only.
        /// </summary>
        public void setPosition()
        {
            this.getGameObject().transform.position = Common.getGridPosition(this.x, this.y);
            this.getGameObject().transform.SetParent(GameObject.Find("board/grids").transform);
            ToolsFunctions.SetLayer(m_grid, m_grid.transform.parent.gameObject.layer, true);
        }

        public override string ToString()
        {
            return string.Format("x:{0},y:{1}", x, y);
        }
    }
}
