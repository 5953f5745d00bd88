/*
 * A board piece for the collect objective: a movable middle-layer obstacle that leaves the board
 * when it sits on a pocket cell listed in the level config. When it lands, or when CollectManager
 * finds it in a swapped cell, dropOut checks the pockets. On a match it tweens the piece down half
 * a gap and, on completion, scores it, reports the crush and clears its cell. onCrush is empty, so
 * crushing has no effect on this piece.
 */
using System;
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    public class Collect : BasePiece
    {
        /// <summary>
        /// The fields are set before createPiece because that call uses pieceColor, x and y to
        /// build and place the object.
        /// </summary>
        public Collect(int _x, int _y, int type)
        {
            x = _x;
            y = _y;
            crushScore = Constants.score_collect_drop_out;
            moveable = true;
            isObstacle = true;
            name = "collect";
            layer = "middle";
            pieceColor = "collect";
            createPiece();
            id = 201;
        }

        public override void createPiece()
        {
            m_piece = BasePiece.InstantiatePiece(pieceColor);
            setPosition(x, y);
            EffectManager.playCollectEffect((Vector2)Common.getPiecePosition(x, y), m_piece);
            base.createPiece();
        }

        // 到达口袋位置时掉出棋盘
        public void dropOut()
        {
            var pockets = GridManager.Instance().level.config.pocketType;
            for (int i = 0; i < pockets.Length; i++)
            {
                var current = getGrid().middlePiece;
                // Pocket postion is stored y-first: postion[1] is compared with x and postion[0]
                // with y, using the coordinates of the cell's current middle piece.
                if (current.x == pockets[i].postion[1] && current.y == pockets[i].postion[0])
                {
                    Vector3 target = m_piece.transform.position + new Vector3(0f, -Constants.gap / 2f, 0f);
                    LeanTween.move(m_piece, target, Constants.pieceDisappearTime)
                        .setEase(LeanTweenType.easeOutQuad)
                        .setOnComplete(() => onDisappear());
                    GSoundManager.instance.PlayAudio(42, 0f, false);
                }
            }
        }

        public override void onCrush(string origin)
        {
        }

        /// <summary>
        /// Scoring and CrushPiece run before the object is destroyed, and the middle slot is
        /// cleared last.
        /// </summary>
        private void onDisappear()
        {
            string[] scoreParams = { name, "1", x.ToString(), y.ToString() };
            GridManager.Instance().targetManager.addScore(crushScore, scoreParams);
            GridManager.Instance().targetManager.CrushPiece(this);
            UnityEngine.Object.Destroy(m_piece);
            GridManager.Instance().m_grids[x, y].middlePiece = null;
        }

        /// <summary>
        /// Landing runs the pocket check, so a collect that falls onto a pocket drops out without
        /// any swap.
        /// </summary>
        public override void onLanded()
        {
            base.onLanded();
            dropOut();
        }
    }
}
