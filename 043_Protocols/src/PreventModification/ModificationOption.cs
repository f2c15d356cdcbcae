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
		Remove = 4
	}
}
