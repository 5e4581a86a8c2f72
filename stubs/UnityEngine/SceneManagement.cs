// Stand-in for UnityEngine.SceneManagement: scenes are the ones the host registered; a load happens at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string m_Name;
        internal Scene(string name) { m_Name = name; }
        public string name => m_Name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Runtime.activeScene;
        public static void LoadScene(string sceneName)
        {
            if (!Runtime.scenes.ContainsKey(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings."); return; }
            Runtime.pendingScene = sceneName;
        }
    }
}
