/*
 * A crystal ball is a coloured normal piece that can be swapped for a crystal ball of another
 * colour without forming a ready-made line of three. It keeps its own list of candidate colours,
 * filled from GoodsManager's piece colours without duplicates. ChangeColor draws from that list
 * and discards each draw. It retries whenever the colour equals its own or would line up with two
 * same-coloured middle pieces. The first acceptable colour replaces this piece with a new crystal
 * ball from PieceCreater and plays a transition effect, during which the new piece is hidden and
 * flagged with _isBall.
 */
namespace ClientCore.MatchGame.Piece
{
    using SharpCore.Common;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 水晶球类
    /// </summary>
    public class CrystalBall : NormalPiece
    {
        /// <summary>
        /// 是否是球
        /// </summary>
        public bool _isBall;

        /// <summary>
        /// Candidate colours for ChangeColor; each draw is removed, so a colour is not drawn twice
        /// until the list is refilled.
        /// </summary>
        private List<string> _colorList = new List<string>();

        /// <summary>
        /// Offsets one cell away in four directions. Index i here and in colorPoint2 point the same
        /// way, so the pair at index i forms a straight line of two cells on one side of the ball.
        /// </summary>
        private Point[] colorPoint1 = new Point[]
        {
            new Point(-1, 0),
            new Point(0, 1),
            new Point(1, 0),
            new Point(0, -1)
        };

        private Point[] colorPoint2 = new Point[]
        {
            new Point(-2, 0),
            new Point(0, 2),
            new Point(2, 0),
            new Point(0, -2)
        };
        /// <summary>
        /// 构造 CrystalBall
        /// </summary>
        public CrystalBall(int _x, int _y, string color) : base(_x, _y, color)
        {
            name = "crystalBall";
            // The prefab name is the colour plus "_crystalBall", the same config name ChangeColor
            // later passes to PieceCreater.
            m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(color+"_crystalBall", PREFAB_TYPE.PIECE, 1);
            id = 80 + Type();
            pieceColor = color;
            // createPiece also fills the colour list through refreshPiece.
            createPiece();
        }

        /// <summary>
        /// 是水晶球
        /// </summary>
        public bool IsBall
        {
            get
            {
                return this._isBall;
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
            // Without a spawned prefab nothing is set up, including the colour list, which
            // ChangeColor then fills on its first call.
            if (m_piece != null)
            {
                _transform = m_piece.transform;
                _animator = m_piece.GetComponentInChildren<Animator>(true);
                _spriteRender = m_piece.GetComponent<SpriteRenderer>();
                if (_spriteRender == null)
                {
                    // Falls back to a child SpriteRenderer when the root object has none.
                    _spriteRender = m_piece.GetComponentInChildren<SpriteRenderer>();
                }
                setPosition(x, y);
                refreshComponent();
                refreshPiece();
            }
        }

        private void refreshPiece()
        {
            // Adds each GoodsManager colour only if it is not already listed, so calling this
            // again just restores the colours that were drawn.
            for (int i = 0; i < TSingleton<GoodsManager>.Singleton._pieceColor.Count; i++)
            {
                if (!_colorList.Contains(TSingleton<GoodsManager>.Singleton._pieceColor[i]))
                {
                    _colorList.Add(TSingleton<GoodsManager>.Singleton._pieceColor[i]);
                }
            }
        }
        /// <summary>
        /// 变颜色
        /// </summary>
        public void ChangeColor(int x, int y)
        {
            // An empty list means every colour has been drawn. The list is refilled and this call
            // returns with no change, which also ends the retry recursion.
            if (_colorList.Count==0)
            {
                refreshPiece();
                return;
            }
            // Example: list {red, blue, green} on a red ball. Drawing red removes it and retries;
            // drawing blue, which lines up, retries again; green with no line is used.
            string color=_colorList[ToolsFunctions.GetRandom(0,_colorList.Count)];
            if (_colorList.Contains(color))
            {
                _colorList.Remove(color);
            }
            
            // Drawing the current colour just retries with one colour fewer.
            if (color == pieceColor)
                this.ChangeColor(x, y);
            else
            {
                GridManager instance = GridManager.Instance();
                // Rejects the colour if, in any direction, the cells one and two steps away are
                // both valid and hold middle pieces of that colour.
                for (int i = 0; i < 4; i++)
                {
                    Point point1 = colorPoint1[i] + new Point(this.x, this.y);
                    Point point2 = colorPoint2[i] + new Point(this.x, this.y);
                    if (instance.getLevelConfig().isValid(point1.x, point1.y) && instance.getLevelConfig().isValid(point2.x, point2.y) && instance.m_grids[point1.x, point1.y].middlePiece != null && (instance.m_grids[point2.x, point2.y].middlePiece != null && instance.m_grids[point1.x, point1.y].middlePiece.pieceColor == color) && color == instance.m_grids[point2.x, point2.y].middlePiece.pieceColor)
                    {
                        this.ChangeColor(x, y);
                        return;
                    }
                }

                // The colour is also rejected if either opposite pair around the ball, (-1, 0)
                // with (1, 0) or (0, 1) with (0, -1), holds it on both sides.
                Point point3 = this.colorPoint1[0] + new Point(this.x, this.y);
                Point point4 = this.colorPoint1[1] + new Point(this.x, this.y);
                Point point5 = this.colorPoint1[2] + new Point(this.x, this.y);
                Point point6 = this.colorPoint1[3] + new Point(this.x, this.y);
                if (instance.getLevelConfig().isValid(point3.x, point3.y) && instance.getLevelConfig().isValid(point5.x, point5.y) && instance.m_grids[point3.x, point3.y].middlePiece != null && (instance.m_grids[point5.x, point5.y].middlePiece != null && instance.m_grids[point3.x, point3.y].middlePiece.pieceColor == color) && color == instance.m_grids[point5.x, point5.y].middlePiece.pieceColor)
                {
                    this.ChangeColor(x, y);
                   
                }
                else
                {
                    if (instance.getLevelConfig().isValid(point4.x, point4.y) && instance.getLevelConfig().isValid(point6.x, point6.y) && (instance.m_grids[point4.x, point4.y].middlePiece != null && instance.m_grids[point6.x, point6.y].middlePiece != null) && (instance.m_grids[point4.x, point4.y].middlePiece.pieceColor == color && color == instance.m_grids[point6.x, point6.y].middlePiece.pieceColor))
                    {
                        this.ChangeColor(x, y);
                    }
                    else
                    {
                        // The accepted colour replaces this piece. Its prefab goes back to the
                        // pool and a new crystal ball is created in the middle slot at the x, y
                        // arguments, while the neighbour checks above used this.x and this.y.
                        TSingleton<PrefabPoolManager>.Singleton.DespawnObject(m_piece, PREFAB_TYPE.PIECE);
                        getGrid().middlePiece=PieceCreater.createPieceByConfigName(color + "_crystalBall", x, y);
                        // The new piece stays invisible and flagged _isBall while the
                        // colour-change effect plays; the callback shows its sprite and clears the
                        // flags.
                        getGrid().middlePiece.spriteRender.enabled = false;
                        ((CrystalBall)getGrid().middlePiece)._isBall = true;
                        GSoundManager.instance.PlayAudio(48, 0f, false);
                        EffectManager.playCrystallBallEffect(this.pieceColor, color, Common.getPiecePosition(x, y), () =>
                        {
                            getGrid().middlePiece.spriteRender.enabled = true;
                            ((CrystalBall)getGrid().middlePiece)._isBall = false;
                            _isBall = false;
                        });
                    }
                }
            }
        }
    }
}
