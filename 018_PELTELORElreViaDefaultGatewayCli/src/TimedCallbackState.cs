using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{

	/// <summary>
	/// Class store a callback to reuse them after some time. 
	/// This is used for the scan message, because for a scan there is
	/// no "cancelling" of communication.
	/// </summary>
	class TimedCallbackState
	{
		#region Fields (2) 

		/// <summary>
		/// Holding the delegate here keeps it alive while the entry stays in the timed callback
		/// list.
		/// </summary>
		private PFASYNCCALLBACK _callback;
		private UInt32 _nRequestID;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Each call creates a new key, so a dictionary entry is never duplicated.
		/// </summary>
		internal TimedCallbackState(PFASYNCCALLBACK callback, UInt32 nRequestID)
		{
			_callback = callback;
			_nRequestID = nRequestID;
		}

		#endregion Constructors 
	}
}
