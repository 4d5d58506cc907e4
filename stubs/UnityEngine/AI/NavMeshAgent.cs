// Stand-in for the Unity engine: NavMeshAgent that walks straight toward its destination each frame.
using System.Runtime.CompilerServices;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [SerializeField] float m_Speed = 3.5f;
        [SerializeField] int m_AvoidancePriority = 50;
        Vector3 m_Destination;
        bool m_HasPath;

        public float speed { get => m_Speed; set => m_Speed = value; }
        public int avoidancePriority { get => m_AvoidancePriority; set => m_AvoidancePriority = value; }
        /// <summary>
        /// Every active, enabled agent counts as on a NavMesh here, while Unity also needs it
        /// placed on one.
        /// </summary>
        public bool isOnNavMesh => isActiveAndEnabled;

        public Vector3 destination
        {
            get => m_HasPath ? m_Destination : transform.position;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        [ModuleInitializer]
        internal static void Init() => Engine.OnUpdate += UpdateAll;

        static void UpdateAll()
        {
            float dt = Time.deltaTime;
            foreach (var agent in Engine.Components<NavMeshAgent>())
                agent.Walk(dt);
        }

        void Walk(float dt)
        {
            if (!isActiveAndEnabled) { m_HasPath = false; return; }
            if (!m_HasPath) return;
            var pos = transform.position;
            var to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= 0f) return;
            float step = m_Speed * dt;
            transform.position = step >= dist ? m_Destination : pos + to / dist * step;
            var flat = new Vector3(to.x, 0f, to.z);
            // The agent turns at once, with none of the angular speed or acceleration that Unity's
            // agent has.
            if (step > 0f && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
