// Stand-in for the engine's SceneManager. Scenes are not shipped: loading one destroys the roots not
// kept with DontDestroyOnLoad, at once, and the game makes what the scene holds.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            EnginePlayer.UnloadScene();
        }
    }
}
