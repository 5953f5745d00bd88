/*
 * Bees is an immovable top-layer obstacle with hp 1 that hops to a random neighbouring cell and
 * plays a breathing animation every few seconds. The constructor builds the visual from the idle
 * effect and starts a breath loop. FrameScheduler calls back into startBreath, which schedules the
 * next round itself until the bee is removed. jump moves the bee between the grid's top slots
 * before the jump effect plays; the effect's callback restores position and scale and puts the
 * main state machine into MainState_CheckAndCrush. When crushed to zero hp, the bee and its shake
 * effect are handed to the grid's beesManager, and this class does not call onDisappear.
 */
namespace ClientCore.MatchGame.Piece
{
    using SharpCore.Common;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 蜜蜂类
    /// </summary>
    public class Bees : BaseObstacle
    {
        /// <summary>
        /// 智能呼吸图像
        /// </summary>
        private GameObject breathEffect;
        /// <summary>
        /// 是否呼吸
        /// </summary>
        private bool isBreathing;
        /// <summary>
        /// 是否跳动
        /// </summary>
        private bool _isJumping;
        /// <summary>
        /// 是否被清除
        /// </summary>
        private bool isRemoved;

        /// <summary>
        /// 构造Bees
        /// </summary>
        public Bees(int _x, int _y) : base(_x, _y, 1)
        {
            // jump in both Bees and Coom refuses cells whose highest piece is named "bees", so
            // this name keeps two bees from landing on one cell.
            this.name = "bees";
            this.layer = "top";
            this.moveable = false;
            this.pieceColor = "bees";
            disappearTime = 0;
            // m_piece comes from the idle effect here because createPiece is empty; setPosition
            // and the breath code below need it to exist.
            this.m_piece = EffectManager.playBeesIdleEffect(Common.getPiecePosition(x, y));

            id = 351;

            setPosition(x, y);
            refreshComponent();

            // Starts the breath cycle; each startBreath call schedules the next one, so this
            // single call keeps it running.
            startBreathLoop();
        }

        /// <summary>
        /// 是否跳动
        /// </summary>
        public bool isJumping
        {
            get { return _isJumping; }
        }

        /// <summary>
        /// 创建棋子
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        public override void createPiece()
        {

        }

        /// <summary>
        /// 跳动
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        public void jump()
        {
            // _isJumping stays true until the jump effect's callback, so a second call during the
            // flight returns here, as does a bee already being crushed.
            if (_isJumping || isCrushing)
                return;
            List<Point> jumpPositions = new List<Point>();
            GridManager gridManager = GridManager.Instance();
            // Checks the four offsets of Constants.direction_offset. A cell qualifies only when
            // the level config says it is valid, it has a highest piece, that piece is neither a
            // bee nor a coom, and the grid is not an obstacle.
            for (int i = 0; i < 4; i++)
            {
                Point jumpPosition = Constants.direction_offset[i] + new Point(x, y);
                //下一跳目标不是蜜蜂、怪物，且该位置没有障碍物
                if (gridManager.getLevelConfig().isValid(jumpPosition.x, jumpPosition.y) && gridManager.m_grids[jumpPosition.x, jumpPosition.y].getHighestPiece() != null
                    && gridManager.m_grids[jumpPosition.x, jumpPosition.y].getHighestPiece().name != "bees" && gridManager.m_grids[jumpPosition.x, jumpPosition.y].getHighestPiece().name != "coom"
                    && !gridManager.m_grids[jumpPosition.x, jumpPosition.y].isObstacle())
                {
                    jumpPositions.Add(jumpPosition);
                }
            }
            // With no qualifying cell nothing changes and the breath loop carries on.
            if (jumpPositions.Count > 0)
            {
                //开始跳的标志
                _isJumping = true;
                //重置智能呼吸
                stopBreath();
                //将棋子的缩放设为0
                m_piece.transform.localScale = new Vector3(0f, 0f, 0f);
                //从可以跳的位置中随机选一个 执行跳跃
                Point jumpPosition = jumpPositions[ToolsFunctions.GetRandom(0, jumpPositions.Count)];
                //将原来位置的值设为空
                gridManager.m_grids[x, y].topPiece = null;
                // The old cell's top slot has just been cleared. The coordinates now switch to the
                // target, and the target's top slot is set to this bee before the effect starts,
                // so the grid already holds the bee at its destination while the animation still
                // shows it travelling.
                x = jumpPosition.x;
                y = jumpPosition.y;
                //设置现在位置的值为蜜蜂
                gridManager.m_grids[x, y].topPiece = this;
                // refreshComponent runs with the new coordinates, after both grid slots have been
                // updated.
                refreshComponent();
                //开始跳
                EffectManager.playBeesJumpEffect(m_piece.transform.position, Common.getPiecePosition(jumpPosition.x, jumpPosition.y), () =>
                {
                    // The callback reads the fields x and y, which already hold the target, snaps
                    // the piece there and undoes the zero scale set before the jump.
                    setPosition(x,y);
                    m_piece.transform.localScale=new Vector3(1f,1f,1f);
                    _isJumping = false;
                    // Only after landing does the main state machine move to
                    // MainState_CheckAndCrush, so matches are checked with the bee in its new
                    // cell.
                    GridManager.Instance().main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                });
            }
        }

        /// <summary>
        /// 清除配对
        /// </summary>
        public override void onCrush(string origin)
        {
            // The base class runs first, and the removal check below reads hp as it stands
            // afterwards.
            base.onCrush(origin);
            // Removal runs at most once because isCrushing is set inside, and it is skipped
            // entirely once the level target is finished.
            if (hp <= 0 && !isCrushing && !gridManager.targetManager.isFinishTarget)
            {
                isCrushing = true;
                isRemoved = true;
                //重置智能呼吸
                stopBreath();

                // beesManager receives a flag, the grid's top piece at this cell and the shake
                // effect, whose completion callback is empty.
                GridManager.Instance().beesManager.isOnCrush = true;

                GridManager.Instance().beesManager._beesPiece.Add(GridManager.Instance().m_grids[x, y].topPiece);
                //播放消除特效
                gridManager.beesManager._effect.Add(EffectManager.playBeesShakeEffect(this.m_piece.transform.position, Vector3.zero, () =>
                 {
                 }));
            }
        }

        /// <summary>
        /// 呼吸
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        private void startBreath()
        {
            // Returning here is the only way the loop stops, because it skips the startBreathLoop
            // call at the end; onCrush sets isRemoved.
            if (isRemoved || m_piece == null)
                return;
            // A bee that is crushing, jumping or already breathing skips this round but still
            // reschedules.
            if (!isCrushing && !isBreathing && !_isJumping)
            {
                isBreathing = true;
                // The idle child is hidden while the breath effect plays; the effect's callback
                // shows it again and clears isBreathing.
                breathEffect = EffectManager.playBeesBreathEffect(m_piece, Vector3.zero, () =>
                {
                    isBreathing = false;
                    m_piece.transform.Find("Bees-Bees_budong_01").localScale = new Vector3(1f, 1f, 1f);
                });
                m_piece.transform.Find("Bees-Bees_budong_01").localScale = new Vector3(0f, 0f, 0f);
            }
            startBreathLoop();
        }
        
        /// <summary>
        /// 呼吸循环
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        private void startBreathLoop()
        {
            // Waits 60 times the result of GetRandom(3, 6) frames before the next attempt; a
            // result of 4, for example, means 240 frames.
            FrameScheduler.Instance().add(60 * ToolsFunctions.GetRandom(3, 6), () =>
            {
                startBreath();
            });
        }

        /// <summary>
        /// 停止呼吸
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        private void stopBreath()
        {
            // Passing true to LeanTween.cancel asks it to run the completion callbacks of the
            // tweens it cancels on breathEffect.
            if (isBreathing || breathEffect != null)
            {
                LeanTween.cancel(breathEffect, true);
            }
        }

    }
}
