// Stand-in for the Unity engine: 2D colliders and body; only trigger enter/exit between overlapping boxes is simulated.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Stored only: nothing here moves bodies, while Unity simulates Rigidbody2D gravity and
        /// motion.
        /// </summary>
        [SerializeField] float m_GravityScale = 1f;

        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal virtual Vector2 Size => Vector2.zero;

        internal Rect WorldRect()
        {
            var s = transform.lossyScale;
            var c = transform.TransformPoint(new Vector3(m_Offset.x, m_Offset.y, 0f));
            float w = Mathf.Abs(Size.x * s.x), h = Mathf.Abs(Size.y * s.y);
            return new Rect(c.x - w / 2f, c.y - h / 2f, w, h);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size { get => m_Size; set => m_Size = value; }
        internal override Vector2 Size => m_Size;
    }

    internal static class Physics2DWorld
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        [ModuleInitializer]
        internal static void Init()
        {
            Engine.OnFixedStep += Step;
            Engine.OnReset += () => touching.Clear();
        }

        /// <summary>
        /// Pairs are tested as unrotated rectangles and only enter and exit are sent, while Unity
        /// uses rotated shapes, also sends OnTriggerStay2D every step a pair overlaps, and reports
        /// collisions for non-trigger pairs.
        /// </summary>
        static void Step(float dt)
        {
            var all = new List<Collider2D>();
            foreach (var c in Engine.Components<Collider2D>())
                if (c.enabled && !c.destroyed && c.gameObject.activeInHierarchy) all.Add(c);

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    if (a.WorldRect().Overlaps(b.WorldRect())) now.Add((a, b));
                }

            var old = touching;
            touching = now;
            foreach (var p in old)
                if (!now.Contains(p)) Send(p, "OnTriggerExit2D");
            foreach (var p in now)
                if (!old.Contains(p)) Send(p, "OnTriggerEnter2D");
        }

        static void Send((Collider2D a, Collider2D b) p, string method)
        {
            if (p.a != null && p.a.gameObject.activeInHierarchy) Engine.Message(p.a.gameObject, method, p.b);
            if (p.b != null && p.b.gameObject.activeInHierarchy) Engine.Message(p.b.gameObject, method, p.a);
        }
    }
}
