/*
 * Serializable pairing of one waypoint transform with two control-point transforms.
 */
using UnityEngine;

namespace SWS
{
    [System.Serializable()]
    public class BezierPoint
    {
        public Transform wp;
        public Transform[] cp = new Transform[2];
    }
}
