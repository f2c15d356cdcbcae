using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Container for the data relevant for controlling the calculation of the compilation context for a given project.
	/// 
	/// This container is passed to the individual steps of the calculation via the completion data. It specifies the
	/// project for which the compilation context is to be determined and stores the queue of global storage object GUIDs,
	/// for which local GVL libraries have to be resolved during the calculation (if any). This container is queried in
	/// the step that performs this additional resolution (which is only invoked if applicable) to get the next applicable
	/// global storage object GUID from the queue, until that queue is empty.
	/// 
	/// All attributes herein are only used internally as block variables to let the framework know the data that is to be
	/// passed to the individual steps of the calculation.
	/// </summary>
	internal class SetLibraryPreCompileContextCompletionData
	{
		#region Fields

		private IProject _project;
		private LQueue<Guid> _pendingObjectGuids;

		#endregion


		#region Constructors

		internal SetLibraryPreCompileContextCompletionData(IProject project)
		{
			this._project = project;
		}

		#endregion


		#region Internal methods

		internal IProject Project
		{
			get { return _project; }
		}

		/// <summary>
		/// Sets the IEnumerable of pending global storage object GUIDs.
		/// If set to null (the default), then the method or property listed below may not be used.
		/// </summary>
		/// <param name="pendingObjectGuids">The IEnumerable of pending global storage object GUIDs (or null).</param>
		internal void SetPendingObjectGuids(IEnumerable<Guid> pendingObjectGuids)
		{
			// A null argument leaves the queue unset, so HasNextPendingObjectGuid reports false
			// and GetNextPendingObjectGuid must not be called.
			if (pendingObjectGuids != null)
				this._pendingObjectGuids = new LQueue<Guid>(pendingObjectGuids);
			else
				this._pendingObjectGuids = null;
		}

		/// <summary>
		/// Returns whether there is at least one pending object GUID in the queue.
		/// </summary>
		/// <remarks>For convenience</remarks>
		internal bool HasNextPendingObjectGuid
		{
			// Checking null first keeps the property usable before SetPendingObjectGuids is called
			// or after it was given null.
			get { return this._pendingObjectGuids != null && this._pendingObjectGuids.Count > 0; }
		}

		/// <summary>
		/// Returns the next pending object GUID by dequeuing from the local queue.
		/// </summary>
		/// <returns>The dequeued GUID.</returns>
		internal Guid GetNextPendingObjectGuid()
		{
			// Callers must check HasNextPendingObjectGuid first; on an unset queue this throws a
			// null reference, and each call removes the GUID, so a value is handed out only once.
			return this._pendingObjectGuids.Dequeue();
		}

		#endregion
	}
}
