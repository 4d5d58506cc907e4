// Stand-in for the Unity engine: lights (colour, intensity and shadow mode kept).
namespace UnityEngine
{
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public sealed class Light : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] float m_Intensity = 1f;
        [SerializeField] LightShadows m_Shadows = LightShadows.None;

        public Color color { get => m_Color; set => m_Color = value; }
        public float intensity { get => m_Intensity; set => m_Intensity = value; }
        public LightShadows shadows { get => m_Shadows; set => m_Shadows = value; }
    }
}
