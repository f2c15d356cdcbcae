/*
 * Immutable key made of a project handle, an object GUID, a library manager item and a filter set.
 * Equality and the hash both use only the first three, and the item is compared by Name.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Holds one resolution item for a placeholder in the library manager.
	/// </summary>
	internal class PlaceholderResolutionItem
	{
		#region Fields

		private int _projectHandle;
		private Guid _objectGuid;
		private ILibManItem _lmi;		// for direct comparison, because Name of library manager item can be ambiguous
		private HashSet<string> _filter;

		#endregion


		#region Constructors

		internal PlaceholderResolutionItem(int projectHandle, Guid objectGuid, ILibManItem lmi, HashSet<string> filter)
		{
			this._projectHandle = projectHandle;
			this._objectGuid = objectGuid;
			this._lmi = lmi;
			this._filter = filter;
		}

		#endregion


		#region Internal methods

		internal int Handle
		{
			get { return this._projectHandle; }
		}

		internal Guid ObjectGuid
		{
			get { return this._objectGuid; }
		}

		internal ILibManItem Item
		{
			get { return this._lmi; }
		}

		internal HashSet<string> Filter
		{
			get { return this._filter; }
		}

		#endregion


		#region Object overrides

		public override bool Equals(object obj)
		{
			PlaceholderResolutionItem item = obj as PlaceholderResolutionItem;
			// Filter is ignored here, so a hash set keeps only the first of two items that differ
			// only in their filters.
			return item != null
				&& item.Handle == this._projectHandle
				&& item.ObjectGuid == this._objectGuid
				&& item.Item.Name == this._lmi.Name;
		}

		public override int GetHashCode()
		{
			// This uses the same three values as Equals, so equal items always hash alike.
			return this._projectHandle.GetHashCode()
				^ this._objectGuid.GetHashCode()
				^ this._lmi.Name.GetHashCode();
		}

		#endregion
	}
}
