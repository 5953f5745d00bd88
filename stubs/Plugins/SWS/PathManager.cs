// Stand-in for SWS (Simple Waypoint System) PathManager: a path made of waypoint transforms.
using UnityEngine;

namespace SWS
{
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];

        public int GetWaypointCount()
        {
            return waypoints.Length;
        }

        // Index of waypoint 'point' among the path points (a linear path has one point per waypoint).
        public int GetWaypointIndex(int point)
        {
            return point;
        }

        public Vector3[] GetPathPoints(bool local = false)
        {
            Vector3[] points = new Vector3[waypoints.Length];
            for (int i = 0; i < waypoints.Length; i++)
            {
                points[i] = local ? waypoints[i].localPosition : waypoints[i].position;
            }
            return points;
        }

        public void Create(Transform[] waypoints, bool makeChildren = false)
        {
            this.waypoints = waypoints;
            if (makeChildren)
            {
                for (int i = 0; i < waypoints.Length; i++)
                {
                    waypoints[i].SetParent(transform, true);
                }
            }
        }
    }
}
