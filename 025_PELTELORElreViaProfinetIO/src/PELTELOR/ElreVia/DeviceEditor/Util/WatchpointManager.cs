/*
 * Keeps online watch references for data elements together with their change handlers. Callers can
 * create watches, run every handler again on demand, and release them all at once.
 * CreateWatchpoint records each pair in OnlineRefs, and RemoveWatchpoints unsubscribes and
 * releases every recorded reference, then empties the dictionary.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
	class WatchpointManager
	{
		public Dictionary<IOnlineVarRef, OnlineVarRefEventHandler> OnlineRefs
		{
			get { return onlineRefs; }
		}
		private Dictionary<IOnlineVarRef, OnlineVarRefEventHandler> onlineRefs = new Dictionary<IOnlineVarRef, OnlineVarRefEventHandler>();

		internal IOnlineVarRef CreateWatchpoint(IDataElement param, OnlineVarRefEventHandler changeHandler)
		{
			// Null when the element is null, is not an IDataElement2 or cannot be watched; nothing
			// is subscribed or stored then.
			IOnlineVarRef varRef = this.CreateOnlineRef(param);
			if (varRef != null)
			{
				varRef.Changed += changeHandler;
				// Indexer assignment keeps one handler per reference, so a later handler replaces
				// an earlier entry for the same reference.
				onlineRefs[varRef] = changeHandler;
				// A reference that is already Ok fires the handler once right away, so the caller
				// sees the current value without waiting for a change.
				if (varRef.State == VarRefState.Ok)
					changeHandler(varRef);
			}
			return varRef;
		}

		internal void RemoveWatchpoints()
		{
			foreach (IOnlineVarRef varRef in onlineRefs.Keys)
			{
				varRef.Changed -= onlineRefs[varRef];
				varRef.Release();
			}
			// Cleared after the loop, since the dictionary cannot be changed while its keys are
			// being enumerated.
			onlineRefs.Clear();
		}

		/// <summary>
		/// Update all IOnlineVarRef for invocation of the method action.
		/// </summary>
		internal void UpdateWatchpoints()
		{
			foreach (KeyValuePair<IOnlineVarRef, OnlineVarRefEventHandler> pair in onlineRefs)
			{
				IOnlineVarRef onlineRef = pair.Key;
				OnlineVarRefEventHandler action = pair.Value;
				// Handlers run only for references whose state is Ok.
				if (onlineRef.State == VarRefState.Ok)
					action(onlineRef);
			}
		}
		internal T GetValue<T>(IOnlineVarRef varRef)
		{
			// Needs an exact runtime type match: GetValue<int> on a value boxed as long returns 0,
			// as does any reference not in state Ok.
			if ((varRef.State == VarRefState.Ok) && varRef.Value.GetType() == typeof(T))
				return (T)varRef.Value;
			else
				return default(T);
		}

		/// <summary>
		/// Create an IOnlineVarRef from the input.
		/// </summary>
		/// <param name="param">An IDataElement object.</param>
		/// <returns>An IOnlineVarRef of a variable or null.</returns>
		internal IOnlineVarRef CreateOnlineRef(IDataElement param)
		{
			if (param != null)
			{
				IDataElement2 dAttrs = param as IDataElement2;
				if ((dAttrs != null) && dAttrs.CanWatch)
					return dAttrs.CreateWatch();
			}
			return null;
		}
	}
}
