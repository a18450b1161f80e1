using System;

namespace OdinExtensions {
	/// <summary>
	/// Add attribute to set of flags to be represented
	/// as array of enum members instead of
	/// serializing enum with [Flags]
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class EnumCollectionAttribute : Attribute {
		/// <summary>
		/// Set once in the constructor; nothing here checks that it is an enum type or matches the
		/// member.
		/// </summary>
		public readonly Type EnumType;
		public EnumCollectionAttribute (Type enumType) {
			EnumType = enumType;
		}
	}
}
