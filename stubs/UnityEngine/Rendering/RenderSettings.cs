// Stand-in for the Unity engine: scene render settings, quality levels and render pipeline assets (values kept).
namespace UnityEngine
{
    public static class RenderSettings
    {
        static RenderSettings()
        {
            Defaults();
            Engine.OnReset += Defaults;
        }

        public static bool fog { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static Material skybox { get; set; }

        static void Defaults()
        {
            fog = false;
            ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
            ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1f);
            ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1f);
            skybox = new Material(Shader.Find("Skybox/Procedural")) { name = "Default-Skybox" };
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// The quality levels are this fixed list of three, starting at the last one, unlike Unity,
        /// which takes the names and the starting level from the project's quality settings.
        /// </summary>
        static readonly string[] levelNames = { "Performant", "Balanced", "High Fidelity" };
        static Rendering.RenderPipelineAsset[] pipelines;
        static int level;

        static QualitySettings()
        {
            Defaults();
            Engine.OnReset += Defaults;
        }

        public static string[] names => (string[])levelNames.Clone();

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            level = Mathf.Clamp(index, 0, levelNames.Length - 1);
        }

        // The render pipeline of the current quality level.
        public static Rendering.RenderPipelineAsset renderPipeline
        {
            get => pipelines[level];
            set => pipelines[level] = value;
        }

        static void Defaults()
        {
            level = levelNames.Length - 1;
            pipelines = new Rendering.RenderPipelineAsset[levelNames.Length];
        }
    }
}

namespace UnityEngine.Rendering
{
    public class RenderPipelineAsset : ScriptableObject { }
}
