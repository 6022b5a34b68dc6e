// Stand-in for UnityEngine.SceneManagement: scenes are builders registered with StandIn.RegisterScene; a load
// requested here happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        internal static Scene active;

        public static int sceneCount => active.IsValid() ? 1 : 0;
        public static Scene GetActiveScene() => active;
        public static Scene GetSceneAt(int index) => active;
        public static void LoadScene(string sceneName) => StandIn.RequestLoad(sceneName);
    }
}
