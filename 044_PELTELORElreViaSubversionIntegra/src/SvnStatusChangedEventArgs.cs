using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Event data for changes of object statuses
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnStatusChangedEventArgs : EventArgs
	{
		private readonly int _nProjectHandle;
		private readonly SvnStatusChangeType _changeType;
		private readonly ICollection<Guid> _addedObjects;
		private readonly ICollection<Guid> _removedObjects;
		private readonly ICollection<Guid> _changedObjects;

		/// <summary>
		/// Constructor
		/// </summary>
		public SvnStatusChangedEventArgs(int nProjectHandle, SvnStatusChangeType changeType, ICollection<Guid> removedObjects, ICollection<Guid> changedObjects, ICollection<Guid> addedObjects)
		{
			// The parameter order is removed, changed, added, which is not the order the fields
			// are declared in. Callers must pass the collections in this order.
			_nProjectHandle = nProjectHandle;
			_changeType = changeType;
			_removedObjects = removedObjects;
			_changedObjects = changedObjects;
			// The collections are kept by reference without copying or null checks, so handlers
			// see any later change the sender makes.
			_addedObjects = addedObjects;
		}

		/// <summary>
		/// ProjectHandler of project with changed statuses.
		/// </summary>
		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// Applies to all objects with a changed status..
		/// </summary>
		public SvnStatusChangeType ChangeType
		{
			get { return _changeType; }
		}

		/// <summary>
		/// Objects that were removed.
		/// </summary>
		public ICollection<Guid> RemovedObjects
		{
			get { return _removedObjects; }
		}

		/// <summary>
		/// Objects whose status changed. This collection exludes objects in AddedObjects or RemovedObjects.
		/// </summary>
		public ICollection<Guid> ChangedObjects
		{
			get { return _changedObjects; }
		}

		/// <summary>
		/// Objects that were added.
		/// </summary>
		public ICollection<Guid> AddedObjects
		{
			get { return _addedObjects; }
		}
	}
}
