// Stand-in for the Unity engine's scene manager: the load happens at the end of the frame,
// through the builder that the host registered for that name (Engine.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.sceneToLoad = sceneName;
    }
}
