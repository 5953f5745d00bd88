/*
 * Runs the board of a match-three level. It owns a two-dimensional array of cells, each holding
 * layered pieces, plus the per-level helper managers that setGame rebuilds. Taps and drags reach
 * playPieceSelectedAnimation, touchExchange and SwapPiece. These swap two middle pieces in the
 * array, record the swapped cells, compute matches and start a short swap tween. The tween's end
 * callback uses a step and hands control to the CheckAndCrush state. Crushing runs from goCrush
 * through OnCrush and delayedCrushPiece, side-shake requests collect in a dictionary that
 * StartSideShake drains, and paired scans over a fixed 12 by 9 index range either trigger
 * per-obstacle actions or report whether any obstacle is still animating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientCore.MatchGame.Piece;
using ClientCore.MatchGame.Util;
using UnityEngine.EventSystems;
using UnityEngine;
using Tree = ClientCore.MatchGame.Piece.Tree;

namespace ClientCore
{
    /// <summary>
    /// A single shared instance, reached through Instance(), is used by callers. setGame must run
    /// before play, so that the level, the match helper and the managers exist and initSwapTime has
    /// filled the tween timings.
    /// </summary>
    public class GridManager
    {
        public CreateManager createManager;

        public ClientClickDeleaget clickDeleaget;

        public ChocManager chocManager;

        public ClientDragDelegate dragDelegate;

        public CollectManager collectManager;

        public ComboManager comboManager;

        public ConveyorManager conveyorManager;

        public BaseItem gameItem;

        public GridBorder gridBorder;

        public GridObstacleManager gridObstacleManager;

        public HiddenManager hiddenManager;

        /// <summary>
        /// Indexed as [x, y], with x the column, as GetPieceList and initPieces show. Each Grid
        /// holds topPiece, middlePiece, bottomPiece and underPiece layers. Most scans here walk the
        /// first index 0..11 and the second 0..8.
        /// </summary>
        public Grid[,] m_grids;

        public bool isBuyAddStepItem;

        public bool isBuyBombStartItem;

        public bool isBuyRefreshItem;

        public bool isFallen;

        public bool isFinishSkip;

        public bool isRandomPiece;

        public bool itemLock;

        public Level level;

        public LogicMain main;

        /// <summary>
        /// OnCrush calls onEndCrush on this once per match group after the target is finished.
        /// </summary>
        public ClientCore.MatchGame.Util.PieceControl pieceControl;

        /// <summary>
        /// The piece highlighted by the last tap, or null. playPieceSelectedAnimation sets it and
        /// resizeTouchedPiece clears it.
        /// </summary>
        public BasePiece pieceTouched;

        /// <summary>
        /// goCrush sets this to the size of the first match group when a bomb-coloured piece takes
        /// part in a special swap whose first group has more than three pieces.
        /// </summary>
        public int rainbowCount;

        public int runningSpecialCount;

        public SpecialCombian specialCombian;
        public JellyMachineManager jellyManager;
        public TargetManager targetManager;

        /// <summary>
        /// While true, IsAllPieceStable reports the board as unstable whatever the piece flags say.
        /// </summary>
        public bool dropLock;
        public BeesManager beesManager;

        /// <summary>
        /// Holds the current match result. getElemList returns groups of positions and
        /// getStreamList a parallel list of flags that OnCrush reads by the same index.
        /// </summary>
        private Match m_match;

        /// <summary>
        /// Direction of the last recorded swap. saveSwitchedPieceStatus writes it together with the
        /// two points, and changebackPiece and logOperation read it.
        /// </summary>
        private Point m_moveDirection;

        /// <summary>
        /// Cell the swap started from; m_targetPiece is that cell plus the direction. Both are null
        /// when no swap is recorded, and several methods act only when both are set.
        /// </summary>
        public Point m_selectedPiece;

        public Point m_targetPiece;
        /// <summary>
        /// checkMouseJump empties this list before each scan.
        /// </summary>
        public List<BasePiece> _mouseList = new List<BasePiece>();
        

        public static GridManager instance;      
    

        /// <summary>
        /// This and the next four fields hold the swap tween timings and scales. initSwapTime loads
        /// them from the level effect table, and they stay 0 until it runs.
        /// </summary>
        private float _peiceScaleBigger;

        private float _pieceChangeScale;

        private float _pieceReplyScale;

        private float _pieceScaleSmaller;

        private float _pieceSwapTime;

        public string weeklyLevelJsonStr;

        public WeeklyMatchBase weeklyMatch;

        /// <summary>
        /// Seeded from Unity's random generator, so the sequence depends on that generator's state
        /// when the manager is created.
        /// </summary>
        public System.Random rand = new System.Random(UnityEngine.Random.Range(0, int.MaxValue));

        /// <summary>
        /// One args object is reused for every swap, so the end callback reads the pair passed by
        /// the most recent PlaySwapPieceAnimation call.
        /// </summary>
        private SwitchPieceAnimationArgs _switchPieceAnimationArgs = new SwitchPieceAnimationArgs();

        /// <summary>
        /// Feeds only the debug log in PlaySwapPieceAnimation, which prints the seconds since the
        /// previous swap.
        /// </summary>
        private float _lastSwapTime;
        /// <summary>
        /// True from the moment SwapPiece commits a swap until OnPlaySwapPieceAnimationEnd runs.
        /// While it is set, SwapPiece ignores new requests and isAllPieceStopTweening reports false
        /// for any board with middle pieces.
        /// </summary>
        public bool isSwaping
        {
            get;
            private set ;
        }
        /// <summary>
        /// UsePopsicle sets this when a popsicle under-piece blocks the direction. touchExchange
        /// resets it before checking, then either swaps or only removes the highlight.
        /// </summary>
        public bool isStopMove = false;
        private bool isPopsicleMove = false;

        /// <summary>
        /// Starts true, and is set true again by setGame and by each committed swap.
        /// </summary>
        private bool _touchLock=true;
        public bool touchLock
        {
            get { return _touchLock; }
            set { _touchLock = value; }
        }

        /// <summary>
        /// Reverses the recorded swap by swapping the middle pieces at the two saved cells again,
        /// which returns each piece to its starting cell. It then forgets the saved points and
        /// plays sound 0xb. It does nothing unless both points are recorded. Its animation call
        /// schedules the usual end callback, which again enters CheckAndCrush.
        /// </summary>
        public void changebackPiece()
        {
            if (m_selectedPiece != null && m_targetPiece != null)
            {
                BasePiece piece = m_grids[m_selectedPiece.x, m_selectedPiece.y].middlePiece;
                BasePiece piece2 = m_grids[m_targetPiece.x, m_targetPiece.y].middlePiece;
                PlaySwapPieceAnimation(piece, piece2, m_moveDirection,true);
                playSwitchAnimator(piece, piece2, m_moveDirection);
                switchTwoPieces(piece, piece2);
                this.cleanSavedSwitchPiece();
                GSoundManager.instance.PlayAudio(0xb, 0f, false);
            }
        }

        /// <summary>
        /// Calls jump on each Coom top piece whose cell holds an active middle game object. Run
        /// IsJumpCooms afterwards to learn whether any of those jumps is still running.
        /// </summary>
        public bool checkCooms()
        {
            Debug.Log("check cooms");
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    // A cell passes only when the type cast and the name "coom" agree. The test
                    // also reads the middle piece's game object, so a cell with a Coom is expected
                    // to hold a middle piece.
                    if ((m_grids[i, j].topPiece as Coom)!=null && m_grids[i, j].topPiece.name == "coom" &&
                        m_grids[i, j].middlePiece.getGameObject()!=null &&
                        m_grids[i, j].middlePiece.getGameObject().activeInHierarchy)
                    {
                        (m_grids[i, j].topPiece as Coom).jump();
                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Uses the same cell filter as checkCooms and scans every cell. It returns true when at
        /// least one filtered Coom has isJumping set, and false otherwise, including a board with
        /// no Cooms.
        /// </summary>
        public bool IsJumpCooms()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].topPiece as Coom)!=null && m_grids[i, j].topPiece.name == "coom" &&
                        m_grids[i, j].middlePiece.getGameObject()!=null &&
                        m_grids[i, j].middlePiece.getGameObject().activeInHierarchy)
                    {
                        Coom coom = m_grids[i, j].topPiece as Coom;
                        if (coom.isJumping)
                        {
                            result = true;
                        }

                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Makes each active Mouse middle piece jump, but only in cells that have no top piece.
        /// IsJumpMouse then polls for jumps still in progress.
        /// </summary>
        public bool checkMouseJump()
        {
            bool result = false;
            _mouseList.Clear();
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].middlePiece as Mouse)!=null && m_grids[i, j].middlePiece.name == "mouse" && m_grids[i,j].topPiece == null &&
                        m_grids[i, j].middlePiece.getGameObject() != null &&
                        m_grids[i, j].middlePiece.getGameObject().activeInHierarchy)
                    {
                        (m_grids[i, j].middlePiece as Mouse).Jump();

                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Hides the sprite of every active GasFish middle piece whose name is "gasfish".
        /// </summary>
        public void HideGasFish()
        {
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].middlePiece as GasFish)!=null && m_grids[i, j].middlePiece.name == "gasfish" &&
                        m_grids[i, j].middlePiece.getGameObject() != null &&
                        m_grids[i, j].middlePiece.getGameObject().activeInHierarchy)
                    {
                        GasFish gasFishTemp = m_grids[i, j].middlePiece as GasFish;
                        gasFishTemp.HideSprite();

                    }
                }
            }
        }

        /// <summary>
        /// Hides the sprite of every active Mouse middle piece, whether or not the cell has a top
        /// piece.
        /// </summary>
        public void HideMouseSpriet()
        {
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].middlePiece as Mouse)!=null && m_grids[i, j].middlePiece.name == "mouse" &&
                        m_grids[i, j].middlePiece.getGameObject() != null &&
                        m_grids[i, j].middlePiece.getGameObject().activeInHierarchy)
                    {
                        Mouse mouseTemp = m_grids[i, j].middlePiece as Mouse;
                        mouseTemp.HideSprite();

                    }
                }
            }
        }

        /// <summary>
        /// True when any active Mouse middle piece has isJumping set. Unlike checkMouseJump, it
        /// does not skip cells that have a top piece.
        /// </summary>
        public bool IsJumpMouse()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].middlePiece as Mouse)!=null && m_grids[i, j].middlePiece.name == "mouse" &&
                        m_grids[i, j].middlePiece.getGameObject() != null &&
                        m_grids[i, j].middlePiece.getGameObject().activeInHierarchy)
                    {
                        Mouse mousepiece = m_grids[i, j].middlePiece as Mouse;
                        if (mousepiece.isJumping)
                        {
                            result = true;
                        }

                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Re-arms every active mouse for a new move by clearing haveMouseCrushed and setting
        /// IsCanCurshMouse. SwapPiece and the tap-activation path both call it before the move is
        /// resolved.
        /// </summary>
        public void MouseClear()
        {
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].middlePiece as Mouse) != null && m_grids[i, j].middlePiece.name == "mouse" &&
                        m_grids[i, j].middlePiece.getGameObject() != null &&
                        m_grids[i, j].middlePiece.getGameObject().activeInHierarchy)
                    {
                        Mouse mouseTemp = m_grids[i, j].middlePiece as Mouse;
                        mouseTemp.haveMouseCrushed = false;
                        mouseTemp.IsCanCurshMouse = true;
                    }
                }
            }
        }

        /// <summary>
        /// Bees sit on the top layer, but the active-object test is made on the same cell's middle
        /// piece. Each Bees piece that passes has jump called, and IsJumpBees polls the same set.
        /// </summary>
        public bool checkBeesJump()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].topPiece as Bees) != null && m_grids[i, j].topPiece.name == "bees" &&
                        m_grids[i, j].middlePiece.getGameObject() != null &&
                        m_grids[i, j].middlePiece.getGameObject().activeInHierarchy)
                    {
                        Bees bee = m_grids[i, j].topPiece as Bees;
                        bee.jump();
                    }
                }
            }
            return result;

        }

        public bool IsJumpBees()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].topPiece as Bees) != null && m_grids[i, j].topPiece.name == "bees" &&
                        m_grids[i, j].middlePiece.getGameObject() != null &&
                        m_grids[i, j].middlePiece.getGameObject().activeInHierarchy)
                    {
                        Bees bee = m_grids[i, j].topPiece as Bees;
                        if (bee.isJumping)
                        {
                            result = true;
                        }

                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Calls ChangeText on every middle piece named "digitalBomb" and returns true when at
        /// least one exists. The match is by name only, and the piece is then used as a
        /// DigitalBomb.
        /// </summary>
        public bool checkDigital()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_grids[i, j].middlePiece != null && m_grids[i, j].middlePiece.name == "digitalBomb")
                    {
                        (m_grids[i, j].middlePiece as DigitalBomb).ChangeText();
                        result = true;
                        
                    }
                }
            }
            return result;

        }


        /// <summary>
        /// Asks each CrystalBall middle piece that has no top piece to change colour, passing its
        /// own cell indices.
        /// </summary>
        public bool checkCrystalBall()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].middlePiece as CrystalBall) != null && m_grids[i, j].middlePiece.name == "crystalBall" && m_grids[i, j].topPiece == null)
                    {
                        (m_grids[i, j].middlePiece as CrystalBall).ChangeColor(i, j);
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// True when any CrystalBall middle piece, covered or not, has IsBall set.
        /// </summary>
        public bool IsChangeBall()
        {
            bool flag = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].middlePiece as CrystalBall) != null && m_grids[i, j].middlePiece.name == "crystalBall")
                    {
                        CrystalBall ball = m_grids[i, j].middlePiece as CrystalBall;
                        if (ball.IsBall)
                        {
                            flag = true;
                        }

                    }
                }
            }
            return flag;
        }


        /// <summary>
        /// Clears the HasFind flag on all grids first, so flags set during an earlier pass cannot
        /// affect this one. It then runs CheckCrush on every DaGongJi middle piece in scan order,
        /// with the first index in the outer loop.
        /// </summary>
        public void CheckDaGongJi()
        {
            ResetFindStatus();      
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].middlePiece as DaGongJi) != null && m_grids[i, j].middlePiece.name == "DaGongJi")
                    {
                        DaGongJi daGongJi = m_grids[i, j].middlePiece as DaGongJi;
                        daGongJi.CheckCrush();
                    }
                }
            }
           
        }

        /// <summary>
        /// Skips null cells, so it also works on a partly filled array.
        /// </summary>
        private void ResetFindStatus()
        {
            
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_grids[i, j] != null)
                    {
                        m_grids[i,j].HasFind = false;
                    }
                }
            }
        }

        /// <summary>
        /// True while any DaGongJi middle piece reports IsDaGongJiFly, so callers can wait for the
        /// pass started by CheckDaGongJi to finish.
        /// </summary>
        public bool IsDaGongJiFly()
        {
            bool flag = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].middlePiece as DaGongJi) != null && m_grids[i, j].middlePiece.name == "DaGongJi")
                    {
                        DaGongJi daGongJi = m_grids[i, j].middlePiece as DaGongJi;
                        if (daGongJi.IsDaGongJiFly)
                        {
                            flag = true;
                        }

                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Runs CheckCrush on each HoneyPot. IsHoneyPotFly and IsAllPieceStable then watch
        /// isHoneyFlying to see when the pots are done.
        /// </summary>
        public bool checkHoneyPot()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].middlePiece as HoneyPot) != null && m_grids[i, j].middlePiece.name == "honeyPot")
                    {
                        (m_grids[i, j].middlePiece as HoneyPot).CheckCrush();
                    
                    }
                }
            }
            return result;
        }

        public bool IsHoneyPotFly()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if ((m_grids[i, j].middlePiece as HoneyPot) != null && m_grids[i, j].middlePiece.name == "honeyPot" && (m_grids[i, j].middlePiece as HoneyPot).isHoneyFlying)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the jelly manager's list from scratch. The list is cleared first and every
        /// active middle piece named "jellymachine" is added, so machines gone since the last call
        /// drop out.
        /// </summary>
        public void checkJellyMachine()
        {
            jellyManager.jellyMachinePieces.Clear();
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_grids[i, j].middlePiece != null && m_grids[i, j].middlePiece.name == "jellymachine" && m_grids[i,j].middlePiece.getGameObject() != null && m_grids[i,j].middlePiece.getGameObject().activeInHierarchy)
                    {
                        jellyManager.AddJellyPos(m_grids[i,j].middlePiece);
                    }
                }
            }
        }

        /// <summary>
        /// True when the last match computation found at least one group, or when the swap recorded
        /// a special combination. It decides whether pieceLandedCheck calls goCrush and whether
        /// OnPlaySwapPieceAnimationEnd uses a step.
        /// </summary>
        public bool checkNeedToCrush()
        {
            return this.m_match.getElemList().Count > 0 || this.specialCombian.haveSpecialInExchange();
        }

        /// <summary>
        /// Toggles each under-layer flip door. SetFlipDoor calls setOtherPieces on the same doors,
        /// and IsDoor reports whether any door still has isFlipDoor set.
        /// </summary>
        public void CheckFlipDoor()
        {
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_grids[i, j].underPiece is FlipDoor && m_grids[i, j].underPiece.name == "flipdoor")
                    {
                        (m_grids[i, j].underPiece as FlipDoor).onChangeDoor();
                    }
                }
            }
        }

        /// <summary>
        /// Forwards a grid-move step to the obstacle manager; IsGridMove reads its IsMoving flag.
        /// </summary>
        public void CheckGridObstacle() {
            this.gridObstacleManager.onGridMove();
        }

        public void SetFlipDoor()
        {
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_grids[i, j].underPiece is FlipDoor && m_grids[i, j].underPiece.name == "flipdoor")
                    {
                        (m_grids[i, j].underPiece as FlipDoor).setOtherPieces();
                    }
                }
            }
        }

        public bool IsDoor()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_grids[i, j].underPiece is FlipDoor && m_grids[i, j].underPiece.name == "flipdoor")
                    {
                        FlipDoor flip = m_grids[i, j].underPiece as FlipDoor;

                        if (flip.isFlipDoor == true)
                        {
                            result = true;
                        }

                    }
                }
            }
            return result;
        }
        public bool IsGridMove() {
			
            return this.gridObstacleManager.IsMoving;
        }

        /// <summary>
        /// Calls dye on each Tree middle piece. IsTreeFly then reports whether any tree has
        /// isFlying set.
        /// </summary>
        public bool checkTrees()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_grids[i, j].middlePiece as Tree != null && m_grids[i, j].middlePiece.name == "tree")
                    {
                        (m_grids[i, j].middlePiece as Tree).dye();
                    }
                }
            }
            return result;
        }

        public bool IsTreeFly()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_grids[i, j].middlePiece as Tree != null && m_grids[i, j].middlePiece.name == "tree" && (m_grids[i, j].middlePiece as Tree).isFlying)
                    {
                        result = true;
                       
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Matches by name only, while checkTrees also checks the type.
        /// </summary>
        public void TreesShake()
        {
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_grids[i, j].middlePiece != null && m_grids[i, j].middlePiece.name == "tree")
                    {
                        (m_grids[i, j].middlePiece as Tree).FlowerShake();
                    }
                }
            }
        }

        /// <summary>
        /// True when any jelly machine middle piece has isCreateChoc set.
        /// </summary>
        public bool IsCreateChoc()
        {
            bool result = false;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_grids[i, j].middlePiece as JellyMachine != null && m_grids[i, j].middlePiece.name == "jellymachine" && (m_grids[i, j].middlePiece as JellyMachine).isCreateChoc)
                    {
                        result = true;
                        
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Once the points are null, getMatchResult resets the special combination instead of
        /// reading cells, and changebackPiece and logOperation do nothing.
        /// </summary>
        public void cleanSavedSwitchPiece()
        {
            this.m_selectedPiece = null;
            this.m_targetPiece = null;
        }

        /// <summary>
        /// The layer index passed to getPieceForLayer is 0 for top, 1 for middle, 2 for bottom and
        /// 3 for under, as the create methods here use them. Invalid cells are left untouched.
        /// </summary>
        public void createBottomPiece(int x, int y)
        {
            if (level.isValid(x, y))
            {
                BasePiece basePiece = PieceCreater.createPieceByConfigName(level.getPieceForLayer(2, x, y), x, y);
                m_grids[x, y].bottomPiece = basePiece;
            }
        }
        /// <summary>
        /// Called by initPieces only when the level config has more than three piece layers.
        /// </summary>
        public void createUnderPiece(int x, int y) {
            if(level.isValid(x, y))
            {
                BasePiece basePiece = PieceCreater.createPieceByConfigName(level.getPieceForLayer(3, x, y), x, y);
                m_grids[x, y].underPiece = basePiece;
            }
        }

        /// <summary>
        /// Every index gets a Grid, including invalid cells, which carry the level's validity flag.
        /// </summary>
        public void createGrid(int x, int y)
        {
            Grid grid = new Grid(this.main, x, y, this.level.isValid(x, y));
            this.m_grids[x, y] = grid;
        }

        /// <summary>
        /// The isRandom flag splits creation into two passes. A cell configured as "random" is
        /// filled only when isRandom is true, and any other config only when it is false. An
        /// occupied cell is never replaced. For example, initPieces (false) skips a "random" cell,
        /// and initRandomPieces (true) later fills it while skipping every cell with a fixed piece.
        /// </summary>
        public void createMiddlePiece(int x, int y, bool isRandom)
        {
            if (this.level.isValid(x, y))
            {
                string pieceForLayer = this.level.getPieceForLayer(1, x, y);
                if (this.m_grids[x, y].middlePiece != null)
                {
                    return;
                }
                if (pieceForLayer == "random" && isRandom || pieceForLayer != "random" && !isRandom)
                {
                    BasePiece basePiece = PieceCreater.createPieceByConfigName(pieceForLayer, x, y);
                    this.m_grids[x, y].middlePiece = basePiece;
                }
            }
        }

        /// <summary>
        /// When the new top piece is an obstacle that hides specials, the middle piece's effect is
        /// switched off. initTopPieces therefore has to run after initPieces and initRandomPieces
        /// for the effect to be hidden.
        /// </summary>
        public void createTopPiece(int x, int y)
        {
            if (this.level.isValid(x, y))
            {
                BasePiece basePiece = PieceCreater.createPieceByConfigName(level.getPieceForLayer(0, x, y), x, y);
                this.m_grids[x, y].topPiece = basePiece;

                if (basePiece != null && Common.isStringAObstaclePiecesHideSpecial(basePiece.name) && this.m_grids[x, y].middlePiece != null)
                {
                    this.m_grids[x, y].middlePiece.setEffectActive(false);

                }
            }
        }

		/// <summary>
		/// Crushes the highest piece at pos with a "Normal" crush, first creating a stream on that
		/// cell when haveStream is set. A nonzero delay is stored as delay × 0.1 seconds in the
		/// piece's delayCrushTime before onCrush runs immediately. OnCrush passes each piece's
		/// index in its group, so the fourth piece (index 3) gets 0.3. Nothing happens when the
		/// cell has no piece.
		/// </summary>
		public void delayedCrushPiece(int delay, Vector2 pos, bool haveStream)
		{
			BasePiece piece = this.m_grids [(int)pos.x, (int)pos.y].getHighestPiece ();
			Action action = delegate {
				if (haveStream)
				{
					this.m_grids [(int)pos.x, (int)pos.y].createStream ();
				}
				piece.onCrush ("Normal");
			};
			if (piece != null)
			{
				if (delay == 0)
				{
					action ();
				}
				else
				{
					piece.delayCrushTime = ((float)delay) * 0.1f;
					action ();
				}
			}
		}

		/// <summary>
		/// Empties lastRoundCrush at the start of each player move, both for a swap and for tapping
		/// a striped or fish piece.
		/// </summary>
		private void OnStartRound()
		{
			lastRoundCrush.Clear();
		}


		/// <summary>
		/// Tries to swap the highest piece at (x, y) with the one at (x, y) + direction. It returns
		/// without swapping when a swap animation is running or the drag delegate rejects the move.
		/// It also returns when the target cell is invalid, either cell is empty, either piece is a
		/// no-change obstacle, or either piece is not moveable. A delegate that accepts the move
		/// also advances the guide.
		/// </summary>
		public void SwapPiece(int x, int y, Point direction)
		{
            // Cleared on the shared instance; setGame had set it to true.
            Instance().isRandomPiece = false;
			if (this.isSwaping)
				return;

            if (dragDelegate != null) {
				if (!dragDelegate(x, y, direction)) {
					return;
				}
				SetNectGuide ();
			}

            // Every request that passes the swap and guide checks also shrinks any highlighted
            // piece back, whether or not the swap then goes ahead.
            MoveHelper.resetPiece();

            resizeTouchedPiece();
            if (level.isValid(x + direction.x, y + direction.y))
            {
				BasePiece piece = this.m_grids [x, y].getHighestPiece ();
				BasePiece basePiece = this.m_grids [x + (int)direction.x, y + (int)direction.y].getHighestPiece ();
				if (basePiece == null || piece == null) {
					return;
				}
				UnityEngine.Debug.LogFormat ("frompiece position: ({0},{1})", piece.x, piece.y);
				UnityEngine.Debug.LogFormat ("toPiece position: ({0},{1})", basePiece.x, basePiece.y);
				if (Common.isObstacleNoChange(piece.name) || Common.isObstacleNoChange(basePiece.name)) {
					return;
				}
				// For a rejected pair nothing is recorded and isSwaping stays false.
				if (basePiece != null && piece.moveable && basePiece.moveable) {
					this.OnStartRound ();
					GSoundManager.instance.PlayAudio (60, 0, false);
					this.PlaySwapPieceAnimation (piece, basePiece, direction,false);
					playSwitchAnimator (piece, basePiece, direction);
					// The grid swap comes before the status is saved and the match computed, so
					// getMatchResult reads the pieces in their new cells.
					switchTwoPieces (piece, basePiece);
					// Example: x = 2, y = 3 and direction (1, 0) record m_selectedPiece (2, 3) and
					// m_targetPiece (3, 3). After the swap, the piece that started at (3, 3) sits
					// in (2, 3).
					saveSwitchedPieceStatus (x, y, direction);
					// The 0.25 second delayed call scheduled by PlaySwapPieceAnimation clears this
					// again.
					this.isSwaping = true;
					getMatchResult ();

					// Choc and combo state start fresh for each move, and mice are re-armed,
					// before the state machine resolves it.
					this.chocManager.clearVars ();
					this.comboManager.resetCombo ();

					MouseClear ();

					touchLock = true;

					// Audio event 11 is used when both pieces are specials, and event 3 otherwise.
					if (Common.isStringASpecial (piece.name) && Common.isStringASpecial (basePiece.name)) {
						TSingleton<AudioMain>.Singleton.eventInit (11);
					} else {
						TSingleton<AudioMain>.Singleton.eventInit (3);
					}
				}
			}
		}

        public Level getLevelConfig()
        {
            return this.level;
        }
    
        public LogicMain getMain()
        {
            return this.main;
        }
        
        /// <summary>
        /// When both swap points exist, specialCombian classifies the two middle pieces now in
        /// those cells; otherwise its state is reset. The match helper then recomputes groups for
        /// those two pieces, or for nulls when no swap is recorded.
        /// </summary>
        public void getMatchResult()
        {
            if (this.m_selectedPiece != null && this.m_targetPiece != null)
            {
                specialCombian.getSpecialTypes(this.m_grids[this.m_selectedPiece.x, this.m_selectedPiece.y].middlePiece, this.m_grids[this.m_targetPiece.x, this.m_targetPiece.y].middlePiece);
            }
            else
            {
                specialCombian.resetVars();
            }
            if (!specialCombian.haveSpecialInExchange())
            {
                m_match.getNewResult(m_selectedPiece!= null?this.m_grids[this.m_selectedPiece.x, this.m_selectedPiece.y].middlePiece:null, m_targetPiece!=null? this.m_grids[this.m_targetPiece.x, this.m_targetPiece.y].middlePiece:null);
            }
            else
            {
                m_match.getNewResult(m_selectedPiece != null ? this.m_grids[this.m_selectedPiece.x, this.m_selectedPiece.y].middlePiece : null, m_targetPiece != null ? this.m_grids[this.m_targetPiece.x, this.m_targetPiece.y].middlePiece : null);
            }
        }

        /// <summary>
        /// This and GetAllBombPieceList both filter with GetPieceList and a name test from Common,
        /// one using isStringBombs and the other isStringASpecial.
        /// </summary>
        public List<BasePiece> GetSpecialPieceList()
        {
            return GetPieceList(p => Common.isStringBombs(p.name));
        }

        public List<BasePiece> GetAllBombPieceList()
        {
            return GetPieceList(p => Common.isStringASpecial(p.name));
        }

        /// <summary>
        /// Collects the highest pieces named exactly "normal".
        /// </summary>
        public List<BasePiece> GetNormalPieceList()
        {
            return GetPieceList(p => p.name.Equals("normal"));
        }

        /// <summary>
        /// Walks every valid cell within the level's column and row counts and tests that cell's
        /// highest piece. Empty cells and cells whose grid reports an obstacle are skipped.
        /// Matching pieces come back in column order, all rows of column 0 first, and an empty list
        /// means no cell passed.
        /// </summary>
        public List<BasePiece> GetPieceList(Predicate<BasePiece> match)
        {
            List<BasePiece> result = new List<BasePiece>();

            for (int i = 0; i < this.getLevelConfig().getColumn(); i++)
            {
                for (int j = 0; j < this.getLevelConfig().getRow(); j++)
                {
                    if (this.getLevelConfig().isValid(i, j) && this.m_grids[i, j].getHighestPiece() != null && !this.m_grids[i, j].isObstacle())
                    {
						if(match(m_grids[i,j].getHighestPiece()))
                                result.Add(this.m_grids[i, j].getHighestPiece());
						
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// With a special combination, a single three-piece group is crushed only when neither
        /// swapped piece has pieceColor "bomb". Otherwise the groups are crushed, and when the
        /// first group has over three pieces and a bomb took part, rainbowCount becomes its size (5
        /// for a five-piece line). Both paths queue goSpecialCrush on FrameScheduler with 6.
        /// Without a special combination, the groups are crushed and the list emptied. Hidden
        /// pieces are crushed last every time.
        /// </summary>
        public void goCrush()
        {
            if (this.specialCombian.haveSpecialInExchange())
            {
                if (this.m_match.getElemList().Count == 1 &&
                    this.m_match.getElemList()[0].Count == 3)
                {
                    if (this.m_selectedPiece != null && this.m_targetPiece != null)
                    {
                        BasePiece temp1 = this.m_grids[this.m_selectedPiece.x, this.m_selectedPiece.y].middlePiece;
                        BasePiece temp2 = this.m_grids[this.m_targetPiece.x, this.m_targetPiece.y].middlePiece;

                        if (temp1.pieceColor != "bomb" && temp2.pieceColor != "bomb")
                        {
                            this.OnCrush();
                        }
                    }
                }
                else
                {
                    if (this.m_match.getElemList().Count > 0 && this.m_match.getElemList()[0].Count > 3)
					{
						if (this.m_selectedPiece != null && this.m_targetPiece != null)
						{
							BasePiece temp1 = this.m_grids [this.m_selectedPiece.x, this.m_selectedPiece.y].middlePiece;
							BasePiece temp2 = this.m_grids [this.m_targetPiece.x, this.m_targetPiece.y].middlePiece;
							if (temp1.pieceColor == "bomb" || temp2.pieceColor == "bomb")
							{
								this.rainbowCount = this.m_match.getElemList () [0].Count;
							}
						}
					}
					this.OnCrush ();
				}
				FrameScheduler.Instance ().add (6, delegate() {
					specialCombian.goSpecialCrush ();
				});
            }
            else
            {
                OnCrush();
                this.m_match.getElemList().Clear();
            }
            hiddenManager.crushHiddens();
        }

        /// <summary>
        /// For each match group, every position is crushed with its index as the delay and side
        /// shakes are queued around it. Groups of three or fewer play event 104 when they hit a
        /// collect piece, and sound 15 otherwise; larger groups play nothing here. Each group adds
        /// one to the combo, and once the target is finished pieceControl.onEndCrush runs once per
        /// group. The queued shakes start after all groups.
        /// </summary>
        private void OnCrush()
        {
            for (int i = 0; i < this.m_match.getElemList().Count; i++)
            {
                List<Vector2> list = this.m_match.getElemList()[i];
                // The stream list must have an entry for every group, read by the same index.
                bool haveStream = this.m_match.getStreamList()[i];
                bool hadCollectPiece = false;
                for (int j = 0; j < list.Count; j++)
                {
					delayedCrushPiece(j , list[j], haveStream);

					Vector2 pos = list[j];
					Grid grid = this.m_grids[(int)pos.x, (int)pos.y];
                    TryAddSideShake(grid);

                    // One collect piece anywhere in the group is enough to switch that group's
                    // sound.
                    BasePiece piece = grid.middlePiece;
                    if (piece != null && piece.isCollectPiece)
                    {
                        hadCollectPiece = true;
                    }
				}
				if(list.Count <= 3)
				{
					if(hadCollectPiece == true)
					{
						TSingleton<AudioMain>.Singleton.eventInit(104);
					}
					else
					{
						GSoundManager.instance.PlayAudio (15, 0, false);
					}
				}
                this.comboManager.addCombo(1);

                if (targetManager.isFinishTarget) {
                    pieceControl.onEndCrush();
                }
            }
            StartSideShake(false);
        }

        /// <summary>
        /// Runs only for levels of type "collect". Each pocket position stores the row at index 0
        /// and the column at index 1, which is why the array indices appear swapped.
        /// </summary>
        public void initCollectTips()
        {
            if (this.level.getType() == "collect")
            {
                for (int i = 0; i < this.level.config.pocketType.Length; i++)
                {
                    this.m_grids[this.level.config.pocketType[i].postion[1], this.level.config.pocketType[i].postion[0]].initCollectTip();
                }
            }
        }

        /// <summary>
        /// When the start bomb item was bought, picks random cells until one whose highest piece is
        /// named "normal" is found. It turns that cell's middle piece into a bomb and clears the
        /// flag, so the item applies once.
        /// </summary>
        public void initOpeningByItem()
        {
            if (this.isBuyBombStartItem)
            {
                int index;
                int index2;
                do
                {
                    index = ToolsFunctions.GetRandom(0, this.level.getColumn());
                    index2 = ToolsFunctions.GetRandom(0, this.level.getRow());
                }
                while (this.m_grids[index, index2].getHighestPiece() == null || !(this.m_grids[index, index2].getHighestPiece().name == "normal"));
                this.m_grids[index, index2].middlePiece.ToSpecial("bomb");
                this.isBuyBombStartItem = false;
            }
        }

        /// <summary>
        /// For each configured portal, the entry cell gets the portal object and isPortalIn, and
        /// the exit cell records isPortalOut and the portal config. Effects are played at both ends
        /// only for portals not marked hidden.
        /// </summary>
        public void initPortal()
        {
            List<PortalType> portal = this.getLevelConfig().getPortal();
            for (int i = 0; i < portal.Count; i++)
            {
                this.m_grids[(int)portal[i].portal_in.x, (int)portal[i].portal_in.y].createPortal(portal[i]);
                this.m_grids[(int)portal[i].portal_out.x, (int)portal[i].portal_out.y].isPortalOut = true;
                this.m_grids[(int)portal[i].portal_out.x, (int)portal[i].portal_out.y].portalType = portal[i];
                this.m_grids[(int)portal[i].portal_in.x, (int)portal[i].portal_in.y].isPortalIn = true;
                if (!portal[i].isHidden)
                {
                    this.m_grids[(int)portal[i].portal_in.x, (int)portal[i].portal_in.y].portalEffect = EffectManager.playPortalEffect(Common.getPortalPosition(portal[i].portal_in,true), true);
                    this.m_grids[(int)portal[i].portal_out.x, (int)portal[i].portal_out.y].portalEffect = EffectManager.playPortalEffect(Common.getPortalPosition(portal[i].portal_out, false), false);
                }
            }
        }

        /// <summary>
        /// Gives each port cell its own PortType, with fresh piece and count lists copied item by
        /// item, so changes to the grid's lists don't reach the level config. The counts list must
        /// be at least as long as the pieces list. Drop groups are initialized once, after all
        /// ports are set.
        /// </summary>
        public void initPorts()
        {
            List<PortType> portType = this.getLevelConfig().getPortType();
            for (int i = 0; i < portType.Count; i++)
            {
                Grid grid = this.m_grids[(int)portType[i].position.x, (int)portType[i].position.y];
                grid.isPort = true;
                grid.portType = new PortType();
                grid.portType.position = portType[i].position;
                grid.portType.type = portType[i].type;
                grid.portType.pieces = new List<int>();
                grid.portType.counts = new List<int>();
                for (int j = 0; j < portType[i].pieces.Count; j++)
                {
                    grid.portType.pieces.Add(portType[i].pieces[j]);
                    grid.portType.counts.Add(portType[i].counts[j]);
                }
                grid.initTap();
            }
            PieceDropManager.initDropGroup();
        }

        /// <summary>
        /// Builds the fixed (non-"random") middle layer and the bottom layer row by row; the create
        /// methods take (column, row).
        /// </summary>
        public void initPieces()
        {
            for (int i = 0; i < this.level.getRow(); i++)
            {
                for (int j = 0; j < this.level.getColumn(); j++)
                {
                    this.createMiddlePiece(j, i, false);
                    this.createBottomPiece(j, i);
                    // The under layer is built only for configs with more than three layer
                    // entries.
                    if (level.config.piece.Length > 3)
                    {
                        this.createUnderPiece(j, i);
                    }
                }
            }
        }

        /// <summary>
        /// Second pass that fills only cells configured as "random"; cells filled in the first pass
        /// are left alone.
        /// </summary>
        public void initRandomPieces()
        {
            for (int i = 0; i < this.level.getRow(); i++)
            {
                for (int j = 0; j < this.level.getColumn(); j++)
                {
                    this.createMiddlePiece(j, i, true);
                }
            }
        }

        /// <summary>
        /// Applies only to a common target with at least one entry. Every middle piece whose colour
        /// equals the first target's piece name pulses up to scale 1.2 over 0.8 seconds.
        /// </summary>
        public void initTargetNotice()
        {
            if (this.getLevelConfig().m_TargetType == TARGET_TYPE.COMMON && this.getLevelConfig().getTargetCopy().Length > 0)
            {
                string pieceNameByID = Common.getPieceNameByID(this.getLevelConfig().getTargetCopy()[0].piece);
                for (int i = 0; i < 12; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        // Pieces already being tweened are skipped, so their running tween is not
                        // overridden.
                        if (this.m_grids[i, j].middlePiece != null && this.m_grids[i, j].middlePiece.pieceColor == pieceNameByID && !LeanTween.isTweening(this.m_grids[i, j].middlePiece.getGameObject()))
                        {
                            Common.scaleGameObjectMoveHelper(this.m_grids[i, j].middlePiece.getGameObject(), new Vector3(1.2f, 1.2f, 1f), 0.8f, 0, 2);
                        }
                    }
                }
            }
        }

        public void initTopPieces()
        {
            for (int i = 0; i < this.level.getRow(); i++)
            {
                for (int j = 0; j < this.level.getColumn(); j++)
                {
                    this.createTopPiece(j, i);
                }
            }
        }

        public void initWeeklyMatch()
        {
            this.weeklyMatch = new WeeklyMatchBase();
        }

        /// <summary>
        /// Creates the shared instance on first use. The field is public and static, so it can also
        /// be assigned directly.
        /// </summary>
        public static GridManager Instance()
        {
            if (GridManager.instance == null)
            {
                GridManager.instance = new GridManager();
            }
            return GridManager.instance;
        }

        /// <summary>
        /// Reports the board as settled only when no middle piece is moving, being checked after
        /// landing, crushing, dropping or shaking. No honey pot may be flying, and no top-layer
        /// lock may be crushing. dropLock is tested inside the loop at the first non-null cell, so
        /// it forces false whenever the array holds a cell.
        /// </summary>
        public bool IsAllPieceStable()
        {
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (this.m_grids[i, j] != null)
                    {
                        BasePiece middlePiece = this.m_grids[i, j].middlePiece;
                        if (GridManager.Instance().dropLock)
                        {
                            return false;
                        }
                        if (middlePiece != null)
                        {
                            if (middlePiece.isMoving)
                            {
                                return false;
                            }
                            if (middlePiece.landedChecking)
                            {
                                return false;
                            }
                            if (middlePiece.isCrushing)
                            {
                                return false;
                            }
                            if (middlePiece.isDroping)
                            {
                                return false;
                            }
                            if (middlePiece.isShaking) {
                                return false;
                            }
							HoneyPot honey = middlePiece as HoneyPot;
							if (honey != null && honey.isHoneyFlying) {
								return false;
							}
                        }
                        BasePiece topPiece = this.m_grids[i, j].topPiece;
                        // Locks are the only top pieces considered; other top pieces never make
                        // the board unstable here.
                        if (topPiece != null && topPiece is Lock && topPiece.isCrushing)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true without looking at pieces once the target is finished. Otherwise it is
        /// false while any middle piece shakes.
        /// </summary>
        public bool IsAllPieceShake() {

            if (targetManager.isFinishTarget){
                return true;
            }
            for (int i = 0; i < 12; i++) {
                for (int j = 0; j < 9; j++) {
                    if (this.m_grids[i, j] != null) {
                        BasePiece middlePiece = this.m_grids[i, j].middlePiece;
                        if (middlePiece != null) {
                            if (middlePiece.isShaking) {
                                return false;
                            }

                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// False while a swap is running or any middle piece has an active tween. With
        /// Constants.pieceDropType equal to 2, a piece that is dropping or still has positive
        /// dropSpeed also counts. Both tests are made per piece, so an array with no middle pieces
        /// returns true even during a swap.
        /// </summary>
        public bool isAllPieceStopTweening()
        {
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (this.m_grids[i, j] != null)
                    {
                        BasePiece middlePiece = this.m_grids[i, j].middlePiece;
                        if (middlePiece != null)
                        {
                            if (Constants.pieceDropType == 2 && (middlePiece.isDroping || middlePiece.dropSpeed > 0f))
                            {
                                return false;
                            }
                            if (LeanTween.isTweening(middlePiece.getGameObject()) || this.isSwaping)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Logs the start cell and direction of the recorded swap; nothing is logged when no swap
        /// is recorded.
        /// </summary>
        public void logOperation()
        {
            if (this.m_selectedPiece != null)
            {
                TSingleton<OperationLogger>.Singleton.LogOperation(this.m_selectedPiece, this.m_moveDirection);
            }
        }

        /// <summary>
        /// Computes matches for one landed piece and crushes when that result, or a pending special
        /// combination, calls for it. A landed striped piece never starts the crush here.
        /// </summary>
        public void pieceLandedCheck(BasePiece piece)
        {
            m_match.getSinglePieceResult(piece);
            if (this.checkNeedToCrush() && !(piece.name == "striped"))
            {
                goCrush();
            }
        }
        //新手引导通知触摸事件
        public bool GuideSelected(int x, int y)
        {
            // Returns false only when a click delegate exists and rejects the cell. An accepted
            // click advances the guide, and with no delegate every cell is allowed.
            if (clickDeleaget != null)
            {
                if (!clickDeleaget(x, y))
                {
                    return false;
                }
                SetNectGuide();
                return true;
            }
            return true;
        }
        /// <summary>
        /// Acts only when the current guide step has type 2. It resets the sorting order and marks
        /// the step complete, then starts and shows the next step when m_NextId is positive.
        /// Finally it hides the guide UI and disables the guide object. SwapPiece and GuideSelected
        /// call it after their delegate accepts.
        /// </summary>
        private void SetNectGuide() {
            TableNewbieGuide nextCfg = GuideManager.instance.curGuideCfg;
            if (nextCfg != null && nextCfg.m_GuideType == 2) {
                GuideManager.instance.ResetSortingOrder(false);
                GuideManager.instance.CompleteGuide (nextCfg.m_ID);
                if (nextCfg.m_NextId > 0) {
                    GuideManager.instance.SetGuide (nextCfg.m_NextId);
                    GamePanelControl.instance.ShowGuide ();

                }
                NewbieGuideControl.instance.Hide();
                ((Component)GridManager.Instance().createManager.guide).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Handles a tap. With another piece highlighted, touchExchange turns an adjacent tap into
        /// a swap, and a non-adjacent tap highlights the new piece instead. A new piece grows to
        /// scale 1.2, and bomb colours also set animator State 4 and enlarge their particles.
        /// Tapping the highlighted piece again fires it when it is striped or fish-coloured, and
        /// otherwise only removes the highlight.
        /// </summary>
        public void playPieceSelectedAnimation(BasePiece piece)
        {
            if (this.touchExchange(piece))
            {
                return;
            }
            if (this.pieceTouched != piece)
            {
                this.resizeTouchedPiece();
                if (piece != null && piece.moveable && !Common.isObstacleNoChange(piece.name))
                {
                    this.pieceTouched = piece;
                    LeanTween.scale(piece.getGameObject(), new Vector3(1.2f, 1.2f, 1f), 0.4f).setEase(LeanTweenType.easeOutQuad);
                    if (piece.pieceColor == "bomb")
                    {
                        piece.animator.SetInteger("State", 4);
                        LeanTween.scale(piece.getGameObject().GetComponentInChildren<ParticleScaler>().gameObject, new Vector3(0.15f, 0.15f, 0.15f), 0.4f).setEase(LeanTweenType.easeOutQuad);
                    }
                }
            }
            else if (this.pieceTouched.name == "striped" || this.pieceTouched.pieceColor == "fish")
            {
                // Firing a piece counts as a full move. The per-state flags are reset, one step is
                // used and the state machine goes to CheckAndCrush, as at the end of a crushing
                // swap.
                OnStartRound();

                this.chocManager.clearVars();
                MouseClear();
                if (this.pieceTouched.name == "striped")
                {
                    // Under a guide, a rejected tap returns early: the striped piece stays
                    // highlighted and no step is used.
                    bool crushStatus = this.GuideSelected(this.pieceTouched.x, this.pieceTouched.y);
                    if (!crushStatus)
                    {
                        return;
                    }
                    this.pieceTouched.onCrush("Special");
                }
                if (this.pieceTouched.pieceColor == "fish")
                {
                    this.pieceTouched.onCrush("Normal");
                }
                if (this.pieceTouched != null)
                {
                    this.pieceTouched = null;
                }
                MainState_Idle.Instance().isMoveStep = true;
                this.targetManager.useStep(1);
                this.conveyorManager.unlockConveyor();
                MainState_CheckCoom.Instance().haveChecked = false;
                MainState_CheckDye.Instance().haveChecked = false;
                MainState_CheckChocolate.Instance().haveChecked = false;
                MainState_CheckAndCrush.Instance().haveCrushed = false;
                MainState_CheckBees.Instance().haveCheck = false;
                MainState_CheckBees.Instance().haveSplit = false;
                MainStata_CheckDigitalBomb.Instance().haveCheck = false;
                MainState_CheckFlipDoor.Instance().hasChanged = false;
                MainState_CheckGridObstacle.Instance().hasChanged = false;
                MainState_CheckJellyMachine.Instance().hasChecked = false;
				MainState_CheckHoneyPot.Instance().haveCheck = false;
                MainState_CheckDaGongJi.Instance().haveCheck = false;
                MainState_CheckMouse.Instance().haveCheck = false;
                MainState_CheckCrystalBall.Instance().haveChecked = false;
                this.main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                this.comboManager.resetCombo();
            }
            else
            {
                this.resizeTouchedPiece();
            }
        }

        /// <summary>
        /// Reads the five swap tween parameters from the level effect table by their enum index.
        /// setGame calls it once per level.
        /// </summary>
        private void initSwapTime()
        {
            _pieceSwapTime = TSingleton<TableDB>.Singleton.LevelEffectTable[(int)LevelEffects.PieceSwapTime].m_param;
            _pieceChangeScale = TSingleton<TableDB>.Singleton.LevelEffectTable[(int)LevelEffects.PieceChangeScale].m_param;
            _pieceReplyScale = TSingleton<TableDB>.Singleton.LevelEffectTable[(int)LevelEffects.PieceReplyScale].m_param;
            _peiceScaleBigger = TSingleton<TableDB>.Singleton.LevelEffectTable[(int)LevelEffects.PeiceScaleBigger].m_param;
            _pieceScaleSmaller = TSingleton<TableDB>.Singleton.LevelEffectTable[(int)LevelEffects.PieceScaleSmaller].m_param;
        }

        /// <summary>
        /// Moves from by one gap along direction and to by one gap against it over _pieceSwapTime.
        /// Meanwhile from grows to _peiceScaleBigger and to shrinks to _pieceScaleSmaller, and both
        /// return to scale 1 after _pieceChangeScale. Existing tweens on both objects are cancelled
        /// first, so earlier tweens stop before the move starts. The end callback is fixed at 0.25
        /// seconds, independent of _pieceSwapTime.
        /// </summary>
        public void PlaySwapPieceAnimation(BasePiece from, BasePiece to, Point direction,bool back)
        {
            Debug.Log("swap piece from" + from + "  to:" + to + (Time.time - _lastSwapTime));
            _lastSwapTime = Time.time;
            LeanTween.cancel(from.getGameObject(), false);
            LeanTween.cancel(to.getGameObject(), false);
            //修改层级
            from.ChangeRenderOrder(PieceRenderOrder.NormalAddOne);
            to.ChangeRenderOrder(PieceRenderOrder.Normal);

            // Example: with direction (1, 0), the from piece ends one gap to the right of its
            // start and the to piece one gap to the left, so they trade places on screen.
            Vector3 fromPosition = from.transform.position + new Vector3(Constants.gap * direction.x, Constants.gap * direction.y, 0);
            LeanTween.move(from.gameObject, fromPosition, _pieceSwapTime);
            LeanTween.scale(from.gameObject, new Vector3(_peiceScaleBigger, _peiceScaleBigger, _peiceScaleBigger), _pieceChangeScale);
            LeanTween.scale(from.gameObject, new Vector3(1f, 1f, 1f), _pieceReplyScale).setDelay(_pieceChangeScale);

            Vector3 toPosition = to.transform.position - new Vector3(Constants.gap * direction.x, Constants.gap * direction.y, 0);
            LeanTween.move(to.gameObject, toPosition, _pieceSwapTime);
            LeanTween.scale(to.gameObject, new Vector3(_pieceScaleSmaller, _pieceScaleSmaller, _pieceScaleSmaller), _pieceChangeScale);
            LeanTween.scale(to.gameObject, new Vector3(1f, 1f, 1f), _pieceReplyScale).setDelay(_pieceChangeScale);

            _switchPieceAnimationArgs.fromPiece = from;
            _switchPieceAnimationArgs.toPiece = to;
            LeanTween.delayedCall(0.25f, OnPlaySwapPieceAnimationEnd).setOnCompleteParam(_switchPieceAnimationArgs);
        }

        /// <summary>
        /// Ends the swap by clearing isSwaping and restoring normal render order. Each piece then
        /// snaps to the local position of its own x and y, which switchTwoPieces already updated,
        /// so it sits exactly on the cell it now holds.
        /// </summary>
        private void OnPlaySwapPieceAnimationEnd(object arg)
        {
            var args = arg as SwitchPieceAnimationArgs;
            isSwaping = false;
            //reset piece to normal position
            BasePiece fromPiece = args.fromPiece;
            fromPiece.ChangeRenderOrder(PieceRenderOrder.Normal);
            fromPiece.transform.localPosition = Common.getPiecePosition(fromPiece.x, fromPiece.y);

            BasePiece toPiece = args.toPiece;
            toPiece.ChangeRenderOrder(PieceRenderOrder.Normal);
            toPiece.transform.localPosition = Common.getPiecePosition(toPiece.x, toPiece.y);

            // Only a swap with something to crush uses a step and resets every per-state check
            // flag for the new move.
            if (checkNeedToCrush())
            {
                MainState_Idle.Instance().isMoveStep = true;
                targetManager.useStep(1);
                conveyorManager.unlockConveyor();
                MainState_CheckCoom.Instance().haveChecked = false;
                MainState_CheckDye.Instance().haveChecked = false;
                MainState_CheckChocolate.Instance().haveChecked = false;
                MainState_CheckBees.Instance().haveCheck = false;
                MainState_CheckBees.Instance().haveSplit = false;
                MainStata_CheckDigitalBomb.Instance().haveCheck = false;
                MainState_CheckFlipDoor.Instance().hasChanged = false;
                MainState_CheckGridObstacle.Instance().hasChanged = false;
                MainState_CheckJellyMachine.Instance().hasChecked = false;
                MainState_CheckDaGongJi.Instance().haveCheck = false;
                MainState_CheckHoneyPot.Instance().haveCheck = false;
                MainState_CheckMouse.Instance().haveCheck = false;
                MainState_CheckCrystalBall.Instance().haveChecked = false;
            }

            // Re-armed and entered on every swap end, so a swap with no match also passes through
            // CheckAndCrush.
            MainState_CheckAndCrush.Instance().haveCrushed = false;
            main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
        }

        private void playSwitchAnimator(BasePiece from, BasePiece to, Point direction)
        {
            
        }

        /// <summary>
        /// Shrinks the highlighted piece back to scale 1 over 0.2 seconds and re-enables the sprite
        /// on normal pieces. Bomb colours go back to animator State 7 with smaller particles, and
        /// the highlight is then forgotten. Finally it sweeps every middle piece and, where its
        /// m_piece is tweening or larger than scale 1, cancels the tween and scales it back to 1.
        /// </summary>
        public void resizeTouchedPiece()
        {
            if (this.pieceTouched != null)
            {
                if (pieceTouched.gameObject == null)
                {
                    Debug.LogErrorFormat("piece touched gameObject is null:{0},{1}", pieceTouched.x, pieceTouched.y);
                }
                else
                {
                    LeanTween.scale(this.pieceTouched.getGameObject(), new Vector3(1f, 1f, 1f), 0.2f).setEase(LeanTweenType.easeOutQuad);
                    if (this.pieceTouched.name == "normal")
                    {
                        this.pieceTouched.getGameObject().GetComponentInChildren<SpriteRenderer>().enabled = true;
                    }
                    if (this.pieceTouched.pieceColor == "bomb")
                    {
                        this.pieceTouched.animator.SetInteger("State", 7);
                        LeanTween.scale(this.pieceTouched.getGameObject().GetComponentInChildren<ParticleScaler>().gameObject, new Vector3(0.12f, 0.12f, 0.12f), 0.2f).setEase(LeanTweenType.easeOutQuad);
                    }
                }
                this.pieceTouched = null;
            }
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    BasePiece middlePiece = this.m_grids[i, j].middlePiece;
                    if (middlePiece != null && middlePiece.m_piece != null)
                    {
                        // A piece larger than scale 1 is shrunk even when no tween is running on
                        // it.
                        if (LeanTween.isTweening(middlePiece.m_piece) || middlePiece.m_piece.transform.localScale.x > 1f)
                        {
                            LeanTween.cancel(this.m_grids[i, j].middlePiece.m_piece);
                            LeanTween.scale(this.m_grids[i, j].middlePiece.m_piece, new Vector3(1f, 1f, 1f), 0.2f).setEase(LeanTweenType.easeOutQuad);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// New Point objects are made for both cells, while the direction object itself is stored
        /// as given.
        /// </summary>
        public void saveSwitchedPieceStatus(int x, int y, Point direction)
        {
            this.m_selectedPiece = new Point(x, y);
            this.m_targetPiece = new Point(x + direction.x, y + direction.y);
            this.m_moveDirection = direction;
        }

        /// <summary>
        /// Prepares for a new level. The scheduler is cleared before specialCombian and the other
        /// managers are replaced; goCrush queues work on it that calls specialCombian. Swap points,
        /// highlight, locks and counters are reset. A LevelStat is filled from NativeTools and
        /// VersionManager with the level number, and the swap timings and ItemManager counters are
        /// reset.
        /// </summary>
        public void setGame(LogicMain _main, Level level)
        {
            this.main = _main;
            this.level = level;
            FrameScheduler.Instance().clear();
            this.initWeeklyMatch();
            this.pieceControl = new ClientCore.MatchGame.Util.PieceControl();
            this.specialCombian = new SpecialCombian();
            this.m_match = new Match();
            this.conveyorManager = new ConveyorManager();
            this.targetManager = new TargetManager();
            this.comboManager = new ComboManager();
            this.hiddenManager = new HiddenManager();
            this.gridObstacleManager = new GridObstacleManager();
            this.gridBorder = new GridBorder();
            this.collectManager = new CollectManager();
            this.chocManager = new ChocManager();
            this.jellyManager = new JellyMachineManager();
            this.beesManager = new BeesManager();
            this.m_selectedPiece = null;
            this.m_targetPiece = null;
            this.touchLock = true;
            this.isFallen = false;
            this.dropLock = false;
            this.itemLock = false;
            this.runningSpecialCount = 0;
            this.pieceTouched = null;
            SpecialPiece.clearDelayedPieces();
            Bonus.init();
            this.isFinishSkip = false;
            this.levelStat = new LevelStat();
            this.levelStat.country = NativeTools.instance.GetCountryCode();
            this.levelStat.level = this.level.getIntLevelName();
            this.levelStat.fb_id = NativeTools.instance.GetUniquePsuedoID();
            this.levelStat.version = VersionManager.instance.localVersionCode;

            initSwapTime();
            this.isRandomPiece = true;
            TSingleton<ItemManager>.Singleton.isRainbowOver = false;
            TSingleton<ItemManager>.Singleton.rainbowCount = 0;
            TSingleton<ItemManager>.Singleton.useBombCount = 0;
        }

        /// <summary>
        /// Scales the difficulty value for the current level. Example: with a base of 4 and more
        /// than 900 Silver, player level 25 gives 8, level 35 gives 12 and level 60 gives 40. Level
        /// 15, or any level with 900 Silver or less, keeps 4.
        /// </summary>
        public int DynamicChangeN1()
        {
            int playerLevel = GameRecord.User.level;
            // The base comes from the difficulty table entry for the current level number.
            int local_N1 = TSingleton<TableDB>.Singleton.DifficultControl[Instance().getLevelConfig().getIntLevelName()].m_difficult_n1;
            if (CurrencyManager.instance.Silver > 900)
            {
                if (playerLevel >= 21 && playerLevel <= 30)
                    local_N1 *= 2;
                else if (playerLevel >= 31 && playerLevel <= 50)
                    local_N1 *= 3;
                else if (playerLevel > 50)
                    local_N1 *= 10;
            }
            return local_N1;
        }

        public void setLevelConfig(Level level)
        {
            this.level = level;
        }

        /// <summary>
        /// Swaps the two pieces in their middle slots, exchanges their coordinates and refreshes
        /// each piece. It relies on each piece's x and y naming its current cell; afterwards they
        /// name the new cell.
        /// </summary>
        public void switchTwoPieces(BasePiece piece1, BasePiece piece2)
        {
            this.m_grids[piece1.x, piece1.y].middlePiece = piece2;
            this.m_grids[piece2.x, piece2.y].middlePiece = piece1;
            Vector2 vector = new Vector2((float)piece1.x, (float)piece1.y);
            piece1.x = piece2.x;
            piece1.y = piece2.y;
            piece2.x = (int)vector.x;
            piece2.y = (int)vector.y;
            piece1.refreshComponent();
            piece2.refreshComponent();
        }

        /// <summary>
        /// Returns false when nothing is highlighted, when the tapped piece is the highlighted one,
        /// or when the two are not orthogonal neighbours. Any other tap is consumed: it either
        /// swaps the tapped piece toward the highlighted one or, if a popsicle blocks that
        /// direction, only removes the highlight.
        /// </summary>
        public bool touchExchange(BasePiece piece)
        {
            isStopMove = false;
            if (pieceTouched == null || piece == pieceTouched)
            {
                return false;
            }
            
            // Offset from the tapped piece to the highlighted one. piece2 is therefore the middle
            // piece in the highlighted piece's own cell, so the index is always inside the array.
            Point temppoint = new Point(pieceTouched.x - piece.x, pieceTouched.y - piece.y);
            BasePiece piece2 = Instance().m_grids[piece.x + temppoint.x, piece.y + temppoint.y].middlePiece;
            // Example: highlighted (4, 5) and tapped (3, 5) give offset (1, 0) and distance 1.
            // That pair is checked against popsicle_1 under the tapped piece and popsicle_2 under
            // the other, then swapped from (3, 5). A diagonal neighbour gives distance 2, so the
            // tap is not consumed.
            if (Mathf.Abs(temppoint.x) + Mathf.Abs(temppoint.y) > 1)
            {
                return false;
            }

            if (temppoint.x > 0f)
            {
                // After the adjacency test only one axis of the offset is nonzero, so exactly one
                // popsicle pair is checked.
                UsePopsicle(piece,piece2,"popsicle_1","popsicle_2");
            }
            if (temppoint.x < 0f)
            {
                UsePopsicle(piece, piece2, "popsicle_2", "popsicle_1");
            }
            if (temppoint.y > 0f)
            {
                UsePopsicle(piece, piece2, "popsicle_3", "popsicle_4");
            }
            if (temppoint.y < 0f)
            {
                UsePopsicle(piece, piece2, "popsicle_4", "popsicle_3");
            }
            // A blocked move still counts as handled, so the caller does not highlight the tapped
            // piece.
            if (!isStopMove)
            {
                SwapPiece(piece.x, piece.y, temppoint);
            }
            else
            {
                resizeTouchedPiece();
            }
            return true;
            }

        /// <summary>
        /// Marks the move as blocked when the first piece's under-piece colour equals popsicle1 or
        /// the second's equals popsicle2, returning on the first hit. Nothing is reset when neither
        /// matches, so callers must clear the flags first.
        /// </summary>
        public void UsePopsicle(BasePiece piece, BasePiece piece2, string popsicle1, string popsicle2)
        {
            if (piece != null && piece.getGrid().underPiece != null && piece.getGrid().underPiece.pieceColor == popsicle1)
            {
                isStopMove = true;
                isPopsicleMove = true;
                return;
            }
            if (piece2 != null && piece2.getGrid().underPiece != null && piece2.getGrid().underPiece.pieceColor == popsicle2)
            {
                isStopMove = true;
                isPopsicleMove = true;
                return;
            }
        }

        /// <summary>
        /// Returns true when a popsicle blocks movement between the two pieces. Pieces in different
        /// columns are checked against the horizontal pair in both orders, and pieces in different
        /// rows against the vertical pair. The result is the isPopsicleMove flag, reset at the
        /// start; a hit also sets isStopMove.
        /// </summary>
        public bool IsCanMove(BasePiece piece,BasePiece piece2)
        {
            bool result = false;
            isPopsicleMove = false;
            if (piece.x != piece2.x)
            {
                UsePopsicle(piece, piece2, "popsicle_1", "popsicle_2");
                UsePopsicle(piece, piece2, "popsicle_2", "popsicle_1");
            }
            if (piece.y != piece2.y)
            {
                UsePopsicle(piece, piece2, "popsicle_3", "popsicle_4");
                UsePopsicle(piece, piece2, "popsicle_4", "popsicle_3");
            }
            result = isPopsicleMove;
            return result;
        }

        /// <summary>
        /// Plays a bump between two blocked pieces. The first piece's z is set 0.01 below the
        /// second's. The middle pieces of both cells then move 0.15 seconds by (x, y) and (−x, −y)
        /// from their cell positions, and 0.15 seconds back.
        /// </summary>
        public void PopsiclePieceMoveAni(BasePiece piece, BasePiece piece2, float x,float y, float backX,float backY)
        {
            if (piece != null && piece2 != null)
            {
                BasePiece pieceOne = piece.getGrid().middlePiece;
                BasePiece pieceTwo = piece2.getGrid().middlePiece;
                LeanTween.moveZ(piece.getGameObject(), piece2.getGameObject().transform.position.z - 0.01f, 0f);
                LeanTween.moveLocal(pieceOne.getGameObject(), Common.getPiecePosition(pieceOne.x, pieceOne.y) + new Vector3(x, y, 0f), 0.15f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    LeanTween.moveLocal(pieceOne.getGameObject(), Common.getPiecePosition(pieceOne.x, pieceOne.y) + new Vector3(0f, 0f, 0f), 0.15f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=> { });
                });
                LeanTween.moveLocal(pieceTwo.getGameObject(), Common.getPiecePosition(pieceTwo.x, pieceTwo.y) + new Vector3(-x, -y, 0f), 0.15f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    LeanTween.moveLocal(pieceTwo.getGameObject(), Common.getPiecePosition(pieceTwo.x, pieceTwo.y) + new Vector3(0f, 0f, 0f), 0.15f).setEase(LeanTweenType.easeOutQuad).setOnComplete(()=> { });
                });
            }
        }

#region FirebaseStat
        /// <summary>
        /// setGame replaces this with a fresh LevelStat for each level.
        /// </summary>
        public LevelStat levelStat
        {
            get;
            set;
        }
#endregion
        /// <summary>
        /// Makes sure the main camera has a Physics2DRaycasterNonAlloc, adding one if needed. It
        /// enables it on the Default layer with up to 3 intersections per ray; ExitLevel only
        /// disables it.
        /// </summary>
        public void Init()
        {
            Physics2DRaycasterNonAlloc raycaster = Camera.main.GetComponent<Physics2DRaycasterNonAlloc>();
            if (raycaster == null)
            {
                raycaster = Camera.main.gameObject.AddComponent<Physics2DRaycasterNonAlloc>();
            }
            raycaster.enabled = true;
            raycaster.eventMask = LayerMask.GetMask("Default");
            raycaster.maxRayIntersections = 3;
        }

        public void ExitLevel()
        {
            Physics2DRaycasterNonAlloc raycaster = Camera.main.GetComponent<Physics2DRaycasterNonAlloc>();

            if (raycaster != null)
            {
                raycaster.enabled = false;
            }
        }

        /// <summary>
        /// createManager must be set when this runs; it is cleared and then dropped.
        /// </summary>
        public void Clear()
        {
            createManager.Clear();
            createManager = null;
        }

        /// <summary>
        /// CreateConnectedGraphs builds this at the level's column and row size, with entries only
        /// for valid cells. GetConnectedGraphs returns null for invalid cells and expects in-range
        /// indices.
        /// </summary>
        private ConnectedGraphs[,] _connectedGraphs;

        public void CreateConnectedGraphs()
        {
            int column = getLevelConfig().getColumn();
            int row = getLevelConfig().getRow();
            _connectedGraphs = new ConnectedGraphs[column, row];
            for (int i = 0; i < getLevelConfig().getColumn(); i++)
            {
                for (int j = 0; j < getLevelConfig().getRow(); j++)
                {
                    if (getLevelConfig().isValid(i, j))
                    {
                        _connectedGraphs[i, j] = new ConnectedGraphs();
                    }
                }
            }
        }

        public ConnectedGraphs GetConnectedGraphs(int x, int y)
        {
            return _connectedGraphs[x, y];
        }

        public class SwitchPieceAnimationArgs
        {
            public BasePiece fromPiece;
            public BasePiece toPiece;
        }

        /// <summary>
        /// Cells recorded during the current move, without duplicates; OnStartRound empties it.
        /// </summary>
        private List<Grid> _lastRoundCrush = new List<Grid>();

        public List<Grid> lastRoundCrush { get { return _lastRoundCrush; } }

        /// <summary>
        /// Adding a cell that is already recorded has no effect.
        /// </summary>
        public void TryAddLastRoundCrush(Grid grid)
        {
            if (_lastRoundCrush.Contains(grid))
                return;
            _lastRoundCrush.Add(grid);
        }

        /// <summary>
        /// Removes only the first recorded cell in column x; call it again to remove more.
        /// </summary>
        public void RemoveLastRoundCrushOnCol(int x)
        {
            Grid removeGrid = null;
            for (int i = 0; i < _lastRoundCrush.Count; i++)
            {
                Grid curGrid = _lastRoundCrush[i];
                if (curGrid.x == x)
                {
                    removeGrid = curGrid;
                    break;
                }
            }
            if (removeGrid != null)
            {
                _lastRoundCrush.Remove(removeGrid);
            }
        }

#region syn version
        /// <summary>
        /// True when no middle piece is dropping, and false as soon as one is.
        /// </summary>
        private bool IsPieceDrop()
        {
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    if (m_grids[i, j] != null)
                    {
                        BasePiece middlePiece = m_grids[i, j].middlePiece;
                        if (middlePiece != null)
                        {
                            if (middlePiece.isDroping)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }
#endregion

        /// <summary>
        /// Queues a shake on each valid neighbour of startPos, by default along
        /// Constants.direction_offset. The neighbour's direction becomes the shake direction, with
        /// time 0.12 and magnitude 0.1 unless given. Nothing is queued while any piece drops.
        /// </summary>
        public void TryAddSideShake(Grid startPos,Point[] sideDirs = null, float magnitude = 0.1f, float time = 0.12f)
        {
            if (!IsPieceDrop())
            {
                return;
            }
            if (sideDirs == null)
            {
                sideDirs = Constants.direction_offset;
            }

            for (int i = 0, iLen = sideDirs.Length; i < iLen; i++)
            {
                Point dir = sideDirs[i];
                int gridX = startPos.x + dir.x;
                int gridY = startPos.y + dir.y;
                bool valid = level.isValid(gridX, gridY);
                if (!valid)
                {
                    continue;
                }

                Grid grid = m_grids[gridX, gridY];
                // ShakeInfo carries the neighbour direction as a Vector2.
                TryAddShakeGridOnCell(grid, new ShakeInfo(dir.vector2, time, magnitude));
            }
        }

        /// <summary>
        /// Pending shakes keyed by cell. The first request for a cell wins until StartSideShake
        /// empties the dictionary.
        /// </summary>
        private Dictionary<Grid, ShakeInfo> _sideShakeCells = new Dictionary<Grid, ShakeInfo>();
        public void TryAddShakeGridOnCell(Grid grid, ShakeInfo shakeInfo)
        {

            //如果是障碍物则不搞 或者已经晃了一次了
            if (grid == null || grid.isObstacle() || _sideShakeCells.ContainsKey(grid))
            {
                return;
            }
            _sideShakeCells.Add(grid, shakeInfo);
        }

        // 检测到正被碎裂的就开始搞晃动
        public void StartSideShake(bool isBomb)
        {
            // Applies each queued shake, passing isBomb through, to the middle piece of an enabled
            // cell when that piece is neither shaking nor dropping. Every queued entry is then
            // dropped, including skipped ones.
            var iter = _sideShakeCells.GetEnumerator();
            while (iter.MoveNext())
            {
                Grid grid = iter.Current.Key; //磁盘
                if (grid != null && grid.enabled)
                {
                    BasePiece piece = grid.middlePiece; //磁盘上的东西
                    if (piece != null && !piece.isShaking && !piece.isDroping) //非晃动动中 也不是下落中
                    {
                        var shakeInfo = iter.Current.Value;
                        piece.ShakeSlightly(shakeInfo, isBomb);
                    }
                }
            }
            _sideShakeCells.Clear();
        }
    }
}
