// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the script life cycle (Awake,
// OnEnable, Start, OnDisable, OnDestroy) and coroutines, started by reference or by name.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner != null ? owner.name : base.name; }
            set { if (owner != null) owner.name = value; else base.name = value; }
        }

        internal void Attach(GameObject go)
        {
            owner = go;
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { owner.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

        internal virtual bool IsEnabled { get { return true; } }

        /// <summary>The object became active in the hierarchy.</summary>
        internal void Wake()
        {
            if (destroyed) return;
            if (!awoken)
            {
                awoken = true;
                Messages.Call(this, "Awake");
            }
            if (IsEnabled && !destroyed && owner.activeInHierarchy) Messages.Call(this, "OnEnable");
        }

        /// <summary>The object left the hierarchy's active part.</summary>
        internal void Sleep()
        {
            if (awoken && IsEnabled) Messages.Call(this, "OnDisable");
            EngineLoop.StopCoroutines(this);
        }

        internal void Destroyed()
        {
            if (destroyed) return;
            if (awoken) Messages.Call(this, "OnDestroy");
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
                Messages.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        internal override bool IsEnabled { get { return isEnabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = (IEnumerator)Messages.Invoke(this, methodName);
            return StartCoroutine(routine, methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            EngineLoop.StopCoroutines(this, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }
    }
}
