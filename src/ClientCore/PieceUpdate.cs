/*
 * Drives per-frame falling of pieces when Constants.pieceDropType is 2. update() walks every
 * enabled grid cell and looks at its highest piece. If that piece is movable, not crushing and
 * updatable, it either advances the piece's position by the frame time or asks the piece's cell to
 * check for a drop.
 */
using UnityEngine;
namespace ClientCore
{
    public class PieceUpdate
    {
        public PieceUpdate()
        {
        }

        private static void pieceUpdate(BasePiece piece)
        {
            // A positive dropSpeed means the piece is moving: step it by this frame's
            // Time.deltaTime, then re-check its cell. At zero or below, the cell itself decides
            // whether a drop should start.
            if(piece.dropSpeed > 0)
            {
                piece.UpdatePosition(Time.deltaTime);
                piece.CheckGridChanged();
            }else
            {
                piece.getGrid().checkDrop();
            }
            
        }

        public static void update()
        {
            if (Constants.pieceDropType == 2)
            {
                GridManager gridManager = GridManager.Instance();

                // No piece moves while dropLock is set or until IsAllPieceShake reports true.
                if (!gridManager.dropLock)
                {
                    if (gridManager.IsAllPieceShake())
                    {
                        int row = gridManager.getLevelConfig().getRow();
                        int column = gridManager.getLevelConfig().getColumn();

                        for (int y = 0; y < row; y++)
                        {
                            for (int x = 0; x < column; x++)
                            {
                                // m_grids is indexed [x, y], column first, while the loops run
                                // rows outermost.
                                Grid grid = gridManager.m_grids[x, y];
                                if(grid.enabled)
                                {
                                    BasePiece piece = grid.getHighestPiece();
                                    if (piece != null && piece.moveable && !piece.isCrushing)
                                    {
                                        if(piece.updatable)
                                        pieceUpdate(piece);
                                    }
                                }
                            }
                        }
                    }
                }
                
            }
        }
    }
}
