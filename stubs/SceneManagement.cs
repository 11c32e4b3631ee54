// Stand-in for Unity's scene loading (UnityEngine.SceneManagement), made for this project: not Unity's code.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The scenes the host registered in the build.</summary>
        public static int sceneCountInBuildSettings => Engine.BuildScenes.Count;

        public static Scene GetActiveScene()
            => new Scene { name = Engine.active?.name, buildIndex = Engine.BuildScenes.FindIndex(s => s == Engine.active) };

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);

        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
    }
}
