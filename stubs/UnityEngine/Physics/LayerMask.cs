// Stand-in for the Unity engine: LayerMask and the project's layer-name table.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, which Engine.SetLayerName can change, unlike
        /// Unity, which reads them from the project's tag and layer settings.
        /// </summary>
        static readonly string[] names = DefaultNames();

        [SerializeField] int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int value) => new LayerMask { m_Mask = value };

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < names.Length; i++)
                if (!string.IsNullOrEmpty(names[i]) && names[i] == layerName) return i;
            return -1;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        internal static void SetName(int layer, string name) => names[layer] = name;

        static string[] DefaultNames()
        {
            var n = new string[32];
            n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
            return n;
        }
    }

    public static partial class Engine
    {
        public static void SetLayerName(int layer, string name) => LayerMask.SetName(layer, name);
    }
}
