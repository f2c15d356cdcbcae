using System;

namespace Protocols.PreventModification
{
	/// <summary>
	/// The changes of an object that are prevented.
	/// </summary>
	[Flags]
	public enum ModificationOption
	{
		Nothing = 0,
		Modify = 1,
		Rename = 2,
		Remove = 4,

		/// <summary>
		/// The object is protected, yet its code may be replaced by an import.
		/// </summary>
		ModificationAllowed = 8,

		/// <summary>
		/// An object that belongs to the data pool of a protocol: none of its changes are allowed.
		/// </summary>
		DataPoolExclusive = Modify | Rename | Remove | 16
	}
}
