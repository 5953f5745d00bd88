// Stand-in for SWS (Simple Waypoint System) navMove: walks the NavMeshAgent of its object from waypoint to
// waypoint of a PathManager, invoking events[i] when waypoint i is reached; Pause(seconds) stops the agent for
// that time (0: until Resume).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

namespace SWS
{
    public class navMove : MonoBehaviour
    {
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
        public LoopType loopType = LoopType.none;
        public List<UnityEvent> events = new List<UnityEvent>();

        private NavMeshAgent agent;
        private bool moving;
        private bool paused;
        private float pauseTimer;
        private bool reached;
        private int direction = 1;

        void Start()
        {
            if (onStart)
            {
                StartMove();
            }
        }

        public void StartMove()
        {
            agent = GetComponent<NavMeshAgent>();
            if (pathContainer == null || pathContainer.waypoints.Length == 0 || agent == null)
            {
                return;
            }
            if (events == null)
            {
                events = new List<UnityEvent>();
            }
            while (events.Count < pathContainer.waypoints.Length)
            {
                events.Add(new UnityEvent());
            }
            currentPoint = Mathf.Clamp(startPoint, 0, pathContainer.waypoints.Length - 1);
            direction = 1;
            paused = false;
            reached = false;
            moving = true;
            if (agent.isActiveAndEnabled)
            {
                agent.isStopped = false;
                agent.SetDestination(pathContainer.waypoints[currentPoint].position);
            }
        }

        public void Stop()
        {
            moving = false;
            paused = false;
            if (agent != null && agent.isActiveAndEnabled)
            {
                agent.isStopped = true;
            }
        }

        public void Pause(float seconds = 0f)
        {
            paused = true;
            pauseTimer = seconds;
            if (agent != null && agent.isActiveAndEnabled)
            {
                agent.isStopped = true;
            }
        }

        public void Resume()
        {
            paused = false;
        }

        void Update()
        {
            if (!moving || agent == null || pathContainer == null)
            {
                return;
            }
            if (paused)
            {
                // the move goes on in the frame after the pause ends
                if (pauseTimer > 0f)
                {
                    pauseTimer -= Time.deltaTime;
                    if (pauseTimer <= 0f) paused = false;
                }
                return;
            }
            if (!agent.isActiveAndEnabled)
            {
                return;
            }
            int count = pathContainer.waypoints.Length;
            if (reached)
            {
                // go on to the next waypoint
                reached = false;
                int next = currentPoint + direction;
                if (next >= count || next < 0)
                {
                    if (loopType == LoopType.none)
                    {
                        moving = false;
                        return;
                    }
                    if (loopType == LoopType.loop)
                    {
                        next = 0;
                    }
                    else
                    {
                        direction = -direction;
                        next = currentPoint + direction;
                    }
                }
                currentPoint = Mathf.Clamp(next, 0, count - 1);
                agent.isStopped = false;
                agent.SetDestination(pathContainer.waypoints[currentPoint].position);
                return;
            }
            agent.isStopped = false;
            Vector3 target = pathContainer.waypoints[currentPoint].position;
            if (agent.destination != target)
            {
                agent.SetDestination(target);
            }
            Vector3 pos = transform.position;
            float dx = pos.x - target.x, dz = pos.z - target.z;
            if (dx * dx + dz * dz <= 0.01f)
            {
                reached = true;
                if (currentPoint < events.Count && events[currentPoint] != null)
                {
                    events[currentPoint].Invoke();
                }
            }
        }
    }
}
