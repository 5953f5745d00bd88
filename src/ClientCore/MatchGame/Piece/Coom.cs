/*
 * Coom is an immovable top-layer obstacle with hp 1 that behaves like the bee. It makes a random
 * hop to a qualifying neighbour and runs a breath animation on a loop that FrameScheduler
 * reschedules every few seconds. Its visual is the idle effect created in createPiece. Unlike the
 * bee, crushing it shrinks the piece and plays a disappear effect whose completion calls
 * onDisappear. removeFromWeeklyMatch can end the breath loop without crushing.
 */
namespace ClientCore.MatchGame.Piece
{
    using SharpCore.Common;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 怪物类
    /// </summary>
    public class Coom : BaseObstacle
    {
        /// <summary>
        /// 呼吸图像
        /// </summary>
        private GameObject breathEffect;

        /// <summary>
        /// 是否正在呼吸
        /// </summary>
        private bool isBreathing;

        /// <summary>
        /// 是否正在跳动
        /// </summary>
        private bool _isJumping;

        /// <summary>
        /// 是否被清除
        /// </summary>
        private bool isRemoved;

        /// <summary>
        /// 构造Coom
        /// </summary>
        public Coom(int _x, int _y) : base(_x, _y, 1)
        {
            // "coom" is one of the two names that jump in Bees and Coom refuses as a landing cell.
            name = "coom";
            layer = "top";
            moveable = false;
            pieceColor = "coom";
            disappearTime = 0f;
            id = 251;
            setPosition(x, y);
            refreshComponent();
            // One call starts the breath cycle, which then reschedules itself from startBreath.
            startBreathLoop();
        }

        /// <summary>
        /// 获取正在跳动
        /// </summary>
        public bool isJumping
        {
            get
            {
                return this._isJumping;
            }
        }

        /// <summary>
        /// 创建棋子
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        public override void createPiece()
        {
            // The visual is the coom idle effect placed at this cell; it is assigned before
            // base.createPiece runs.
            this.m_piece = EffectManager.playCoomIdleEffect(Common.getPiecePosition(x, y));
            base.createPiece();
        }

        /// <summary>
        /// 跳动
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        public void jump()
        {
            // _isJumping is cleared only in the jump effect's callback, so repeated calls during a
            // jump return here.
            if (this._isJumping)
                return;
            if (this.isCrushing)
                return;
            // Logs the starting cell of every jump attempt that gets past both guards.
            UnityEngine.Debug.LogFormat("jumping:{0},{1}", new object[] { x, y });
            List<Point> point2 = new List<Point>();
            GridManager instance = GridManager.Instance();
            // Same landing rule as the bee: a valid cell, a highest piece that is neither bees nor
            // coom, and no obstacle in the grid.
            for (int index = 0; index < 4; ++index)
            {
                Point point1 = Constants.direction_offset[index] + new Point(this.x, this.y);
                if (instance.getLevelConfig().isValid(point1.x, point1.y) && instance.m_grids[point1.x, point1.y].getHighestPiece() != null && (instance.m_grids[point1.x, point1.y].getHighestPiece().name != "bees" && instance.m_grids[point1.x, point1.y].getHighestPiece().name != "coom") && !instance.m_grids[point1.x, point1.y].isObstacle())
                    point2.Add(point1);
            }
            // With no qualifying neighbour the coom stays where it is.
            if (point2.Count <= 0)
                return;
            this._isJumping = true;
            this.stopBreath();
            this.m_piece.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            Point point = point2[ToolsFunctions.GetRandom(0, point2.Count)];
            // Grid ownership moves before the animation. The old top slot is cleared, the
            // coordinates change and the new top slot is set, so the grid already has the coom at
            // its target while the effect plays.
            instance.m_grids[x, y].topPiece = null;
            this.x = point.x;
            this.y = point.y;
            instance.m_grids[x, y].topPiece = this;
            this.refreshComponent();
            // The effect runs from the current transform position to the target cell's position;
            // its callback snaps the piece, rescales it and triggers MainState_CheckAndCrush.
            EffectManager.playCoomJumpEffect(this.m_piece.transform.position, Common.getPiecePosition(point.x, point.y), () =>
            {
                this.setPosition(x, y);
                this.m_piece.transform.localScale = new Vector3(1f, 1f, 1f);
                this._isJumping = false;
                GridManager.Instance().main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
            });
        }

        /// <summary>
        /// 清除配对
        /// </summary>
        public override void onCrush(string origin)
        {
            base.onCrush(origin);
            // Unlike Bees, there is no check on the level target here; removal runs once, guarded
            // by isCrushing.
            if (hp > 0 || isCrushing)
                return;
            isCrushing = true;
            isRemoved = true;
            stopBreath();
            // Shrinks the piece over 0.01 seconds so only the disappear effect shows; onDisappear
            // runs when that effect completes.
            LeanTween.scale(this.m_piece, new Vector3(0.0f, 0.0f, 1f), 0.01f);
            EffectManager.playCoomDisappearEffect(Common.getPiecePosition(x, y), () =>
            {
                onDisappear();
            });

        }

        /// <summary>
        /// 正常清除
        /// </summary>
        public override void onNormalAffect()
        {
            // An ordinary hit is treated as a crush with an empty origin.
            onCrush(string.Empty);
        }

        /// <summary>
        /// 周赛移除
        /// </summary>
        public void removeFromWeeklyMatch()
        {
            // Setting isRemoved makes the next scheduled startBreath return without rescheduling,
            // which ends the loop without crushing the piece.
            this.stopBreath();
            this.isRemoved = true;
        }

        /// <summary>
        /// 开始呼吸
        /// </summary>
        /// <returns>
        /// void
        /// </returns>
        private void startBreath()
        {
            // isRemoved, set by onCrush or removeFromWeeklyMatch, ends the loop here, and so does
            // a null m_piece.
            if (isRemoved || m_piece == null)
                return;

            if (!isCrushing && !isBreathing && !_isJumping)
            {
                isBreathing = true;

                // The idle child is hidden during the breath effect and restored by its callback,
                // which also clears isBreathing.
                breathEffect = EffectManager.playCoomBreathEffect(this.m_piece, Vector3.zero, () =>
                {
                    isBreathing = false;
                    m_piece.transform.Find("heiqiu-heiqiu_budong_01").localScale = new Vector3(1f, 1f, 1f);
                });
                m_piece.transform.Find("heiqiu-heiqiu_budong_01").localScale = new Vector3(0f, 0f, 0f);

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
            // The next attempt comes after 60 times the result of GetRandom(3, 6) frames, for
            // example 300 frames for a result of 5.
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
            if (isBreathing || breathEffect != null)
            {
                // true makes LeanTween run the completion callbacks of the tweens it cancels on
                // breathEffect.
                LeanTween.cancel(breathEffect, true);
            }
        }
    }
}
