// Stand-in for the Unity engine: shaders, materials and material property blocks (values kept per property name).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        Shader() { }

        /// <summary>
        /// Any name gives a new Shader with that name, unlike Unity, which returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var v) ? v : default;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var v) ? v : null;
        /// <summary>
        /// True only for properties set on this material or copied from its source, unlike Unity,
        /// which asks whether the shader declares the property; a fresh material answers false even
        /// for "_Color".
        /// </summary>
        public bool HasProperty(string name) => floats.ContainsKey(name) || colors.ContainsKey(name) || textures.ContainsKey(name);
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public bool isEmpty => floats.Count == 0 && colors.Count == 0 && textures.Count == 0;

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var v) ? v : default;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var v) ? v : null;

        public void Clear()
        {
            floats.Clear();
            colors.Clear();
            textures.Clear();
        }

        internal void CopyTo(MaterialPropertyBlock target)
        {
            target.Clear();
            foreach (var p in floats) target.floats[p.Key] = p.Value;
            foreach (var p in colors) target.colors[p.Key] = p.Value;
            foreach (var p in textures) target.textures[p.Key] = p.Value;
        }
    }
}
