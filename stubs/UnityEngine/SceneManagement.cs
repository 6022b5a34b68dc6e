// Stand-in for UnityEngine.SceneManagement: scenes are builders registered with StandIn.RegisterScene, the build's
// scenes in the order registered; a load requested here happens at the end of the frame.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        internal static Scene active;

        public static int sceneCountInBuildSettings => StandIn.scenes.Count;
        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => StandIn.RequestLoad(sceneName);
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) => "Assets/Scenes/" + StandIn.scenes.Keys.ElementAt(buildIndex) + ".unity";
    }
}
