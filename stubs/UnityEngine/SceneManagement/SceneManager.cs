// Stand-in for UnityEngine.SceneManagement.SceneManager: a scene is the builder that example/ registered under its name.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }
    }
}
