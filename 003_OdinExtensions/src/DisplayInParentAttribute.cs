/*
 * Marker attribute for fields and properties; it holds no data.
 */
using System;

namespace OdinExtensions {
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class DisplayInParentAttribute : Attribute { }
}
