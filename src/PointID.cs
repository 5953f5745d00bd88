/*
 * Serializable pairing of a waypoint Transform with an integer id, so it can be edited in the
 * Unity Inspector.
 */
using UnityEngine;


[System.Serializable]
public struct PointID
{
    public Transform WayPointPos;
    public int id;
}
