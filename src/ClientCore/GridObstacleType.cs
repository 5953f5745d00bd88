/*
 * Holds a start and end point pair, with no behaviour.
 */
using UnityEngine;

namespace ClientCore
{
    public class GridObstacleType {

        public Point start;
        public Point end;


    }
}
