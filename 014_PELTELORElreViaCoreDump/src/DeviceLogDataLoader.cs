using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;
using System.Collections;

namespace PELTELOR.ElreVia.CoreDump
{
	internal class DeviceLogDataLoader
	{
		#region members
		private Guid _appGuid = Guid.Empty;
		#endregion
		#region methods
		internal DeviceLogDataLoader( Guid appGuid )
		{
			this._appGuid = appGuid;
		}


        internal ILoggerEntries[] LoadLogEntries()
        {
            LList<ILoggerEntries> completeList = new LList<ILoggerEntries>();
            Core.Online.IOnlineApplication onlApp = SystemInstances.OnlineMgr.GetApplication( this._appGuid );
            IOnlineDevice3 onlineDevice = onlApp.OnlineDevice as IOnlineDevice3;
    
            if (onlineDevice != null)
            {
                // Log reading needs a live connection, so one is opened if the device is not
                // connected yet.
                if (!onlineDevice.IsConnected)
                {
                    onlineDevice.Connect();
                }

                ILoggerServiceHandler2 loggerServiceHandler = onlineDevice.CreateLoggerServiceHandler() as ILoggerServiceHandler2;

                // Zero for component and severity asks for all log entries.
                IAsyncResult ar = loggerServiceHandler.BeginGetLoggerEntries( null,
                                                                              loggerServiceHandler,
                                                                              0, // Send log entries of all component ids
                                                                              0, // Send log entries of all severities
                                                                              "");
                try
                {
                    // it is not very nice but necessary as long as we call a synchron function from the 
                    // meta plugin because we still don't know what we are expecting:
                    // a plugin (then we must not call Application.DoEvents() because we are in a re-entrancy situation)
                    // command line with a capella implementation (then it is possible that the application is polling for input 
                    //                             and does DoEvents already in the background - this means we cannot call WaitOne
                    //                             because we block the thread and the application will not do DoEvents anymore, use active wait then)
                    while (!ar.AsyncWaitHandle.WaitOne(100, false))
                    {
                        Application.DoEvents(); // This empties the message queue, it allows the caller
                        // to make other calls while we are downloading.
                        if (ar.IsCompleted)
                            break;
                    }
                }
                catch (System.Exception)
                {
                }
                // EndGetLoggerEntries runs even if the wait loop threw, so it may block until the
                // request is done.
                completeList.AddRange(loggerServiceHandler.EndGetLoggerEntries(ar));
            }

            return completeList.ToArray();
        }

		/// <summary>
		/// Loads the names of the given components from the device.
		/// </summary>
		/// <param name="alComponentIds">list of all component ids</param>
		/// <returns>list of all component names</returns>
		internal Hashtable LoadComponentNames( ArrayList alComponentIds )
		{
			Hashtable componentNames = null;
			Core.Online.IOnlineApplication onlApp = SystemInstances.OnlineMgr.GetApplication( this._appGuid );
			IOnlineDevice3 onlineDevice = onlApp.OnlineDevice as IOnlineDevice3;

			if (onlineDevice != null)
			{
				if (!onlineDevice.IsConnected)
				{
					onlineDevice.Connect();
				}
				uint[] arCompIDs = new uint[alComponentIds.Count];
				// CopyTo into a uint array requires every list element to be a uint, or it throws
				// before the request starts.
				alComponentIds.CopyTo(arCompIDs);
				ILoggerServiceHandler loggerServiceHandler = onlineDevice.CreateLoggerServiceHandler();
				IAsyncResult ar = loggerServiceHandler.BeginGetComponentName(null, loggerServiceHandler, arCompIDs);
				
                // See comment above
                while (!ar.AsyncWaitHandle.WaitOne(100, false))
				{
					Application.DoEvents(); // This empties the message queue, it allows the caller
					// to make other calls while we are downloading.
					if (ar.IsCompleted)
						break;
				}
				componentNames = loggerServiceHandler.EndGetComponentName(ar);
				
			}
			return componentNames;
		}
		#endregion
	}
}
