// Stand-in for UnityEngine.SceneManagement: scenes are builders registered with StandIn.RegisterScene; a load
// requested here happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        internal static Scene active;

        public static int sceneCount => active.IsValid() ? 1 : 0;
        public static Scene GetActiveScene() => active;
        public static Scene GetSceneAt(int index) => active;
        public static void LoadScene(string sceneName) => StandIn.RequestLoad(sceneName);

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < StandIn.sceneNames.Count) StandIn.RequestLoad(StandIn.sceneNames[sceneBuildIndex]);
            else Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
        }
    }
}
