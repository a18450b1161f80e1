// Part of the engine stand-in: builds a live object tree from a view (prefab) JSON:
// {"name", "active", "components": {"Type": {"field": value}}, "children": [...]}. A field value is a
// literal, a descendant's path for a GameObject or Component field, or "@path" for another resource.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class ViewBuilder
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Build(JsonElement view, Transform parent)
        {
            List<KeyValuePair<Component, JsonElement>> fields = new List<KeyValuePair<Component, JsonElement>>();
            List<KeyValuePair<GameObject, bool>> active = new List<KeyValuePair<GameObject, bool>>();
            GameObject root = Create(view, fields, active);
            foreach (KeyValuePair<Component, JsonElement> pair in fields) SetFields(pair.Key, pair.Value, pair.Key.gameObject);
            if (parent != null) root.transform.SetParent(parent);
            for (int i = active.Count - 1; i >= 0; i--) active[i].Key.SetActive(active[i].Value);
            return root;
        }

        /// <summary>Builds the tree inactive, so that scripts wake only once their fields are set.</summary>
        static GameObject Create(JsonElement view, List<KeyValuePair<Component, JsonElement>> fields, List<KeyValuePair<GameObject, bool>> active)
        {
            JsonElement value;
            GameObject go = new GameObject(view.TryGetProperty("name", out value) ? value.GetString() : "GameObject");
            go.SetActive(false);
            active.Add(new KeyValuePair<GameObject, bool>(go, !view.TryGetProperty("active", out value) || value.GetBoolean()));
            if (view.TryGetProperty("components", out value))
                foreach (JsonProperty c in value.EnumerateObject())
                {
                    Type type = FindType(c.Name);
                    Component component = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    fields.Add(new KeyValuePair<Component, JsonElement>(component, c.Value));
                }
            if (view.TryGetProperty("children", out value))
                foreach (JsonElement childView in value.EnumerateArray())
                    Create(childView, fields, active).transform.SetParent(go.transform);
            return go;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                found = a.GetType(name);
                if (found == null && !name.Contains(".")) found = a.GetType("UnityEngine." + name);
                if (found != null) break;
            }
            if (found == null) throw new TypeLoadException("No type " + name + " for a view");
            types[name] = found;
            return found;
        }

        static MemberInfo Member(Type type, string name)
        {
            // Unlike Unity's serializer, which fills only public or [SerializeField] fields, this
            // matches any field, private ones included, or any writable property, walking up the
            // base types.
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Flags);
                if (f != null) return f;
                PropertyInfo p = t.GetProperty(name, Flags);
                if (p != null && p.CanWrite) return p;
            }
            // Unity skips serialized data that has no matching field; here a view key with no
            // matching member throws.
            throw new MissingMemberException(type.Name, name);
        }

        /// <summary>Sets an object's fields (or settable properties) from a JSON object; paths resolve from `owner`.</summary>
        internal static void SetFields(object target, JsonElement json, GameObject owner)
        {
            foreach (JsonProperty p in json.EnumerateObject())
            {
                MemberInfo m = Member(target.GetType(), p.Name);
                FieldInfo f = m as FieldInfo;
                if (f != null) f.SetValue(target, Convert(p.Value, f.FieldType, owner));
                else ((PropertyInfo)m).SetValue(target, Convert(p.Value, ((PropertyInfo)m).PropertyType, owner));
            }
        }

        static object Convert(JsonElement v, Type type, GameObject owner)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (typeof(Object).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.String)
            {
                string s = v.GetString();
                if (s.StartsWith("@")) return Resources.Load(s.Substring(1), type == typeof(Object) ? typeof(Object) : type);
                Transform t = owner.transform.Find(s);
                for (Transform up = owner.transform; t == null && up.parent != null; up = up.parent) t = up.parent.Find(s);
                if (t == null) throw new ArgumentException("No object at path " + s + " under " + owner.name);
                return type == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(type);
            }
            if (type.IsArray)
            {
                List<object> items = new List<object>();
                foreach (JsonElement e in v.EnumerateArray()) items.Add(Convert(e, type.GetElementType(), owner));
                Array array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement e in v.EnumerateArray()) list.Add(Convert(e, type.GetGenericArguments()[0], owner));
                return list;
            }
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
            if (v.ValueKind == JsonValueKind.Object)
            {
                object nested = Activator.CreateInstance(type, true);
                SetFields(nested, v, owner);
                return nested;
            }
            return JsonSerializer.Deserialize(v.GetRawText(), type);
        }
    }
}
