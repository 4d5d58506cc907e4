// Stand-in for the Unity engine: the fixed physics step (rigidbody motion, trigger and collision messages).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        const float Eps = 0.001f;

        static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
        // Where a body came to rest, and what it rests on (null: the ground plane) with that collider's bounds then.
        static readonly Dictionary<Rigidbody, (Vector3 position, int version, Collider support, Bounds under)> resting = new Dictionary<Rigidbody, (Vector3, int, Collider, Bounds)>();

        readonly struct Contact
        {
            public Contact(Collider a, Collider b, bool trigger) { A = a; B = b; Trigger = trigger; }
            public readonly Collider A, B;
            public readonly bool Trigger;
        }

        [ModuleInitializer]
        internal static void Init()
        {
            Engine.OnFixedStep += Step;
            Engine.OnReset += () => { contacts.Clear(); resting.Clear(); };
        }

        static void Step(float dt)
        {
            var colliders = Physics.LiveColliders();
            var bodyOf = new Dictionary<Collider, Rigidbody>();
            foreach (var c in colliders) bodyOf[c] = c.attachedRigidbody;
            MoveBodies(colliders, bodyOf, dt);
            UpdateContacts(colliders, bodyOf);
        }

        static void MoveBodies(List<Collider> colliders, Dictionary<Collider, Rigidbody> bodyOf, float dt)
        {
            var ownOf = new Dictionary<Rigidbody, List<Collider>>();
            foreach (var c in colliders)
                if (!c.isTrigger && bodyOf[c] != null)
                {
                    if (!ownOf.TryGetValue(bodyOf[c], out var list)) ownOf[bodyOf[c]] = list = new List<Collider>();
                    list.Add(c);
                }
            foreach (var rb in Engine.Components<Rigidbody>())
            {
                {
                    if (rb.isKinematic || rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
                    // A body at rest sleeps until it is moved or pushed, or the scene changes under it, or what it rests on moves or goes.
                    if (rb.velocity == Vector3.zero && resting.TryGetValue(rb, out var rest) && rest.version == Engine.Version && rest.position == rb.transform.position && StillUnder(rest.support, rest.under)) continue;
                    var v = rb.velocity;
                    if (rb.useGravity) v += Physics.gravity * dt;
                    var f = rb.constraints;
                    if ((f & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
                    if ((f & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
                    if ((f & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
                    rb.velocity = v;
                    if (v == Vector3.zero) continue;

                    if (!ownOf.TryGetValue(rb, out var own)) own = new List<Collider>();
                    var before = BoundsOf(rb, own);
                    // Only position is integrated: angular velocity never turns the body and drag
                    // never slows it, unlike in Unity.
                    rb.transform.position += v * dt;
                    // A rising body gets no collision response at all, and a falling one is only
                    // lifted onto surfaces below its centre. Unity resolves contacts in every
                    // direction, including sideways and from above.
                    if (v.y > 0f) continue;

                    var after = BoundsOf(rb, own);
                    // A body sunk less than half into a surface is pushed out on top of it, as Unity depenetrates it.
                    float ground = before.center.y >= -Eps ? 0f : float.NegativeInfinity;
                    Collider support = null;
                    if (rb.detectCollisions)
                        foreach (var other in colliders)
                        {
                            if (other.isTrigger || bodyOf[other] == rb || !Detects(bodyOf[other])) continue;
                            var ob = other.bounds;
                            if (ob.max.y > before.center.y || ob.max.y <= ground) continue;
                            if (ob.max.x < after.min.x || ob.min.x > after.max.x || ob.max.z < after.min.z || ob.min.z > after.max.z) continue;
                            ground = ob.max.y;
                            support = other;
                        }
                    if (after.min.y < ground)
                    {
                        rb.transform.position += new Vector3(0f, ground - after.min.y, 0f);
                        rb.velocity = Vector3.zero;
                        rb.angularVelocity = Vector3.zero;
                        resting[rb] = (rb.transform.position, Engine.Version, support, support is null ? default : support.bounds);
                    }
                }
            }
        }

        static Bounds BoundsOf(Rigidbody rb, List<Collider> own)
        {
            if (own.Count == 0) return new Bounds(rb.transform.position, Vector3.zero);
            var b = own[0].bounds;
            for (int i = 1; i < own.Count; i++) b.Encapsulate(own[i].bounds);
            return b;
        }

        // Unity wakes a body whose contact goes: the collider it rests on must be live where it was.
        static bool StillUnder(Collider support, Bounds under) =>
            support is null || (support != null && support.enabled && support.gameObject.activeInHierarchy && support.bounds == under);

        static bool Detects(Rigidbody body) => body == null || body.detectCollisions;

        static void UpdateContacts(List<Collider> colliders, Dictionary<Collider, Rigidbody> bodyOf)
        {
            var bounds = new Bounds[colliders.Count];
            var owners = new Component[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                bounds[i] = colliders[i].bounds;
                owners[i] = (Component)bodyOf[colliders[i]] ?? colliders[i].GetComponentInParent<CharacterController>();
            }

            // Sweep along x: only colliders whose x extents meet can overlap.
            var order = new int[colliders.Count];
            for (int i = 0; i < order.Length; i++) order[i] = i;
            System.Array.Sort(order, (p, q) => bounds[p].min.x.CompareTo(bounds[q].min.x));

            var now = new Dictionary<(int, int), Contact>();
            for (int oi = 0; oi < order.Length; oi++)
                for (int oj = oi + 1; oj < order.Length && bounds[order[oj]].min.x <= bounds[order[oi]].max.x + Eps; oj++)
                {
                    int i = order[oi], j = order[oj];
                    Collider a = colliders[i], b = colliders[j];
                    if (owners[i] == null && owners[j] == null) continue;
                    if (owners[i] != null && ReferenceEquals(owners[i], owners[j])) continue;
                    if (!Detects(bodyOf[a]) || !Detects(bodyOf[b])) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !Dynamic(bodyOf[a]) && !Dynamic(bodyOf[b])) continue;
                    // Contacts come from bounding-box overlap, so spheres and rotated colliders
                    // touch at their box corners, unlike Unity's shape tests.
                    if (!Overlap(bounds[i], bounds[j], trigger ? 0f : Eps)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    now[ia < ib ? (ia, ib) : (ib, ia)] = new Contact(a, b, trigger);
                }

            var old = contacts;
            contacts = now;
            foreach (var kv in old)
                if (kv.Value.Trigger && (!now.TryGetValue(kv.Key, out var c) || !c.Trigger))
                    SendBoth(kv.Value, "OnTriggerExit");
            foreach (var kv in now)
            {
                bool known = old.TryGetValue(kv.Key, out var was) && was.Trigger == kv.Value.Trigger;
                if (kv.Value.Trigger) SendBoth(kv.Value, known ? "OnTriggerStay" : "OnTriggerEnter");
                else if (!known) SendBoth(kv.Value, "OnCollisionEnter");
            }
        }

        static bool Dynamic(Rigidbody body) => body != null && !body.isKinematic;

        static bool Overlap(Bounds a, Bounds b, float eps) =>
            a.min.x <= b.max.x + eps && a.max.x + eps >= b.min.x &&
            a.min.y <= b.max.y + eps && a.max.y + eps >= b.min.y &&
            a.min.z <= b.max.z + eps && a.max.z + eps >= b.min.z;

        static void SendBoth(Contact c, string method)
        {
            Send(c.A, c.B, method);
            Send(c.B, c.A, method);
        }

        static void Send(Collider self, Collider other, string method)
        {
            if (self == null) return;
            object arg = method == "OnCollisionEnter" ? new Collision(other) : other;
            var go = self.gameObject;
            if (go == null || !go.activeInHierarchy) return;
            Engine.Message(go, method, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy)
                Engine.Message(body.gameObject, method, arg);
        }
    }
}
