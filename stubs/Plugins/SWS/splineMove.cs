// Stand-in for SWS (Simple Waypoint System) splineMove: moves its transform along the waypoints of a
// PathManager over the frames (straight lines between points) and invokes events[i] when the i-th point of
// the trip is reached; Pause(seconds) stops for that time (0: until Resume).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
    public class splineMove : MonoBehaviour
    {
        public enum TimeValue
        {
            time,
            speed
        }

        public enum LoopType
        {
            none,
            loop,
            pingPong
        }

        public PathManager pathContainer;
        public bool onStart;
        public int startPoint;
        public int currentPoint;
        public bool reverse;
        public TimeValue timeValue = TimeValue.speed;
        public float speed = 5f;
        public LoopType loopType = LoopType.none;
        public List<UnityEvent> events = new List<UnityEvent>();

        private Vector3[] points;
        private bool moving;
        private bool paused;
        private float pauseTimer;
        private float velocity;
        private bool startReached;
        private int generation;

        void Start()
        {
            if (onStart)
            {
                StartMove();
            }
        }

        public void StartMove()
        {
            if (pathContainer == null)
            {
                return;
            }
            points = pathContainer.GetPathPoints();
            if (reverse)
            {
                System.Array.Reverse(points);
            }
            if (events == null)
            {
                events = new List<UnityEvent>();
            }
            while (events.Count < points.Length)
            {
                events.Add(new UnityEvent());
            }
            generation++;
            currentPoint = Mathf.Clamp(startPoint, 0, Mathf.Max(0, points.Length - 1));
            if (points.Length == 0)
            {
                moving = false;
                return;
            }
            transform.position = points[currentPoint];
            float length = 0f;
            for (int i = currentPoint; i < points.Length - 1; i++)
            {
                length += Vector3.Distance(points[i], points[i + 1]);
            }
            velocity = timeValue == TimeValue.speed ? speed : (speed > 0f ? length / speed : float.MaxValue);
            paused = false;
            startReached = false;
            moving = true;
        }

        public void Stop()
        {
            moving = false;
            paused = false;
            generation++;
        }

        public void Pause(float seconds = 0f)
        {
            paused = true;
            pauseTimer = seconds;
        }

        public void Resume()
        {
            paused = false;
        }

        // Invokes the event of point i; false when the handler paused, stopped or restarted the move.
        private bool Reach(int i)
        {
            int gen = generation;
            if (i < events.Count && events[i] != null)
            {
                events[i].Invoke();
            }
            return moving && !paused && gen == generation;
        }

        void Update()
        {
            if (!moving)
            {
                return;
            }
            if (paused)
            {
                if (pauseTimer > 0f)
                {
                    pauseTimer -= Time.deltaTime;
                    if (pauseTimer <= 0f) paused = false;
                }
                return;
            }
            if (!startReached)
            {
                startReached = true;
                if (!Reach(currentPoint)) return;
            }
            float step = velocity * Time.deltaTime;
            while (step > 0f)
            {
                if (currentPoint >= points.Length - 1)
                {
                    if (loopType == LoopType.none)
                    {
                        moving = false;
                        return;
                    }
                    if (loopType == LoopType.pingPong)
                    {
                        System.Array.Reverse(points);
                    }
                    currentPoint = 0;
                    transform.position = points[0];
                    Reach(0);
                    return;
                }
                Vector3 to = points[currentPoint + 1];
                Vector3 dir = to - transform.position;
                float d = dir.magnitude;
                if (d > 0.0001f)
                {
                    transform.rotation = Quaternion.LookRotation(dir);
                }
                if (d <= step)
                {
                    transform.position = to;
                    step -= d;
                    currentPoint++;
                    if (!Reach(currentPoint)) return;
                    if (currentPoint >= points.Length - 1 && loopType == LoopType.none)
                    {
                        moving = false;
                        return;
                    }
                }
                else
                {
                    // The transform moves along straight lines between points; SWS splineMove by
                    // default follows a Catmull-Rom curve through them.
                    transform.position += dir / d * step;
                    step = 0f;
                }
            }
        }
    }
}
