/*
 * Keeps, for one application, a map from variable references to the online watch objects the
 * online manager creates for them. Add creates a watch only for a reference not yet held, and
 * stores nothing if creation yields null. ClearVariables empties that map, optionally first moving
 * each entry into a second, internal map after suspending its monitoring. The internal map is
 * emptied only on request.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
    internal class PreparedValuesItem
	{
		private LDictionary<IVarRef, IOnlineVarRef> _ldictVarRefToOnlineVariable = new LDictionary<IVarRef,IOnlineVarRef>();
		/// <summary>
		/// Holds the entries parked by ClearVariables; once a reference is parked here, a later
		/// move never overwrites it.
		/// </summary>
		private LDictionary<IVarRef, IOnlineVarRef> _ldictInternalVarRefToOnlineVariable = new LDictionary<IVarRef,IOnlineVarRef>();
		private Guid _appGuid = Guid.Empty;

        internal Guid ApplicationGuid { get { return _appGuid; } }
        /// <summary>
        /// Counts only the active map, not entries parked in the internal map.
        /// </summary>
        internal int ItemCount { get { return _ldictVarRefToOnlineVariable.Count; } }

        internal ICollection PreparedVarReferences { get { return _ldictVarRefToOnlineVariable.Keys; } }

		internal PreparedValuesItem(Guid appGuid)
		{
			_appGuid = appGuid;
		}

		internal void Add(IVarRef varRef)
		{
			// A watch is created only on the first Add of a reference, so repeated adds reuse the
			// same watch.
			if (!_ldictVarRefToOnlineVariable.ContainsKey(varRef))
			{
				IOnlineVarRef onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
                if (onlineVarRef != null)
                {
                    _ldictVarRefToOnlineVariable.Add(varRef, onlineVarRef);
                }
			}
		}

		internal void Remove(IVarRef varRef)
		{
			// Only the active map is touched; a reference parked in the internal map stays there.
			if (_ldictVarRefToOnlineVariable.ContainsKey(varRef))
			{
				_ldictVarRefToOnlineVariable.Remove(varRef);
			}
		}

        /// <summary>
        /// Clears all variables of this items list
        /// </summary>
        /// <param name="bKeepForcedVarRefs">flag to save forced variable reference and move those to the new list</param>
        internal void ClearVariables(bool bKeepForcedVarRefs, bool bClearInternalVariablesToo)
        {
            if (bKeepForcedVarRefs)
            {
                IEnumerator varRefItemsEnumerator = _ldictVarRefToOnlineVariable.GetEnumerator();
                while (varRefItemsEnumerator.MoveNext())
                {
                    KeyValuePair<IVarRef, IOnlineVarRef> kvpair = (KeyValuePair<IVarRef, IOnlineVarRef>)varRefItemsEnumerator.Current;
                    // If the reference is already parked, the earlier watch is kept and the newer
                    // one is dropped when the active map is cleared, without being suspended.
                    if (!_ldictInternalVarRefToOnlineVariable.ContainsKey(kvpair.Key))
                    {
                        if (kvpair.Value != null)
                        {
                            // The watch is suspended before it is parked, so it stops monitoring
                            // while it is outside the active map.
                            kvpair.Value.SuspendMonitoring();
                        }
                        _ldictInternalVarRefToOnlineVariable[kvpair.Key] = kvpair.Value;
                    }
                }
            }
            _ldictVarRefToOnlineVariable.Clear();

            if (bClearInternalVariablesToo)
            {
                _ldictInternalVarRefToOnlineVariable.Clear();
            }
        }
    }
}
