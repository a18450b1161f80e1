/*
 * Attribute for fields and properties carrying three fold settings, which only its constructors
 * can set.
 */
using System;

namespace OdinExtensions
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ExpandableAttribute : Attribute
    {
        public bool Expanded { get; private set; }
        /// <summary>
        /// True only when a constructor received an expanded argument; the parameterless
        /// constructor leaves all three flags false.
        /// </summary>
        public bool HasDefinedExpanded { get; private set; }
        public bool ShowToStringWhenFolded { get; private set; }

        public ExpandableAttribute() { }
        public ExpandableAttribute(bool expanded)
        {
            Expanded = expanded;
            ShowToStringWhenFolded = false;
            HasDefinedExpanded = true;
        }
        /// <summary>
        /// Like the one-argument form, but also sets ShowToStringWhenFolded.
        /// </summary>
        public ExpandableAttribute(bool expanded, bool showToStringWhenFolded)
        {
            Expanded = expanded;
            ShowToStringWhenFolded = showToStringWhenFolded;
            HasDefinedExpanded = true;
        }
    }
}
