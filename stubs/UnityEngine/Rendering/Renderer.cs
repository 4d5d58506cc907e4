// Stand-in for the Unity engine: renderers (materials and per-material property blocks kept so they read back).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        RuntimeState state;
        int stateOwner;

        // Property blocks and material copies belong to this renderer only: Instantiate's copy starts without them, as in Unity.
        sealed class RuntimeState
        {
            public readonly Dictionary<int, MaterialPropertyBlock> blocks = new Dictionary<int, MaterialPropertyBlock>();
            public readonly HashSet<Material> instances = new HashSet<Material>();
        }

        RuntimeState State
        {
            get
            {
                if (state == null || stateOwner != GetInstanceID()) { state = new RuntimeState(); stateOwner = GetInstanceID(); }
                return state;
            }
        }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public Material[] sharedMaterials
        {
            get => (Material[])(m_Materials ?? new Material[0]).Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        // As in Unity, reading materials gives this renderer its own copies of the shared materials.
        public Material[] materials
        {
            get
            {
                var instances = State.instances;
                var mats = m_Materials ?? new Material[0];
                for (int i = 0; i < mats.Length; i++)
                {
                    if (mats[i] == null || instances.Contains(mats[i])) continue;
                    var copy = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
                    instances.Add(copy);
                    mats[i] = copy;
                }
                m_Materials = mats;
                return (Material[])mats.Clone();
            }
            set => sharedMaterials = value;
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            if (State.blocks.TryGetValue(materialIndex, out var stored)) stored.CopyTo(properties);
            else properties.Clear();
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            var stored = new MaterialPropertyBlock();
            properties?.CopyTo(stored);
            State.blocks[materialIndex] = stored;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }
}
