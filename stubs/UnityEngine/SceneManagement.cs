// Stand-in for UnityEngine.SceneManagement: scenes are the ones the host registered; a load happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly string m_Name;
        readonly int m_Index;
        internal Scene(string name, int index) { m_Name = name; m_Index = index; }
        public string name => m_Name;
        public int buildIndex => m_Index;
        public bool IsValid() => m_Index >= 0;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Runtime.activeScene;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Runtime.scenes.ContainsKey(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings."); return; }
            Runtime.pendingScene = sceneName;
        }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Runtime.sceneOrder.Count) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings."); return; }
            Runtime.pendingScene = Runtime.sceneOrder[sceneBuildIndex];
        }
    }
}
