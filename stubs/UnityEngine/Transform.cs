// Stand-in for UnityEngine.Transform: the parent and children of an object, found by path and
// enumerable, with a local position and rotation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal Transform[] Children()
        {
            return children.ToArray();
        }

        public void SetParent(Transform value)
        {
            SetParent(value, true);
        }

        /// <summary>Moves the object under another; Awake/OnEnable or OnDisable follow the change of activity.</summary>
        public void SetParent(Transform value, bool worldPositionStays)
        {
            // worldPositionStays is ignored here; when it is true, Unity changes the local
            // position and rotation so that the world pose is kept.
            if (parentTransform == value) return;
            bool was = gameObject.activeInHierarchy;
            // Unity refuses a new parent that is the object itself or one of its descendants; no
            // such check is made here.
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = value;
            if (value != null) value.children.Add(this);
            bool now = gameObject.activeInHierarchy;
            if (!was && now) gameObject.Activated();
            else if (was && !now) gameObject.Deactivated();
        }

        /// <summary>Finds a descendant by name or path ("Child/Grandchild").</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0 || part == ".") continue;
                Transform next = null;
                foreach (Transform child in t.children)
                    if (child.name == part) { next = child; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            return Children().GetEnumerator();
        }
    }
}
