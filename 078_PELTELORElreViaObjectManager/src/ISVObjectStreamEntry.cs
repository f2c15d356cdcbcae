using System;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// An object written to a stream by a copy: where it stood in the structured view it was copied from.
	/// </summary>
	interface ISVObjectStreamEntry
	{
		/// <summary>Whether the object was copied itself, not as part of a copied object's subtree.</summary>
		bool IsRoot { get; }

		/// <summary>The node the object is to be pasted below.</summary>
		Guid ParentSVNodeGuid { get; }

		/// <summary>The names of the nodes above the object where it was copied, from the top.</summary>
		string[] Path { get; }
	}
}
