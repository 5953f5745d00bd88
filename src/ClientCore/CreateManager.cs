/*
 * Builds the match board for the current level, keeps it invisible while it loads, and later fades
 * it in or out with a diagonal stagger. CreateBoard runs a fixed chain of steps: size from the
 * level, prefab preload, grids, ports, blank info, portals, pieces and obstacles, collect tips,
 * effect preload, and finally AlphaZero, which blanks everything just built. initOther later
 * reveals the board through GridShow, and GridHide fades it away. The GridManager singleton holds
 * the grid array and a reference to this component, which Awake registers. The coordinate-keyed
 * dictionaries let the fades reach obstacle, portal, particle, text and skeleton objects one cell
 * at a time.
 */
using System.Collections;
using System.Collections.Generic;
using ClientCore.MatchGame.Piece;
using DG.Tweening;
using Loxodon.Framework.Bundles;
using Loxodon.Framework.Contexts;
using MatchGame.MapEditor;
using Spine.Unity;
using TMPro;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// MonoBehaviour whose own hierarchy is searched by GetEffect, AlphaZero, ParticleShow and
    /// GridHide, so only objects parented under it are affected by those passes.
    /// </summary>
    public class CreateManager : MonoBehaviour
    {
        //background renderer
        public SpriteRenderer beijingtu;

        //background images
        public Sprite[] beijing;

        //line and row of current level
        private int row;
        /// <summary>
        /// row and col are filled in CreateBoard from the level; m_grids is indexed [column, row],
        /// so col bounds the first index and row the second.
        /// </summary>
        private int col;

        //loading board
        private bool loading;

        //running coroutine
        private IEnumerator runingCorou;

        //grids and pieces parent transform
        public Transform grids;
        public Transform pieces;

        //guide image on the level enter cutscene
        public SpriteRenderer guide;

        //Obscuring Layer
        public Transform mask;

        public bool isGetEffect = false;

        //Show fading time
        float alphaShow = 0;

        //Laser Obstacles
        public Dictionary<Vector2, List<SpriteRenderer>> _dicBorder = new Dictionary<Vector2, List<SpriteRenderer>>();

        //Hidden Obstacles
        public Dictionary<Vector2, SpriteRenderer> _dicHidden = new Dictionary<Vector2, SpriteRenderer>();

        //Convey Barrier
        public Dictionary<Vector2, SpriteRenderer> _dicConveyor = new Dictionary<Vector2, SpriteRenderer>();

        //Portal Barrier
        public Dictionary<Vector2, SpriteRenderer> _dicPortal = new Dictionary<Vector2, SpriteRenderer>();

        //Particle effects
        public Dictionary<Vector2, List<ParticleSystem>> _dicParticle = new Dictionary<Vector2, List<ParticleSystem>>();

        /// <summary>
        /// Skeleton animations keyed by grid cell; GridShow activates each one when its timed tween
        /// ends, and AlphaZero and GridHide deactivate them.
        /// </summary>
        public Dictionary<Vector2, SkeletonAnimation> _dicSkeleton = new Dictionary<Vector2, SkeletonAnimation>();

        /// <summary>
        /// Text meshes keyed by grid cell; GridShow sets each one's alpha to 1 when its timed tween
        /// ends.
        /// </summary>
        public Dictionary<Vector2, TextMeshPro> _dicTextMesh = new Dictionary<Vector2, TextMeshPro>();

        //Fading time
        float alphaHide = 1;

        // Clear the list of placeholders reflected by laser coordinates
        public void Clear()
        {
            // Each list is emptied before the dictionary is cleared, so any other holder of the
            // same list reference also sees it empty.
            foreach (KeyValuePair<Vector2, List<SpriteRenderer>> sp in _dicBorder)
            {
                sp.Value.Clear();
            }
            _dicBorder.Clear();
        }

        //Disable collecting effects
        public void GetEffect()
        {
            // Enumerating a Transform yields only its direct children, so a matching object nested
            // deeper is not deactivated here.
            foreach (Transform child in this.transform)
            {
                if (child.name == "E_wugeqizixiaochu_fankui" && child.gameObject != null && child.gameObject.activeInHierarchy)
                {
                    child.gameObject.SetActive(false);
                }
            }
            // Without the include-inactive flag only active animators are returned; each one whose
            // object name Common.isStringAColor accepts has its Animator component disabled, while
            // the object stays active.
            Animator[] animators = this.GetComponentsInChildren<Animator>();
            for (int i=0;i< animators.Length; i++)
            {
                if (Common.isStringAColor(animators[i].name) && animators[i].isActiveAndEnabled)
                {
                    animators[i].enabled = false;
                }
            }
        }

        //initialize manager
        void Awake()
        {
            // Registering this instance is what lets AddDic and other code reach it through
            // GridManager.Instance().createManager, so it must happen before CreateBoard.
            GridManager.Instance().Init();
            GridManager.Instance().createManager = this;
            guide.gameObject.SetActive(false);
            mask.gameObject.SetActive(true);
        }

        // populate the background
        public void CreateBackground()
        {
            ApplicationContext context = Context.GetApplicationContext();
            var am = context.GetService<AssetBundleManager>();
            IBundle iBundle = am.GetBundle("piece/sprites/background");
            // Random.value lies in 0..1, so about 70 percent of calls (values 0.3 and up) load the
            // first background and about 30 percent load the second.
            float mValue = UnityEngine.Random.value;
            if (mValue >= 0.3f)
            {
                var bg = iBundle.LoadAsset<Sprite>("02.Piece/Sprites/Background/Game_beijingtu.png");
                beijingtu.sprite = bg;
            }
            else
            {
                var bg = iBundle.LoadAsset<Sprite>("02.Piece/Sprites/Background/Game_beijingtu2.png");
                beijingtu.sprite = bg;
            }
        }

        //populate the board
        public void CreateBoard()
        {
            loading = true;

            //populated row and col
            row = GridManager.Instance().level.getRow();
            col = GridManager.Instance().level.getColumn();
            // Piece prefabs are pooled before any grid or piece exists. createGrid must run before
            // every later step because they all index m_grids. preLoadEffect must stay last
            // because it ends with AlphaZero, which blanks everything created above.
            PreLoadPiece();
            //populate the grids
            createGrid();

            //populate the ports
            createPorts();

            //initialization mask on board
            initBlankInfo();

            initPortal();

            initSetPiece();

            //Collect
            initCollect();

            //Preload effect resources
            preLoadEffect();
        }

        //populate grids
        private void createGrid()
        {
            // Array is [col, row]: a level with 12 columns and 9 rows gives Grid[12, 9], and
            // createGrid(j, i) receives the column first.
            GridManager.Instance().m_grids = new Grid[col, row];

            for (int i = 0; i < row; i++)
                for (int j = 0; j < col; j++)
                {
                    GridManager.Instance().createGrid(j, i);
                }
        }

        //populate ports
        private void createPorts()
        {
            // Each port gets its own PortType with fresh lists, so later edits to a grid's pieces
            // or counts leave the level config untouched; counts is read at the same index as
            // pieces, so it needs at least as many entries.
            List<PortType> ports = GridManager.Instance().getLevelConfig().getPortType();
            for (int i = 0; i < ports.Count; i++)
            {
                Grid grid = GridManager.Instance().m_grids[(int)ports[i].position.x, (int)ports[i].position.y];
                grid.isPort = true;
                grid.portType = new PortType();
                grid.portType.position = ports[i].position;
                grid.portType.type = ports[i].type;
                grid.portType.pieces = new List<int>();
                grid.portType.counts = new List<int>();
                for (int j = 0; j < ports[i].pieces.Count; j++)
                {
                    grid.portType.pieces.Add(ports[i].pieces[j]);
                    grid.portType.counts.Add(ports[i].counts[j]);
                }

                // initTap runs only after the port data has been copied onto the grid.
                grid.initTap();
            }

            // Drop groups are built once, after every port grid has been flagged.
            PieceDropManager.initDropGroup();
        }
        //initialization mask on board
        private void initBlankInfo()
        {
            for (int i = 0; i < row; i++)
                for (int j = 0; j < col; j++)
                {
                    // Runs on every cell in the row by col range, valid or not.
                    GridManager.Instance().m_grids[j, i].initBlankInfo();
                }
        }

        //initialize portals
        private void initPortal()
        {
            // For each portal, the entry cell gets createPortal and isPortalIn, and the exit cell
            // gets isPortalOut plus the PortalType; a hidden portal gets only these flags, with no
            // effect and no dictionary entries, so the fades never touch it.
            List<PortalType> portal = GridManager.Instance().getLevelConfig().getPortal();
            for (int i = 0; i < portal.Count; i++)
            {
                GridManager.Instance().m_grids[(int)portal[i].portal_in.x, (int)portal[i].portal_in.y].createPortal(portal[i]);
                GridManager.Instance().m_grids[(int)portal[i].portal_out.x, (int)portal[i].portal_out.y].isPortalOut = true;
                GridManager.Instance().m_grids[(int)portal[i].portal_out.x, (int)portal[i].portal_out.y].portalType = portal[i];
                GridManager.Instance().m_grids[(int)portal[i].portal_in.x, (int)portal[i].portal_in.y].isPortalIn = true;
                if (portal[i].isHidden == false)
                {
                    GridManager.Instance().m_grids[(int)portal[i].portal_in.x, (int)portal[i].portal_in.y].portalEffect = EffectManager.playPortalEffect(Common.getPortalPosition(portal[i].portal_in, true), true);
                    GridManager.Instance().m_grids[(int)portal[i].portal_out.x, (int)portal[i].portal_out.y].portalEffect = EffectManager.playPortalEffect(Common.getPortalPosition(portal[i].portal_out, false), false);
                    
                    //dic add
                    _dicPortal.Add(new Vector2((int)portal[i].portal_in.x, (int)portal[i].portal_in.y), GridManager.Instance().m_grids[(int)portal[i].portal_in.x, (int)portal[i].portal_in.y].portalEffect.GetComponentInChildren<SpriteRenderer>());
                    // Dictionary.Add throws if the coordinate is already a key, so two visible
                    // portals sharing an entry or exit cell would fail here.
                    _dicPortal.Add(new Vector2((int)portal[i].portal_out.x, (int)portal[i].portal_out.y), GridManager.Instance().m_grids[(int)portal[i].portal_out.x, (int)portal[i].portal_out.y].portalEffect.GetComponentInChildren<SpriteRenderer>());

                    // Both effect sprites start at alpha 0 so that GridShow can fade them in with
                    // the rest of the board.
                    GridManager.Instance().m_grids[(int)portal[i].portal_in.x, (int)portal[i].portal_in.y].portalEffect.GetComponentInChildren<SpriteRenderer>().color = new UnityEngine.Color(1, 1, 1, 0);
                    GridManager.Instance().m_grids[(int)portal[i].portal_out.x, (int)portal[i].portal_out.y].portalEffect.GetComponentInChildren<SpriteRenderer>().color = new UnityEngine.Color(1, 1, 1, 0);

                    // Registers each effect's particle system for its cell and switches it off
                    // until GridShow's timed callback turns it back on.
                    AddDic(new Vector2((int)portal[i].portal_in.x, (int)portal[i].portal_in.y), GridManager.Instance().m_grids[(int)portal[i].portal_in.x, (int)portal[i].portal_in.y].portalEffect);
                    AddDic(new Vector2((int)portal[i].portal_out.x, (int)portal[i].portal_out.y), GridManager.Instance().m_grids[(int)portal[i].portal_out.x, (int)portal[i].portal_out.y].portalEffect);
                }
            }
        }

        /// <summary>
        /// Appends the first ParticleSystem under obj to the list for vec, creating the list if the
        /// key is new. The two ifs behave like if/else, because the first branch only runs when the
        /// key already exists. obj must hold an active ParticleSystem, since GetComponentInChildren
        /// without the flag skips inactive ones.
        /// </summary>
        private void AddDic(Vector2 vec, GameObject obj)
        {
            List<ParticleSystem> particle = new List<ParticleSystem>();
            if (GridManager.Instance().createManager._dicParticle.ContainsKey(vec))
            {
                particle.Add(obj.GetComponentInChildren<ParticleSystem>());
                GridManager.Instance().createManager._dicParticle[vec].Add(particle[0]);
            }

            if (!GridManager.Instance().createManager._dicParticle.ContainsKey(vec))
            {
                particle.Add(obj.GetComponentInChildren<ParticleSystem>());
                GridManager.Instance().createManager._dicParticle.Add(vec, particle);
            }
            obj.GetComponentInChildren<ParticleSystem>().gameObject.SetActive(false);
        }

        //populate pieces
        private void initSetPiece()
        {
            // In the first pass every valid cell gets createMiddlePiece(false); in the second,
            // each cell gets under (optional), bottom, middle(true) and top pieces. This ordering
            // means all first-pass middle pieces exist before any second-pass call runs.
            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < col; j++)
                {
                    if (!GridManager.Instance().level.isValid(j, i))
                        continue;

                    GridManager.Instance().createMiddlePiece(j, i, false);
                }
            }

            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < col; j++)
                {
                    if (!GridManager.Instance().level.isValid(j, i))
                        continue;

                    // The under layer is created only when the config's piece array has more than
                    // 3 entries, for example 4.
                    if (GridManager.Instance().getLevelConfig().config.piece.Length > 3)
                    {
                        GridManager.Instance().createUnderPiece(j, i);
                    }

                    GridManager.Instance().createBottomPiece(j, i);
                    GridManager.Instance().createMiddlePiece(j, i, true);
                    GridManager.Instance().createTopPiece(j, i);
                }
            }
            // Runs after every piece exists, so the GridObstacleMask it assigns replaces whatever
            // middle piece the cell already had.
            CreateGridObstacle();
        }

        /// <summary>
        /// Finds the column with the most valid cells (the first such column on ties, since the
        /// test is strict greater-than) and takes the middle of its run, counted from its first
        /// valid row. Example: 5 valid cells starting at row 2 gives 2 + 3 - 1 = 4. The same is
        /// done across rows for the column coordinate. The run is treated as contiguous; with no
        /// valid cell at all, both coordinates come out as -1.
        /// </summary>
        public Point GetCenterPos()
        {
            int LineMaxVal = 0;
            int LieNum;
            int LineMaxIndex = 0;
            for (int i = 0; i < col; i++)
            {
                LieNum = 0;
                for (int j = 0; j < row; j++)
                {
                    if (GridManager.Instance().level.isValid(i, j))
                    {
                        LieNum += 1;
                    }
                }

                if (LieNum > LineMaxVal)
                {
                    LineMaxIndex = i;
                    LineMaxVal = LieNum;
                }
            }
            Debug.Log("ALEXSMITH" + LineMaxIndex);
            int Index = 0;
            for (int i2 = 0; i2 < row; i2++)
            {
                if (GridManager.Instance().level.isValid(LineMaxIndex, i2))
                {
                    Index = i2;
                    break;
                }
            }
            int x = Index + (GetRigtNum(LineMaxVal) - 1);

            int MaxVal = 0;
            int Num;
            int MaxIndex = 0;
            for (int i = 0; i < row; i++)
            {
                Num = 0;
                for (int j = 0; j < col; j++)
                {
                    if (GridManager.Instance().level.isValid(j, i))
                    {
                        Num += 1;
                    }
                }

                if (Num > MaxVal)
                {
                    MaxIndex = i;
                    MaxVal = Num;
                }
            }
            Debug.Log("ALEXSMITH" + MaxIndex);
            for (int i2 = 0; i2 < col; i2++)
            {
                if (GridManager.Instance().level.isValid(i2, MaxIndex))
                {
                    Index = i2;
                    break;
                }
            }
            int y = Index + (GetRigtNum(MaxVal) - 1);
            // The Point is built column first, row second.
            return new Point(y, x);
        }

        /// <summary>
        /// Returns the ceiling of half: 4 gives 2, 5 gives 3, 0 gives 0.
        /// </summary>
        private int GetRigtNum(int i)
        {
            if (i % 2 == 0)
            {
                return i / 2;
            }
            return (i + 1) / 2;
        }

        /// <summary>
        /// A null obstacle list means the level has none. For each obstacle, the end cell's middle
        /// piece becomes a GridObstacleMask and the cell's grid object is deactivated.
        /// </summary>
        private void CreateGridObstacle()
        {
            List<GridObstacleType> gridObstacleType = GridManager.Instance().getLevelConfig().GetGridObstacle();
            if (gridObstacleType != null)
            {
                for (int i = 0; i < gridObstacleType.Count; i++)
                {
                    Grid grid = GridManager.instance.m_grids[gridObstacleType[i].end.x, gridObstacleType[i].end.y];
                    grid.middlePiece = new GridObstacleMask(gridObstacleType[i].end.x, gridObstacleType[i].end.y);
                    grid.m_grid.SetActive(false);
                }
            }
        }

        private GridManager gridManager
        {
            get
            {
                return GridManager.Instance();
            }
        }
        //Collect Block 
        private void initCollect()
        {
            // Applies only when the level type is exactly "collect".
            if (gridManager.level.getType() == "collect")
            {
                var collectArray = gridManager.level.config.pocketType;
                foreach (var temp in collectArray)
                {
                    // postion[1] is used as the first (column) index and postion[0] as the second
                    // (row), matching the [col, row] layout of m_grids.
                    var grid = gridManager.m_grids[temp.postion[1], temp.postion[0]];
                    grid.initCollectTip();
                }
            }
        }

        /// <summary>
        /// Preload piece prefabs
        /// </summary>
        private void PreLoadPiece()
        {
            // Each table row with a positive m_PiecePreload pools that many instances of its
            // prefab.
            Table<TablePiece> pieceTable = TSingleton<TableDB>.Singleton.PieceTable;
            for (int i = 0; i < pieceTable.RowCount(); i++)
            {
                TablePiece tablePiece = pieceTable.GetRowByIndex(i);
                if (tablePiece.m_PiecePreload > 0)
                {
                    TSingleton<PrefabPoolManager>.Singleton.PreLoadPiece(tablePiece.m_PiecePrefab, tablePiece.m_PiecePreload);
                }
            }
        }

        //Preload effect resources
        private void preLoadEffect()
        {
            
            Table<TablePieceEffect> effectTable = TSingleton<TableDB>.Singleton.PieceEffctTable;
            for (int i = 0; i < effectTable.RowCount(); i++)
            {
                TablePieceEffect tablePiece = effectTable.GetRowByIndex(i);
                // Only rows whose m_Preload is exactly 1 are pooled, using m_PreloadCount
                // instances typed as Eliminate.
                if (tablePiece.m_Preload == 1)
                {
                    TSingleton<PrefabPoolManager>.Singleton.PreLoadEffect(tablePiece.m_PieceEffectName, tablePiece.m_PreloadCount, EffectType.Eliminate); 
                }
            }

            // Blanks the freshly built board, so nothing shows until initOther runs.
            AlphaZero();
        }

        //After the level enter cutscene is completed, initialize other items and show the board
        public void initOther()
        {
            // Sets m_LoadObjectEnd and starts the staggered fade-in before _collectCount is
            // rebuilt.
            GridManager.Instance().main.waitForCreateBoard();
            TSingleton<Scene>.Singleton.m_LoadObjectEnd = true;

            GridShow();

            TSingleton<ItemManager>.Singleton._collectCount.Clear();

            // Scans a fixed 12 by 9 range of m_grids, so the grid array needs at least that size.
            // A column index is added once for each "collect" middle piece in it, so the same
            // column can appear several times.
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (GridManager.Instance().m_grids[i, j].middlePiece != null && GridManager.Instance().m_grids[i, j].middlePiece.name == "collect")
                        TSingleton<ItemManager>.Singleton._collectCount.Add(i);
                }
            }

            GridManager.Instance().hiddenManager.GetIce();

            GridManager.Instance().SetFlipDoor();
        }

        /// <summary>
        /// Calls ResetAlpha on every DaGongJi middle piece in the fixed 12 by 9 range; the local
        /// variable holds only the last one found.
        /// </summary>
        private void SwitchDaGongJi()
        {
            DaGongJi daGongJi = null;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    BasePiece basePiece = gridManager.m_grids[i, j].middlePiece;
                    if (basePiece != null && basePiece is DaGongJi)
                    {
                        daGongJi = basePiece as DaGongJi;
                        daGongJi.ResetAlpha();
                    }
                }
            }
        }

        //Set all images transparent
        public void AlphaZero()
        {
            // Only active objects are found. Each sprite except "beijingtu", "guide" and "Mask"
            // becomes white with alpha alphaShow, which replaces any tint. alphaShow is 0 until
            // GridShow first runs and 0.2 after it.
            SpriteRenderer[] spriteRenderers = this.GetComponentsInChildren<SpriteRenderer>();
            SwitchDaGongJi();
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                if (spriteRenderers[i].gameObject.name != "beijingtu" && spriteRenderers[i].gameObject.name != "guide" && spriteRenderers[i].gameObject.name != "Mask")
                {
                    spriteRenderers[i].color = new UnityEngine.Color(1, 1, 1, alphaShow);
                }
            }

            // Particles are switched off here; GridShow reactivates those registered in
            // _dicParticle.
            ParticleSystem[] particleSystem = this.GetComponentsInChildren<ParticleSystem>();
            for (int i=0;i< particleSystem.Length; i++)
            {
                particleSystem[i].gameObject.SetActive(false);
            }

            TextMeshPro[] textMeshPros = this.GetComponentsInChildren<TextMeshPro>();
            for (int i = 0; i < textMeshPros.Length; i++)
            {
                textMeshPros[i].alpha = 0;
            }

            // Objects named "tip_lingdang(Clone)" are hidden here and brought back only by
            // ParticleShow.
            Animator[] animators = this.GetComponentsInChildren<Animator>();
            for (int i = 0; i < animators.Length; i++)
            {
                if (animators[i].gameObject.name == "tip_lingdang(Clone)")
                {
                    animators[i].gameObject.SetActive(false);
                }
            }

            SkeletonAnimation[] skeletons = this.GetComponentsInChildren<SkeletonAnimation>();
            for (int i=0;i< skeletons.Length; i++)
            {
                skeletons[i].gameObject.SetActive(false);
            }

            // dropLock is set while the board is blanked; it is not released by the code in this
            // class.
            GridManager.Instance().dropLock = true;
        }

        /// <summary>
        /// Only reactivates "tip_lingdang(Clone)" objects; the include-inactive flag is needed
        /// because AlphaZero has already deactivated them.
        /// </summary>
        public void ParticleShow()
        {
            Animator[] animators = this.GetComponentsInChildren<Animator>(true);
            for (int i = 0; i < animators.Length; i++)
            {
                if (animators[i].gameObject.name == "tip_lingdang(Clone)")
                {
                    animators[i].gameObject.SetActive(true);
                }
            }
        }

        void GridShow()
        {
            // alphaShow steps 0.2 toward 1 on each call (0.2, then 0.4, and so on up to 1) and is
            // used as the tween duration in seconds.
            alphaShow = Mathf.MoveTowards(alphaShow, 1, 0.2f);
            GridManager gm = GridManager.Instance();
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    // Delay grows along the diagonal: cell (0,0) starts at 0 and cell (11,8) at
                    // 0.95 seconds, giving a sweeping wave.
                    float delayTime = 0.05f * i + 0.05f * j;

                    Grid grid = gm.m_grids[i, j];
                    if (gm.m_grids[i, j].getGameObject() != null)
                    {
                        // Grid, top and middle sprites go through LeanTweenAlpha, so they start
                        // 0.05 seconds before the bottom, under and dictionary objects of the same
                        // cell.
                        LeanTweenAlpha(grid.getGameObject(), delayTime, 1);
                    }
                    if (grid.topPiece != null && grid.topPiece.getGameObject() != null && grid.topPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject != null)
                    {
                        LeanTweenAlpha(grid.topPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, delayTime, 1);
                    }
                    // (true): a moving cell's GridObstacleMask is inactive outside demo mode, yet a middle piece.
                    if (gm.m_grids[i, j].middlePiece != null && gm.m_grids[i, j].middlePiece.getGameObject() != null && gm.m_grids[i, j].middlePiece.getGameObject().GetComponentInChildren<SpriteRenderer>(true).gameObject != null)
                    {
                        // Every active sprite under the middle piece is faded, not just the first
                        // one.
                        SpriteRenderer[] sps = grid.middlePiece.getGameObject().GetComponentsInChildren<SpriteRenderer>();
                        for (int m = 0; m < sps.Length; m++)
                        {
                            LeanTweenAlpha(sps[m].gameObject, delayTime, 1);
                        }

                        DaGongJi daGongJi = grid.middlePiece as DaGongJi;
                        if (daGongJi != null)
                        {
                            // DaGongJi pieces also run their own Show with the same delay.
                            daGongJi.Show(delayTime);
                        }
                    }
                    if (gm.m_grids[i, j].bottomPiece != null && gm.m_grids[i, j].bottomPiece.getGameObject() != null && gm.m_grids[i, j].bottomPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject != null)
                    {
                        // Bottom and under pieces use the plain delay, without the 0.05 shift.
                        LeanTween.alpha(gm.m_grids[i, j].bottomPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, 1, alphaShow).delay = delayTime;
                    }
                    if (gm.m_grids[i, j].underPiece != null && gm.m_grids[i, j].underPiece.getGameObject() != null && gm.m_grids[i, j].underPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject != null)
                    {
                        LeanTween.alpha(gm.m_grids[i, j].underPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, 1, alphaShow).delay = delayTime;
                    }

                    if (_dicBorder.ContainsKey(new Vector2(i, j)))
                    {
                        for (int a = 0; a < _dicBorder[new Vector2(i, j)].Count;a++)
                        {
                            if (_dicBorder[new Vector2(i, j)][a] != null && _dicBorder[new Vector2(i, j)][a].gameObject != null)
                            {
                                LeanTween.alpha(_dicBorder[new Vector2(i, j)][a].gameObject, 1, alphaShow).delay = delayTime;
                            }
                        }
                    }
                    if (_dicHidden.ContainsKey(new Vector2(i, j)) && _dicHidden[new Vector2(i, j)] != null && _dicHidden[new Vector2(i, j)].gameObject != null)
                    {
                        LeanTween.alpha(_dicHidden[new Vector2(i, j)].gameObject, 1, alphaShow).delay = delayTime;
                    }
                    if (_dicConveyor.ContainsKey(new Vector2(i, j)) && _dicConveyor[new Vector2(i, j)] != null && _dicConveyor[new Vector2(i, j)].gameObject != null)
                    {
                        LeanTween.alpha(_dicConveyor[new Vector2(i, j)].gameObject, 1, alphaShow).delay = delayTime;
                    }
                    if (_dicPortal.ContainsKey(new Vector2(i, j)) && _dicPortal[new Vector2(i, j)] != null && _dicPortal[new Vector2(i, j)].gameObject != null)
                    {
                        LeanTween.alpha(_dicPortal[new Vector2(i, j)].gameObject, 1, alphaShow).delay = delayTime;
                    }

                    if (_dicParticle.ContainsKey(new Vector2(i, j)))
                    {
                        for (int c = 0; c < _dicParticle[new Vector2(i, j)].Count; c++)
                        {
                            if (_dicParticle[new Vector2(i, j)][c] != null && _dicParticle[new Vector2(i, j)][c].gameObject != null)
                            {
                                GameObject particle = _dicParticle[new Vector2(i, j)][c].gameObject;
                                // moveZ to 0 acts as a timer: after the delay plus alphaShow
                                // seconds, the completion callback activates the particle. Each
                                // closure captures the particle variable declared inside the loop,
                                // so each callback gets its own object.
                                LeanTween.moveZ(particle, 0, alphaShow).setOnComplete(delegate ()
                                {
                                    particle.SetActive(true);
                                }).delay = delayTime;
                            }
                        }
                    }

                    // new Vector3(i, j) converts implicitly to a Vector2 with the z dropped, so it
                    // looks up the same key as new Vector2(i, j).
                    if (_dicTextMesh.ContainsKey(new Vector3(i, j)) && _dicTextMesh[new Vector2(i, j)] != null && _dicTextMesh[new Vector2(i, j)].gameObject != null)
                    {
                        TextMeshPro text = _dicTextMesh[new Vector2(i, j)];
                        LeanTween.moveZ(text.gameObject, 0, alphaShow).setOnComplete(delegate ()
                        {
                            text.alpha = 1;
                        }).delay = delayTime;
                    }

                    if (_dicSkeleton.ContainsKey(new Vector3(i, j)) && _dicSkeleton[new Vector2(i, j)] != null && _dicSkeleton[new Vector2(i, j)].gameObject != null)
                    {
                        GameObject skeleton = _dicSkeleton[new Vector2(i, j)].gameObject;
                        LeanTween.moveZ(skeleton, 0, alphaShow).setOnComplete(delegate ()
                        {
                            skeleton.SetActive(true);
                        }).delay = delayTime;
                    }
                }
            }
        }

        void LeanTweenAlpha(GameObject go, float delayTime, float to)
        {
            // Duration is alphaShow and the start comes 0.05 seconds earlier than delayTime;
            // GridHide also uses this helper, so its middle-piece fades take alphaShow rather than
            // alphaHide.
            LeanTween.alpha(go, to, alphaShow).delay = delayTime - 0.05f;
        }

        /// <summary>
        /// Call this method when leaving the primary map
        /// </summary>
        public void GridHide()
        {
            // Counts each time the board is hidden.
            TSingleton<GoodsManager>.Singleton.BackMainSceneCount++;

            // alphaHide steps 0.2 toward 0 on each call: 0.8 on the first call, then 0.6, and so
            // on down to 0; it is the fade duration for most tweens below.
            alphaHide = Mathf.MoveTowards(alphaHide, 0, 0.2f);
            GridManager gm = GridManager.Instance();
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    // Same diagonal wave as GridShow but tighter: cell (11,8) starts at 0.76
                    // seconds, and grid objects start 0.04 seconds earlier than the rest.
                    float delayTime = 0.04f * i + 0.04f * j;
                    Grid grid = gm.m_grids[i, j];
                    if (gm.m_grids[i, j].getGameObject() != null)
                    {
                        LeanTween.alpha(gm.m_grids[i, j].getGameObject(), 0, alphaHide).delay = delayTime - 0.04f;
                    }
                    if (gm.m_grids[i, j].topPiece != null && gm.m_grids[i, j].topPiece.getGameObject() != null && gm.m_grids[i, j].topPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject != null)
                    {
                        LeanTween.alpha(gm.m_grids[i, j].topPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, 0, alphaHide).delay = delayTime;
                    }
                    // (true): as in GridShow, a moving cell's GridObstacleMask is inactive outside demo mode, yet a middle piece.
                    if (gm.m_grids[i, j].middlePiece != null && grid.middlePiece.getGameObject() != null && grid.middlePiece.getGameObject().GetComponentInChildren<SpriteRenderer>(true).gameObject != null)
                    {
                        SpriteRenderer[] sps = grid.middlePiece.getGameObject().GetComponentsInChildren<SpriteRenderer>();
                        for (int m = 0; m < sps.Length; m++)
                        {
                            LeanTweenAlpha(sps[m].gameObject, delayTime, 0);
                        }

                        DaGongJi daGongJi = grid.middlePiece as DaGongJi;
                        if (daGongJi != null)
                        {
                            daGongJi.Hide(delayTime);
                        }
                    }
                    if (gm.m_grids[i, j].bottomPiece != null && gm.m_grids[i, j].bottomPiece.getGameObject() != null && gm.m_grids[i, j].bottomPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject != null)
                    {
                        LeanTween.alpha(gm.m_grids[i, j].bottomPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, 0, alphaHide).delay = delayTime;
                    }
                    if (gm.m_grids[i, j].underPiece != null && gm.m_grids[i, j].underPiece.getGameObject() != null && gm.m_grids[i, j].underPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject != null)
                    {
                        LeanTween.alpha(gm.m_grids[i, j].underPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().gameObject, 0, alphaHide).delay = delayTime;
                    }

                    if (_dicBorder.ContainsKey(new Vector2(i, j)))
                    {
                        for (int a = 0; a < _dicBorder[new Vector2(i, j)].Count; a++)
                        {
                            if (_dicBorder[new Vector2(i, j)][a] != null && _dicBorder[new Vector2(i, j)][a].gameObject != null)
                            {
                                LeanTween.alpha(_dicBorder[new Vector2(i, j)][a].gameObject, 0, alphaHide).delay = delayTime;
                            }
                        }
                    }
                    if (_dicConveyor.ContainsKey(new Vector2(i, j)) && _dicConveyor[new Vector2(i, j)] != null && _dicConveyor[new Vector2(i, j)].gameObject != null)
                    {
                        LeanTween.alpha(_dicConveyor[new Vector2(i, j)].gameObject, 0, alphaHide).delay = delayTime;
                    }
                    if (_dicPortal.ContainsKey(new Vector2(i, j)) && _dicPortal[new Vector2(i, j)] != null && _dicPortal[new Vector2(i, j)].gameObject != null)
                    {
                        LeanTween.alpha(_dicPortal[new Vector2(i, j)].gameObject, 0, alphaHide).delay = delayTime;
                    }
                    if (_dicHidden.ContainsKey(new Vector2(i, j)) && _dicHidden[new Vector2(i, j)] != null && _dicHidden[new Vector2(i, j)].gameObject != null)
                    {
                        LeanTween.alpha(_dicHidden[new Vector2(i, j)].gameObject, 0, alphaHide).delay = delayTime;
                    }
                }
            }

            // Particles, text, tip objects and skeletons are switched off at once rather than
            // faded, including inactive ones because of the true flag.
            ParticleSystem[] particleSystem = this.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particleSystem.Length; i++)
            {
                if (particleSystem[i].gameObject != null)
                {
                    particleSystem[i].gameObject.SetActive(false);
                }
            }

            TextMeshPro[] textMeshPros = this.GetComponentsInChildren<TextMeshPro>(true);
            for (int i = 0; i < textMeshPros.Length; i++)
            {
                if (textMeshPros[i] != null)
                {
                    textMeshPros[i].alpha = 0;
                }
            }

            Animator[] animators = this.GetComponentsInChildren<Animator>(true);
            for (int i = 0; i < animators.Length; i++)
            {
                if (animators[i].gameObject != null && animators[i].gameObject.name == "tip_lingdang(Clone)")
                {
                    animators[i].gameObject.SetActive(false);
                }
            }

            SkeletonAnimation[] skeletons = this.GetComponentsInChildren<SkeletonAnimation>(true);
            for (int i = 0; i < skeletons.Length; i++)
            {
                if (skeletons[i].gameObject != null)
                {
                    skeletons[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
