// Stand-in for UnityEngine.SceneManagement.SceneManager. Scenes are not written: LoadScene destroys
// what DontDestroyOnLoad did not keep and raises sceneLoaded(name), on which the host builds the
// scene's objects.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "";

        /// <summary>The host's hook: raised with the scene's name once its old objects are gone.</summary>
        public static event Action<string> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }

        public static void LoadScene(string sceneName)
        {
            Debug.Log("LoadScene " + sceneName);
            foreach (GameObject go in EngineLoop.Live())
                if (go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
            active = sceneName;
            if (sceneLoaded != null) sceneLoaded(sceneName);
        }

        internal static void Clear()
        {
            active = "";
            sceneLoaded = null;
        }
    }
}
