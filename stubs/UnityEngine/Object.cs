// Stand-in for UnityEngine.Object: the root of every engine object, with Unity's `== null` for
// destroyed objects, and Destroy, DestroyImmediate, DontDestroyOnLoad, Instantiate, FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public Object() { }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other is Object) return this == (Object)other;
            return other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroys the object at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) EngineLoop.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null) go.DestroyNow();
            else if (c != null) c.gameObject.RemoveComponentNow(c);
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject;
            if (obj is Component) go = ((Component)obj).gameObject;
            // Unity honours this only for root objects and warns otherwise; here a child or a
            // component marks its root instead.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        /// <summary>A view (prefab) is built anew from its JSON; a live GameObject is copied through the same path.</summary>
        public static Object Instantiate(Object original, Transform parent)
        {
            GameObject go = original as GameObject;
            if (go != null && go.view != null) return ViewBuilder.Build(go.view.Value, parent);
            // Unity clones any GameObject or component; this stub rebuilds views only and throws
            // for other GameObjects and for components.
            if (go != null) throw new NotSupportedException("Instantiate copies views (prefabs) only: " + go.name);
            if (original is ScriptableObject) return ((ScriptableObject)original).Clone();
            throw new NotSupportedException("Instantiate of " + original);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineLoop.Live())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) return go;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            // Only components are gathered, so asking for GameObject gives an empty array here,
            // whereas Unity returns the active GameObjects.
            foreach (GameObject go in EngineLoop.Live())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T && !c.destroyed) found.Add((T)(Object)c);
            return found.ToArray();
        }
    }
}
