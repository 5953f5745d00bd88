// Stand-in for UnityEngine.AI: a NavMeshAgent walks straight to its destination at its speed, one step per frame (there is
// no mesh to path around).
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public sealed class NavMeshAgent : Behaviour
    {
        [SerializeField] private float m_Speed = 3.5f;
        [SerializeField] private float m_StoppingDistance;
        [SerializeField] private bool m_AutoBraking = true;
        private bool m_HasPath, m_DestinationSet;
        private Vector3 m_Destination;
        private Vector3 m_Velocity;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
        public bool autoBraking { get { return m_AutoBraking; } set { m_AutoBraking = value; } }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        /// <summary>
        /// Always false in this stub, since no path is computed; in Unity it stays true until the
        /// path calculation finishes.
        /// </summary>
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return m_HasPath; } }
        /// <summary>
        /// Always PathComplete in this stub, where Unity reports a partial or invalid path when the
        /// destination cannot be reached.
        /// </summary>
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public Vector3 desiredVelocity { get { return m_HasPath && !isStopped ? (m_Destination - transform.position).normalized * m_Speed : Vector3.zero; } }
        public Vector3 steeringTarget { get { return m_HasPath ? m_Destination : transform.position; } }
        public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

        public Vector3 destination
        {
            get { return m_DestinationSet ? m_Destination : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = m_DestinationSet = true;
            return true;
        }

        public void ResetPath() { m_HasPath = false; m_Velocity = Vector3.zero; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_HasPath = m_DestinationSet = false; m_Velocity = Vector3.zero; return true; }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        // One frame of walking: straight at the destination at speed, turning to face the way it goes; the path ends on arrival
        // (at the stopping distance from the destination).
        internal override void OnEngineUpdate()
        {
            if (!m_HasPath || isStopped) { m_Velocity = Vector3.zero; return; }
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            float step = m_Speed * Time.deltaTime;
            if (dist <= m_StoppingDistance + 1e-4f || (m_StoppingDistance <= 0f && dist <= step))
            {
                if (updatePosition && m_StoppingDistance <= 0f) transform.position = m_Destination;
                m_Velocity = Vector3.zero;
                m_HasPath = false;
                return;
            }
            Vector3 dir = to / dist;
            step = Mathf.Min(step, dist - m_StoppingDistance);
            m_Velocity = dir * m_Speed;
            if (updatePosition) transform.position = pos + dir * step;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            // The agent faces its direction at once, where Unity turns it at angularSpeed;
            // autoBraking is stored but never slows it, unlike Unity.
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
