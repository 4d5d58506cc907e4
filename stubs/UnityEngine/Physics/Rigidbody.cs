// Stand-in for the Unity engine: Rigidbody (moved by the physics step) and its enums.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] RigidbodyConstraints m_Constraints;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool detectCollisions { get; set; } = true;
        public float mass { get => m_Mass; set => m_Mass = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }

        public bool freezeRotation
        {
            get => (m_Constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => m_Constraints = value ? m_Constraints | RigidbodyConstraints.FreezeRotation : m_Constraints & ~RigidbodyConstraints.FreezeRotation;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                // Velocity changes at once on each call, unlike Unity, which gathers forces and
                // applies them at the next physics step. Here a force of 10 on a mass of 2 with a
                // step of 0.02 adds 0.1.
                case ForceMode.Force: velocity += force / m_Mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }
}
