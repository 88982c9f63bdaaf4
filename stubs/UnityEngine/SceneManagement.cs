// Stand-in for the engine (Unity): scene loading. Scenes are not files here: the host builds each one
// when sceneLoaded is raised. Written from what the scripts call, not from the engine's source.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        /// <summary>
        /// Raised after the old scene's objects are gone and the new one is active.
        /// </summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveSceneName };

        /// <summary>
        /// Takes effect at the end of the frame: the active scene's objects, except those kept by
        /// DontDestroyOnLoad, are destroyed and the named scene becomes active.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.PendingScene = sceneName;
        }

        /// <summary>
        /// What the handlers build counts as the scene's content: it wakes once they are done.
        /// </summary>
        internal static void RaiseLoaded(string name) => Engine.Build(() => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single));

        internal static void Reset() => sceneLoaded = null;
    }
}
