// Part of the engine stand-in: finds a script's message methods by name through reflection, at any
// access level and in base classes, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            MethodInfo[] found;
            if (cache.TryGetValue((type, name), out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            HashSet<string> seen = new HashSet<string>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && seen.Add(m.GetBaseDefinition().ToString())) list.Add(m);
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        /// <summary>Sends a life-cycle message (no argument) to a script.</summary>
        internal static void Call(Component c, string name)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) Send(mb, name, null, false);
        }

        /// <summary>Calls the method with one matching parameter, else the one with none; false when there is neither.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object value, bool hasValue)
        {
            MethodInfo none = null, one = null;
            foreach (MethodInfo m in Find(mb.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) none = m;
                else if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
            }
            MethodInfo target = one ?? none;
            if (target == null) return false;
            try
            {
                target.Invoke(mb, target == one ? new object[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static object Invoke(MonoBehaviour mb, string name)
        {
            foreach (MethodInfo m in Find(mb.GetType(), name))
                if (m.GetParameters().Length == 0) return m.Invoke(mb, null);
            throw new MissingMethodException(mb.GetType().Name, name);
        }
    }
}
