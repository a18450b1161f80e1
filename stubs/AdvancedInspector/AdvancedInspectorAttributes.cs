// Stand-in for the Advanced Inspector editor plug-in: the three attributes the scripts carry.
// They only mark members for the Unity inspector and do nothing at run time.
using System;

namespace AdvancedInspector
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AdvancedInspectorAttribute : Attribute
    {
        public bool ShowScript { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InspectAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class FieldEditorAttribute : Attribute
    {
        public string Type { get; private set; }

        public FieldEditorAttribute(string type)
        {
            Type = type;
        }
    }
}
