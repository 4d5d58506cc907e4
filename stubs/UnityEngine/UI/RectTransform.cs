// Stand-in for the Unity engine: RectTransform, the transform of UI objects (anchored position, size, anchors, pivot, rect).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            // This is just localPosition's x and y, unlike Unity, which measures from the anchor
            // reference point; the two agree when that point is the parent's origin, as with the
            // default centered anchors.
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y); }
            set { Vector3 p = localPosition; localPosition = new Vector3(value.x, value.y, p.z); }
        }

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        public Rect rect
        {
            get
            {
                float pw = 0f, ph = 0f;
                if (parent is RectTransform p)
                {
                    Rect pr = p.rect;
                    pw = pr.width;
                    ph = pr.height;
                }
                float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * pw;
                float h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * ph;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }
    }
}
