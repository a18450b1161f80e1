// Stand-in for UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable as Unity
// sends them), Find by path and SendMessage.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal JsonElement? view;
        bool self = true;

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            transform = new Transform();
            transform.Attach(this);
            components.Add(transform);
            if (live) EngineLoop.objects.Add(this);
        }

        public bool activeSelf { get { return self; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !self || view != null) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            bool now = activeInHierarchy;
            if (!was && now) Activated();
            else if (was && !now) Deactivated();
        }

        internal void Activated()
        {
            foreach (Component c in components.ToArray()) c.Wake();
            foreach (Transform child in transform.Children())
                if (child.gameObject.activeSelf) child.gameObject.Activated();
        }

        internal void Deactivated()
        {
            foreach (Component c in components.ToArray()) c.Sleep();
            foreach (Transform child in transform.Children())
                if (child.gameObject.activeSelf) child.gameObject.Deactivated();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (activeInHierarchy) c.Wake();
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        /// <summary>Depth first through this object and its children; inactive ones only when asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && view == null) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.Children())
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// This stub searches inactive objects too. Unity's GetComponentInParent() without
        /// arguments returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>Finds an active object by name, or by a path ("Parent/Child") through active objects; a leading "/" starts at a root.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            foreach (GameObject go in EngineLoop.Live())
            {
                if (!go.activeInHierarchy || go.name != parts[0] || (path.StartsWith("/") && go.transform.parent != null)) continue;
                GameObject found = go;
                for (int i = 1; found != null && i < parts.Length; i++)
                {
                    Transform parent = found.transform;
                    found = null;
                    foreach (Transform child in parent.Children())
                        if (child.name == parts[i] && child.gameObject.activeSelf) { found = child.gameObject; break; }
                }
                if (found != null) return found;
            }
            return null;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /// <summary>Calls the named method on every script of this object; with no receiver it logs an error.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && Messages.Send(mb, methodName, value, value != null)) received = true;
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }

        internal void RemoveComponentNow(Component c)
        {
            if (c.destroyed) return;
            if (activeInHierarchy) c.Sleep();
            c.Destroyed();
            components.Remove(c);
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.Children()) child.gameObject.DestroyNow();
            if (activeInHierarchy) foreach (Component c in components.ToArray()) c.Sleep();
            foreach (Component c in components.ToArray()) c.Destroyed();
            destroyed = true;
            transform.SetParent(null);
            EngineLoop.objects.Remove(this);
        }
    }
}
