// Stand-in for the Unity engine: colliders with world-space bounds, and the CharacterController.
namespace UnityEngine
{
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public Bounds bounds => WorldBounds();

        internal virtual Bounds WorldBounds() => WorldBox(Vector3.zero, Vector3.one);

        internal Bounds WorldBox(Vector3 localCenter, Vector3 localSize)
        {
            var t = transform;
            var s = t.lossyScale;
            var half = new Vector3(Mathf.Abs(localSize.x * s.x), Mathf.Abs(localSize.y * s.y), Mathf.Abs(localSize.z * s.z)) * 0.5f;
            var r = t.rotation;
            var ax = r * new Vector3(half.x, 0, 0);
            var ay = r * new Vector3(0, half.y, 0);
            var az = r * new Vector3(0, 0, half.z);
            var ext = new Vector3(
                Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(t.TransformPoint(localCenter), ext * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        internal override Bounds WorldBounds() => WorldBox(m_Center, m_Size);
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal override Bounds WorldBounds()
        {
            var s = transform.lossyScale;
            float r = m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return new Bounds(transform.TransformPoint(m_Center), Vector3.one * (2f * r));
        }
    }

    public class CharacterController : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Height = 2f;
        [SerializeField] float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float height { get => m_Height; set => m_Height = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        public bool detectCollisions { get; set; } = true;
        public Vector3 velocity { get; private set; }
        /// <summary>
        /// Fixed at true here. Unity reports whether the last Move touched something below.
        /// </summary>
        public bool isGrounded => true;

        internal override Bounds WorldBounds() => WorldBox(m_Center, new Vector3(2f * m_Radius, Mathf.Max(m_Height, 2f * m_Radius), 2f * m_Radius));

        /// <summary>
        /// The full motion is applied with no collision, step or slope handling, and Below is
        /// always returned. Unity's Move stops at colliders and returns the sides actually touched.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            return CollisionFlags.Below;
        }
    }
}
