// Stand-in for UnityEngine.SceneManagement.SceneManager. Scenes are not written: a scene load (at the
// next frame) destroys what DontDestroyOnLoad did not keep and raises sceneLoaded(name), on which the
// host builds the scene's objects.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "", pending;

        /// <summary>The host's hook: raised with the scene's name once its old objects are gone.</summary>
        public static event Action<string> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }

        /// <summary>As in Unity, the scene loads at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            Debug.Log("LoadScene " + sceneName);
            foreach (GameObject go in EngineLoop.Live())
                if (go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
            active = sceneName;
            if (sceneLoaded != null) sceneLoaded(sceneName);
        }

        internal static void Clear()
        {
            active = "";
            pending = null;
            sceneLoaded = null;
        }
    }
}
