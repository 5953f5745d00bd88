/*
 * Holds game-wide constants and a shared random generator, plus two helpers for the board.
 * JellyMachineManager collects distinct jelly-machine pieces and, on request, calls onBomb on one
 * picked at random. GridObstacleManager runs flip doors from the level config. Each onGridMove
 * call counts down a shared three-turn counter and redraws the countdown effect on every door's
 * active cell. When the counter reaches zero it switches the active end and moves the pieces
 * across. The status flag must be flipped before MoveGrid and initGridObstacles run, because both
 * read it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using DG.Tweening;

//全局变量

namespace ClientCore
{
    public static class Global
    {
        public const int ANZHI_CHANNEL_ID = 500;
        public const int ANZHI_TEST_CHANNEL_ID = 501;
        public const string DECIMAL = ".";
        public const string EDIROT_LEVEL_NAME = "LevelEditor";
        public const string ENTER_STR = "\n";
        public const int FALSE = 0;
        public const string GAME_SCENE_NAME = "GameScene";
        /// <summary>
        /// Markers for "no value": -1 for the signed and float types, and the type's maximum value
        /// for the unsigned ones.
        /// </summary>
        public const float INVALID_FLOAT = -1f;
        public const int INVALID_INT = -1;
        public const long INVALID_LONG = -1L;
        public const uint INVALID_UINT = 4294967295u;
        public const ulong INVALID_ULONG = 18446744073709551615uL;
        public const string LOGIN_SCENE_NAME = "LoginScene";
        public const string LOGIN_VERIFY_PKEY = "LOGIN_VERIFY_KEY_PLACEHOLDER";
        public const string MAIN_SCENE_NAME = "MainScene";
        public const int MAX_LEVEL_COUNT = 12;
        public const long OLD_USER_FLAG = 1234567L;
        public const string PIECE_PARENT = "board/pieces";
        public const string RECORD_SEPARATOR = "|";
        public const char TAB_CHAR = '\t';
        public const int TRUE = 1;
        public const int UC_CHANNEL_ID = 900;

        //全局公共变量
        //网格宽度
        public const int GRID_WIDTH = 12;
        //网格高度
        public const int GRID_HEIGHT = 9;
        //网格总数
        public const int GRID_ITEM_COUNT = 65;

        //统一设计分辨率
        public static readonly Vector2 screenSize = new Vector2(640,1136);
        //开发宽高
        public const float DEV_HEIGHT = 10.8f;
        public const float DEV_WIDTH = 19.2f;
        /// <summary>
        /// One instance shared by every caller, instead of a new Random for each draw.
        /// </summary>
        public static readonly System.Random Srand = new System.Random(); 
    }

    public class JellyMachineManager
    {
        /// <summary>
        /// Holds each piece at most once, because AddJellyPos skips pieces already in the list, so
        /// every piece has an equal chance in the random pick.
        /// </summary>
        public List<BasePiece> jellyMachinePieces;

        public bool isChocCrush = false;

        public JellyMachineManager()
        {
            jellyMachinePieces = new List<BasePiece>();
        }
        public void AddJellyPos(BasePiece piece)
        {
            if (!jellyMachinePieces.Contains(piece))
            {
                jellyMachinePieces.Add(piece);
            }
        }
        /// <summary>
        /// Does nothing when the list is empty. Otherwise Count is passed as the upper bound, so
        /// three pieces give GetRandom(0, 3). Pieces stay in the list after onBomb, so the same
        /// piece can be picked again later.
        /// </summary>
        public void CreateBlackchoc()
        {
            if (jellyMachinePieces.Count > 0)
            {
                jellyMachinePieces[ToolsFunctions.GetRandom(0, jellyMachinePieces.Count)].onBomb();
            }
        }
    }
    //关卡中使用的移动门
    public class GridObstacleManager
    {
        /// <summary>
        /// Turns left before the doors flip. It starts at 3 and is reset to 3 after each flip, and
        /// its value is appended to the effect name, so the door shows the number.
        /// </summary>
        int count;
        /// <summary>
        /// True while each door's start cell is the active one, false while its end cell is.
        /// </summary>
        bool status;
        bool isMoving;
        /// <summary>
        /// Stays false unless the level config returns a list, and every public method returns
        /// early when it is false.
        /// </summary>
        bool hasGridObstacle;
        public GridObstacleManager()
        {
            count = 3;
            status = true;
            IsMoving = false;
            if ((GridManager.Instance().getLevelConfig().GetGridObstacle() != null))
            {
                hasGridObstacle = true;
            }
            
        }
        public bool IsMoving
        {
            get
            {
                return isMoving;
            }
            set
            {
                isMoving = value;
            }
        }
        /// <summary>
        /// Draws the countdown effect on the active cell of every door, choosing start or end by
        /// status.
        /// </summary>
        public void initGridObstacles()
        {
            if (hasGridObstacle == false)
                return;
            List<GridObstacleType> list = GridManager.Instance().getLevelConfig().GetGridObstacle();
            for (int i = 0; i < list.Count; i++)
            {
                if (status)
                {
                    setRingColor(list[i].start);
                }
                else
                {
                    setRingColor(list[i].end);
                }
            }
        }
        /// <summary>
        /// Returns any old effect to the pool before spawning the one for the current count, so a
        /// cell holds one effect. The particle system is then registered under the cell's
        /// coordinates: it is appended when the key exists, or added as a new list when it does
        /// not. The first branch never adds the key, so exactly one branch runs.
        /// </summary>
        void setRingColor(Point point)
        {
            Grid grid = GridManager.Instance().m_grids[point.x, point.y];
            if (grid.gridObstacleEffect != null)
            {
                if (GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(grid.x, grid.y)))
                {
                    GridManager.Instance().createManager._dicParticle[new Vector2(grid.x, grid.y)].Remove(grid.gridObstacleEffect.GetComponentInChildren<ParticleSystem>());
                }
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(grid.gridObstacleEffect, PREFAB_TYPE.EFFECT);
            }
            grid.gridObstacleEffect = EffectManager.initEffectByName(EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.FILPDOOR) + count);
            grid.gridObstacleEffect.transform.position = Common.getGridPosition(grid.x, grid.y) + new Vector3(0, 0, 0.1f);
            grid.gridObstacleEffect.transform.SetParent(GameObject.Find("board").transform);
            List<ParticleSystem> pl = new List<ParticleSystem>();
            if (GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(grid.x, grid.y)))
            {
                pl.Add(grid.gridObstacleEffect.GetComponentInChildren<ParticleSystem>());
                GridManager.Instance().createManager._dicParticle[new Vector2(grid.x, grid.y)].Add(pl[0]);
            }
            if (!GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(grid.x, grid.y)))
            {
                pl.Add(grid.gridObstacleEffect.GetComponentInChildren<ParticleSystem>());
                GridManager.Instance().createManager._dicParticle.Add(new Vector2(grid.x, grid.y), pl);
            }
            
        }

        //判断是否在终点位置
        public bool IsEnd(int x, int y)
        {
            if (hasGridObstacle == false)
                return false;
            List<GridObstacleType> list = GridManager.Instance().getLevelConfig().GetGridObstacle();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].end.x == x && list[i].end.y == y)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Called once per move. With count at 3, the first two calls redraw showing 2 and then 1.
        /// The third call reaches 0, flips status, resets the count to 3, moves the pieces and
        /// redraws showing 3 on the newly active cells.
        /// </summary>
        public void onGridMove()
        {
            if (hasGridObstacle == false)
                return;
            count--;
            if (count == 0)
            {
                status = !status;
                count = 3;
                MoveGrid();
                initGridObstacles();
            }
            else
            {
                initGridObstacles();
            }
        }

        private void MoveGrid()
        {
            // Status has already been flipped, so true means the start cell is now active and
            // pieces move from end to start, while false moves them from start to end.
            List<GridObstacleType> list = GridManager.Instance().getLevelConfig().GetGridObstacle();
            for (int i = 0; i < list.Count; i++)
            {
                Grid endGrid = GridManager.instance.m_grids[list[i].end.x, list[i].end.y];
                Grid startGrid = GridManager.instance.m_grids[list[i].start.x, list[i].start.y];
                if (status)
                {
                    MoveGrid(endGrid, startGrid);
                }
                else
                {
                    MoveGrid(startGrid, endGrid);
                }
            }
        }
        /// <summary>
        /// The target's old middle piece is saved and placed into the source's middle layer, while
        /// the source's other layers are cleared. The two cells therefore trade middle pieces, and
        /// every other layer moves one way. dropLock is held during the swap. The method ends by
        /// sending the main state machine to MainState_CheckAndCrush once per door.
        /// </summary>
        private void MoveGrid(Grid from, Grid to)
        {
            GridManager.instance.dropLock = true;
            // The source's countdown effect is returned to the pool, and initGridObstacles later
            // draws a fresh one on the target.
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(from.gridObstacleEffect, PREFAB_TYPE.EFFECT);
            from.gridObstacleEffect = null;
            from.m_grid.SetActive(false);
            to.m_grid.SetActive(true);

            BasePiece realGridvalue = to.middlePiece;
            to.SetPiece(from.topPiece, (int)PieceLayer.TOP);
            to.SetPiece(from.middlePiece, (int)PieceLayer.MIDDLE);
            to.SetPiece(from.bottomPiece, (int)PieceLayer.BOTTOM);
            to.SetPiece(from.underPiece, (int)PieceLayer.UNDER);
            from.topPiece = null;
            from.SetPiece(realGridvalue, (int)PieceLayer.MIDDLE);
            from.bottomPiece = null;
            from.underPiece = null;

            GridManager.instance.dropLock = false;
            isMoving = false;
            GridManager.instance.main.GetFSM().ChangeState(MainState_CheckAndCrush.instance);
        }
    }
}
