/*
 * Serializable seat record holding the SWS PathManager into the seat, an integer Y rotation, and
 * an occupancy flag hidden from the Inspector.
 */
using UnityEngine;
using SWS;

[System.Serializable]
public struct SeatInfo
{
    public PathManager EntrySeatPath;
    public int SeatRotationY;
    [HideInInspector]
    public bool isEmpty;
}
