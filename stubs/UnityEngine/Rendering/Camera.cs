// Stand-in for the Unity engine: cameras (Camera.main, viewport and screen rays).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_FarClipPlane = 1000f;
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
        public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public Rect rect { get => m_Rect; set => m_Rect = value; }
        public Rect pixelRect => new Rect(m_Rect.x * Screen.width, m_Rect.y * Screen.height, m_Rect.width * Screen.width, m_Rect.height * Screen.height);
        public float aspect => pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f;

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (var cam in Engine.Components<Camera>())
                    if (!cam.destroyed && cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        // A ray from the camera's position; viewport (0.5, 0.5) is straight ahead, the edges are off by half the field of view.
        public Ray ViewportPointToRay(Vector3 position)
        {
            // Both kinds of ray start in the plane of the camera's position, unlike Unity, which
            // starts them on the near clip plane. Here viewport (1, 0.5) with a 60 degree view and
            // aspect 1 aims along local (0.577, 0, 1).
            float x = position.x * 2f - 1f, y = position.y * 2f - 1f;
            var t = transform;
            if (orthographic)
            {
                var origin = t.position + t.right * (x * orthographicSize * aspect) + t.up * (y * orthographicSize);
                return new Ray(origin, t.forward);
            }
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var local = new Vector3(x * tan * aspect, y * tan, 1f);
            return new Ray(t.position, t.rotation * local);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var r = pixelRect;
            float vx = r.width > 0f ? (position.x - r.x) / r.width : 0.5f;
            float vy = r.height > 0f ? (position.y - r.y) / r.height : 0.5f;
            return ViewportPointToRay(new Vector3(vx, vy, position.z));
        }
    }
}
