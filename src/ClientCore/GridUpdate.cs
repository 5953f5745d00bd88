/*
 * Each call scans every cell of the level grid, unless drops are locked, and handles the enabled
 * port cells. A port cell that holds no piece gets a new falling piece from PieceDropManager. When
 * the drop type constant is 2, a port cell that does hold one copies its top piece's drop speed
 * into the port. No state is kept here; everything is read from and written to the GridManager
 * singleton.
 */
using UnityEngine;

namespace ClientCore
{
    public class GridUpdate
    {
        public GridUpdate()
        {
        }

        public static void update()
        {
            GridManager gridManager = GridManager.Instance();

            // While dropLock is set, the whole pass is skipped, so no port spawns a piece and no
            // speed is synced on that call.
            if (!gridManager.dropLock)
            {
                Level cfg = gridManager.getLevelConfig();

                int vLength = cfg.getRow();
                int hLength = cfg.getColumn();


                for (int y = 0; y < vLength; ++y)
                {
                    for (int x = 0; x < hLength; ++x)
                    {
                        // The grid array is indexed [column, row], so x runs over the config's
                        // column count and y over its row count.
                        Grid g = gridManager.m_grids[x, y];
                        if (g.enabled)
                        {
                            BasePiece p = g.getHighestPiece();

                            if (g.isPort)
                            {
                                if (p == null)
                                {
                                    //生成新的掉落器
                                    PieceDropManager.createPieceFromPort(cfg, g);
                                }
                                else
                                {
                                    //同步生成者和掉落器速度
                                    if(Constants.pieceDropType == 2)
                                    {
                                        // While the top piece is crushing, the sync is skipped and
                                        // the port keeps whatever speed it had before.
                                        if(g.getHighestPiece() != null && !g.getHighestPiece().isCrushing)
                                        {
                                            g.portSpeed = p.dropSpeed;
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
}
