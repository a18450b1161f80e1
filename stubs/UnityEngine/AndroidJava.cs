// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass bridge. A Java class name is the C# class of
// the same full name (the device stand-ins in stubs/Android); calls reach its public methods, fields and
// properties by name through reflection.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected object target;
        protected Type type;

        internal AndroidJavaObject(object target)
        {
            this.target = target;
            type = target?.GetType();
        }

        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Reach(target, BindingFlags.InvokeMethod, methodName, args)); }
        public T Get<T>(string fieldName) { return Wrap<T>(Reach(target, BindingFlags.GetField | BindingFlags.GetProperty, fieldName, null)); }
        public T GetStatic<T>(string fieldName) { return Wrap<T>(Reach(null, BindingFlags.GetField | BindingFlags.GetProperty, fieldName, null)); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Reach(null, BindingFlags.InvokeMethod, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Reach(null, BindingFlags.InvokeMethod, methodName, args); }

        public void Dispose()
        {
            target = null;
        }

        object Reach(object on, BindingFlags how, string name, object[] args)
        {
            object[] plain = args?.Select(a => a is AndroidJavaObject j ? j.target : a).ToArray();
            return type.InvokeMember(name, how | BindingFlags.Public | (on == null ? BindingFlags.Static : BindingFlags.Instance), null, on, plain);
        }

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value);
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null)
        {
            // An unknown class name leaves type null here, so the first call on this object fails
            // with a NullReferenceException, whereas Unity's AndroidJavaClass constructor already
            // throws.
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
        }
    }
}
