// Stand-in for UnityEngine.SceneManagement: LoadScene replaces the world at the end of the frame.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>
        /// Any scene name is accepted here; Unity logs an error for a scene that cannot be loaded.
        /// </summary>
        public static void LoadScene(string sceneName) { World.pendingScene = sceneName; }
        internal static void RaiseLoaded(string sceneName)
        {
            Scene s = new Scene();
            s.name = sceneName;
            if (sceneLoaded != null) sceneLoaded(s, LoadSceneMode.Single);
        }
        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}
