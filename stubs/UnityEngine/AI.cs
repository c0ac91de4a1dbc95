// Stand-in for the engine: a navigation agent that walks straight to its destination (no navmesh, no obstacles).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [SerializeField] private float m_speed = 3.5f;
        [SerializeField] private float m_angularSpeed = 120f;
        [SerializeField] private float m_acceleration = 8f;
        [SerializeField] private float m_stoppingDistance;
        [SerializeField] private bool m_updatePosition = true;
        [SerializeField] private bool m_updateRotation = true;
        [SerializeField] private bool m_autoTraverseOffMeshLink = true;
        private Vector3 m_destination;
        private Vector3 m_nextPosition;
        private Vector3 m_velocity;
        private Vector3 m_lastStep;
        private bool m_hasPath;
        private bool m_placed;

        public float speed
        {
            get { return m_speed; }
            set { m_speed = value; }
        }

        /// <summary>Degrees per second.</summary>
        public float angularSpeed
        {
            get { return m_angularSpeed; }
            set { m_angularSpeed = value; }
        }

        /// <summary>Kept only: the agent moves at full speed at once.</summary>
        public float acceleration
        {
            get { return m_acceleration; }
            set { m_acceleration = value; }
        }

        public float stoppingDistance
        {
            get { return m_stoppingDistance; }
            set { m_stoppingDistance = value; }
        }

        public bool updatePosition
        {
            get { return m_updatePosition; }
            set { m_updatePosition = value; }
        }

        public bool updateRotation
        {
            get { return m_updateRotation; }
            set { m_updateRotation = value; }
        }

        public bool autoTraverseOffMeshLink
        {
            get { return m_autoTraverseOffMeshLink; }
            set { m_autoTraverseOffMeshLink = value; }
        }

        public Vector3 destination
        {
            get { return m_destination; }
            set
            {
                m_destination = value;
                m_hasPath = true;
            }
        }

        public float remainingDistance
        {
            // The straight-line distance to the destination in this stub; Unity measures along the
            // computed path.
            get { return m_hasPath ? Vector3.Distance(nextPosition, m_destination) : 0f; }
        }

        public bool hasPath
        {
            get { return m_hasPath; }
        }

        /// <summary>
        /// Always false in this stub, since no path is ever computed; in Unity it is true while a
        /// requested path is still being worked out.
        /// </summary>
        public bool pathPending
        {
            get { return false; }
        }

        /// <summary>
        /// Only whether the agent is active and enabled in this stub; in Unity it tells whether the
        /// agent is bound to a NavMesh.
        /// </summary>
        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public Vector3 velocity
        {
            get { return m_velocity; }
        }

        /// <summary>The move of the simulated position in the last step; sets of nextPosition and Warps are not steps.</summary>
        internal Vector3 LastStep
        {
            get { return m_lastStep; }
        }

        /// <summary>The simulated position; setting it warps the simulation.</summary>
        public Vector3 nextPosition
        {
            get
            {
                Place();
                return m_nextPosition;
            }
            set
            {
                m_placed = true;
                m_nextPosition = value;
                if (m_updatePosition)
                {
                    transform.position = value;
                }
            }
        }

        /// <summary>
        /// Always moves the agent and returns true in this stub; Unity returns false when the
        /// position cannot be placed on a NavMesh.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            nextPosition = newPosition;
            transform.position = newPosition;
            m_hasPath = false;
            m_velocity = Vector3.zero;
            return true;
        }

        /// <summary>No off-mesh links are simulated: nothing to do.</summary>
        public void CompleteOffMeshLink()
        {
        }

        internal void OnEnable()
        {
            m_nextPosition = transform.position;
            m_placed = true;
        }

        private void Place()
        {
            if (!m_placed)
            {
                OnEnable();
            }
        }

        internal static void StepAll(float dt)
        {
            foreach (NavMeshAgent agent in Host.FindLive<NavMeshAgent>())
            {
                if (agent.enabled)
                {
                    agent.Step(dt);
                }
            }
        }

        private void Step(float dt)
        {
            Place();
            if (m_updatePosition)
            {
                // The transform and the simulation are coupled: moves of the transform count.
                m_nextPosition = transform.position;
            }
            m_lastStep = Vector3.zero;
            if (!m_hasPath)
            {
                m_velocity = Vector3.zero;
                return;
            }
            Vector3 start = m_nextPosition;
            Vector3 offset = m_destination - m_nextPosition;
            float distance = offset.magnitude;
            float step = m_speed * dt;
            Vector3 direction = distance > 0f ? offset / distance : Vector3.zero;
            if (distance <= m_stoppingDistance || step >= distance)
            {
                if (distance > m_stoppingDistance)
                {
                    m_nextPosition = m_destination;
                }
                Arrive();
            }
            else
            {
                m_nextPosition = m_nextPosition + direction * step;
                m_velocity = direction * m_speed;
                if (Vector3.Distance(m_nextPosition, m_destination) <= m_stoppingDistance)
                {
                    Arrive();
                }
            }
            m_lastStep = m_nextPosition - start;
            if (m_updatePosition)
            {
                transform.position = m_nextPosition;
            }
            Vector3 facing = new Vector3(direction.x, 0f, direction.z);
            if (m_updateRotation && facing.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(facing), m_angularSpeed * dt);
            }
        }

        private void Arrive()
        {
            m_velocity = Vector3.zero;
            m_hasPath = false;
        }
    }

    public class OffMeshLink : Behaviour
    {
        [SerializeField] private bool m_activated = true;

        public bool activated
        {
            get { return m_activated; }
            set { m_activated = value; }
        }
    }
}
