// Stand-in for the Unity engine: SceneManager and Scene; scenes are built by builders the host registers (Engine.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        // As in Unity, the load happens at the end of the current frame.
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);
    }
}
