// The engine host's hook (not a Unity name): EngineLoop.Step runs one frame of the engine stand-in
// (Start, Update, coroutines, LateUpdate, OnGUI, then the frame's destroys); Reset clears the engine
// for a new run.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Exceptions thrown by scripts, logged and kept as Unity's console would show them.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        internal static GameObject[] Live()
        {
            return objects.ToArray();
        }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in Live())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null && mb.enabled && mb.awoken && !mb.destroyed) list.Add(mb);
                    }
            return list;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Scripts())
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Messages.Call(mb, message);
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            SceneManagement.SceneManager.LoadPending();
            foreach (MonoBehaviour mb in Scripts())
            {
                if (mb.started || mb.destroyed) continue;
                mb.started = true;
                Messages.Call(mb, "Start");
            }
            Each("Update");
            foreach (Coroutine c in coroutines.ToArray()) c.Advance();
            coroutines.RemoveAll(c => c.done);
            Each("LateUpdate");
            GUILayout.labels.Clear();
            // This stub calls OnGUI once per frame, while Unity calls it several times per frame,
            // once for each GUI event such as layout and repaint.
            Each("OnGUI");
            Input.EndFrame();
            DestroyPending();
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) Object.DestroyImmediate(o);
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopCoroutines(Component owner, string methodName = null)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner && (methodName == null || c.methodName == methodName)) c.Stop();
        }

        /// <summary>Destroys every object (their OnDisable/OnDestroy run) and clears time, input and assets.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Live())
                if (go.transform.parent == null) go.DestroyNow();
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            exceptions.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.EndFrame();
            GUILayout.labels.Clear();
            Application.Clear();
            Resources.Clear();
            SceneManagement.SceneManager.Clear();
        }
    }
}
