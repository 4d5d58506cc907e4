// Stand-in for the Unity engine: 2D collider and body (plain; no 2D physics is simulated).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
    }

    public class Collider2D : Behaviour
    {
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }
}
