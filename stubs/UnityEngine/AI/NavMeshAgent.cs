// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): no navigation mesh; each frame (after LateUpdate) an
// enabled agent on an active object walks its transform in a straight line toward its destination at `speed`
// (scaled time), turning toward where it walks at `angularSpeed` when updateRotation is set. It has a path
// from SetDestination until it is within stoppingDistance of the destination, is warped, or is disabled.
// Serialized as Unity names them: m_Speed, m_AngularSpeed, m_StoppingDistance, m_UpdateRotation.
namespace UnityEngine.AI
{
    public sealed partial class NavMeshAgent : Behaviour
    {
        [SerializeField] float m_Speed = 3.5f;
        [SerializeField] float m_AngularSpeed = 120f;
        [SerializeField] float m_StoppingDistance;
        [SerializeField] bool m_UpdateRotation = true;
        [NonSerialized] Vector3 m_Destination;
        [NonSerialized] bool m_HasPath;
        [NonSerialized] bool m_IsStopped;

        static NavMeshAgent()
        {
            Engine.AfterLateUpdate += StepAll;
        }

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float angularSpeed { get { return m_AngularSpeed; } set { m_AngularSpeed = value; } }
        public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
        public bool updateRotation { get { return m_UpdateRotation; } set { m_UpdateRotation = value; } }

        public bool isStopped { get { return m_IsStopped; } set { m_IsStopped = value; } }

        public bool hasPath { get { return m_HasPath && isActiveAndEnabled; } }

        public Vector3 destination
        {
            get { return m_Destination; }
            set { SetDestination(value); }
        }

        // Straight-line distance left; 0 without a path.
        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_HasPath = false;
            return true;
        }

        static void StepAll()
        {
            foreach (var agent in FindObjectsOfType<NavMeshAgent>()) agent.Step(Time.deltaTime);
        }

        void Step(float dt)
        {
            if (!isActiveAndEnabled)
            {
                m_HasPath = false;
                return;
            }
            if (!m_HasPath || m_IsStopped) return;

            Transform t = transform;
            Vector3 toTarget = m_Destination - t.position;
            float distance = toTarget.magnitude;
            float move = Mathf.Min(m_Speed * dt, Mathf.Max(0f, distance - m_StoppingDistance));
            if (move > 0f)
            {
                Vector3 dir = toTarget / distance;
                t.position += dir * move;
                Vector3 flat = new Vector3(dir.x, 0f, dir.z);
                if (m_UpdateRotation && flat.sqrMagnitude > 1E-6f)
                {
                    t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), m_AngularSpeed * dt);
                }
            }
            if (distance - move <= Mathf.Max(m_StoppingDistance, 1E-4f)) m_HasPath = false;
        }
    }
}
