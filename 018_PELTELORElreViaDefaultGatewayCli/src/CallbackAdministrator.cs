using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Administrates and globally stores callbacks provided by gateway client
	/// for native communication. This is necessary to secure an infinite uptime for delegates
	/// to avoid exceptions within the garbarge collector.
	/// 
	/// Callback are registered once after a project was switched. Any old callbacks will be deregisterd.
	/// </summary>
	internal static class CallbackAdministrator
	{
		#region native callbacks	
		/// <summary>
		/// Adds the callback to the global callback list. This guarantees 
		/// an infinitive uptime for the callback functions.
		/// </summary>
		/// <param name="callback">Callback to register</param>
		internal static void RegisterCallback(PFASYNCCALLBACK callback)
		{
			try
			{
				// The project-switch handler is attached only once, on the first registration.
				if (!_bInitialised)
				{
					_bInitialised = true;
					APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched +=
						new PrimaryProjectSwitchedEventHandler(Projects_AfterPrimaryProjectSwitched);
				}

				// Callbacks are keyed by their object identity hash code, so each delegate
				// instance gets its own entry.
				int nHashCode = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(callback);

				// Registering a callback again is a no-op.
				if (!_dictCallbacks.ContainsKey(nHashCode))
				{
					// save callback call
					_dictCallbacks.Add(nHashCode, callback);
				}
			}
			catch (System.Exception e)
			{
				// A failed registration is only written to debug output; the caller goes on
				// without the callback being held.
				Debug.WriteLine("DefaultGatewayClient: Failed to register callbacks:" + e.Message);
			}
		}

		/// <summary>
		/// Handles the AfterPrimaryProjectSwitched event of the Projects control.
		/// Old native communication will no longer be notified, thus remove them
		/// as well.
		/// </summary>
		/// <param name="oldProject">The old project.</param>
		/// <param name="newProject">The new project.</param>
		static void Projects_AfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// Only an actual switch away from a project clears the stored callbacks; opening the
			// first project keeps them.
			if (oldProject != null)
			{
				try
				{
					// Clearing drops the references that keep native callbacks from being
					// collected, so callbacks registered for the old project can be collected
					// after this point.
					_dictCallbacks.Clear();
				}
				catch (System.Exception e)
				{
					Debug.WriteLine("DefaultGatewayClient: Failed to clean up callbacks:" + e.Message);
				}
			}
		}

		/// <summary>
		/// Removes the callback from the global callback list.
		/// Currently this function is also called within the callbacks itself when the
		/// native part no longer accepts the registered callback.
		/// </summary>
		/// <param name="callback">The callback.</param>
		internal static void DeRegisterGcHandle(object callback)
		{
			try
			{
				// Objects that are not PFASYNCCALLBACK are ignored without error.
				if (callback is PFASYNCCALLBACK)
				{
					int nHashCode = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(callback);
					if (_dictCallbacks.ContainsKey(nHashCode))
					{
						// keep pointer to let the gc know that the delegate is needed
						GC.KeepAlive(callback);

						_dictCallbacks.Remove(nHashCode);
					}
				}
			}
			catch (System.Exception e)
			{
				Debug.WriteLine("DefaultGatewayClient: Failed to deregister callbacks:" + e.Message);
			}
		}
		#endregion
		#region scan callbacks
		/// <summary>
		/// Updates a global list of callbacks which were not removed 
		/// yet due to the lack of messages. Since some of the GC messages 
		/// are not done by OnlineControl (like scan() function), this is not that 
		/// easy to track all callbacks. Thus the timeout is introduced for those
		/// callbacks.
		/// This function is currently used for the scan operation only.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <param name="nRequestID">The request id.</param>
		internal static void UpdateTimedCallbacks(PFASYNCCALLBACK callback, UInt32 nRequestID)
		{
			lock (_lockForTimedCallbacks)
			{
				// One timestamp is used both to find expired entries and to stamp the new one.
				DateTime stWT = DateTime.UtcNow;

				// release old ShellScanTypeInfoCallbacks
				_expiredCallbacks.Clear();
				// Expired keys are collected first and removed in a second pass, because the
				// dictionary cannot change while it is being enumerated.
				foreach (KeyValuePair<object, DateTime> kvScanObject in _dictTimedCallbacks)
				{
					// Scan callbacks are held for at least SCAN_CALLBACK_LIFETIME, 15 seconds, and
					// are released only on a later call to this method.
					if (stWT - kvScanObject.Value > SCAN_CALLBACK_LIFETIME)
					{
						_expiredCallbacks.Add(kvScanObject.Key);
					}
				}
				foreach (object oScanObject in _expiredCallbacks)
				{
					_dictTimedCallbacks.Remove(oScanObject);
				}

				// add new ShellScanTypeInfoCallback
				_dictTimedCallbacks.Add(new TimedCallbackState(callback, nRequestID), stWT);
			}
		}
		#endregion

		//
		// global variables 
		// 
		#region Fields 
		/// <summary>
		/// predefined timeout to release garbarge
		/// </summary>
		private static readonly TimeSpan SCAN_CALLBACK_LIFETIME = new TimeSpan(0, 0, 0, 15);
		/// <summary>
		/// tracks if the project switch handler is registered
		/// </summary>
		private static bool _bInitialised = false;
		/// <summary>
		/// stores callbacks to deregister when project is switched
		/// </summary>
		private static Dictionary<int, Object> _dictCallbacks = new Dictionary<int, Object>();
		/// <summary>
		/// lock for handling of scan TypeInfoCallback functions.
		/// </summary>
		private static Object _lockForTimedCallbacks = new Object();
		// needed to realease old ScanObjects 
		private static LList<Object> _expiredCallbacks = new LList<Object>();
		/// <summary>
		/// gc handles associated with a lifetime for treatment of scan messages
		/// </summary>
		private static LDictionary<object, DateTime> _dictTimedCallbacks = new LDictionary<object, DateTime>();
		#endregion 
	}
}
