/*
 * Collects pieces into a list and skips any already present, so each piece is stored at most once.
 */
using System;
using System.Collections.Generic;
using ClientCore;

namespace ClientCore
{
public class FlipDoorManager
{
    private List<BasePiece> FlipDoorPieces;

    public FlipDoorManager()
    {
        FlipDoorPieces = new List<BasePiece>();
    }

    public void AddFlipPos(BasePiece piece)
    {
        if (!FlipDoorPieces.Contains(piece))
        {
            FlipDoorPieces.Add(piece);
        }
    }

}
}
