using System;


using System.Threading;

using PELTELOR.ElreVia.Core.Online;



namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// State of the asynchronous opperation 
	/// </summary>
#if WITH_COM
	[CLSCompliant(false)]
#endif
	internal class EnumDevicesAsyncResult : IAsyncResult
	{
		/// <summary>
		/// native async state structure
		/// </summary>
		internal ASYNCRESULT _nativeAsyncRes;

		/// <summary>
		/// Async call state
		/// </summary>
		private Object _state;

		/// <summary>
		/// Async call complete
		/// </summary>
		private Boolean _bComplete;

		/// <summary>
		/// Async call was done synchconously init
		/// </summary>
		private Boolean _bCompletedSynchronously;

		/// <summary>
		/// Wait handle for async opperation
		/// </summary>
		private ManualResetEvent _waitHandle;

		//
		// Delegate
		// 
		private EnumDevicesCallback _deviceCallback;
		// asynchronous end routine called aftwer completion the async call
		private AsyncCallback _asyncCallback;

		// native delegate for node info callback
		private GatewayClientDll.NodeInfoCallback _nativeNodeInfoCallback;

		// native delegate for node info callback
		private GatewayClientDll.NodeInfoCallback2 _nativeNodeInfoCallback2;

		// native delegate for node info callback
		private GatewayClientDll.NodeInfoCallback3 _nativeNodeInfoCallback3;


		/// <summary>
		/// Constructor
		/// </summary>
		internal EnumDevicesAsyncResult(Object state, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback)
		{
			_state = state;
			_deviceCallback = deviceCallback;
			_asyncCallback = asyncCallback;
		}

		#region IAsyncResult Members
		public object AsyncState
		{
			get { return _state; }
		}

		public WaitHandle AsyncWaitHandle
		{
			get
			{
				lock (this)
				{
					if (_waitHandle == null)
					{
						_waitHandle = new ManualResetEvent(IsCompleted);
					}
					return _waitHandle;
				}
			}
		}

		public Boolean CompletedSynchronously
		{
			get
			{
				lock (this)
				{
					return _bCompletedSynchronously;
				}
			}
			set
			{
				lock (this)
				{
					_bCompletedSynchronously = value;
				}
			}
		}

		public bool IsCompleted
		{
			get
			{
				lock (this)
				{
					return _bComplete;
				}
			}
			set
			{
				lock (this)
				{
					_bComplete = value;
				}
			}
		}

		#endregion


		/// <summary>
		/// Gets the Device callback.
		/// </summary>
		/// <value>The Device callback.</value>
		internal EnumDevicesCallback DeviceCallback
		{
			get { return _deviceCallback; }
		}

		internal AsyncCallback AsyncCallback
		{
			get { return _asyncCallback; }
		}

		/// <summary>
		/// Native delegate object
		/// </summary>
		internal GatewayClientDll.NodeInfoCallback NativeNodeInfoCallback
		{
			get { return _nativeNodeInfoCallback; }
			set { _nativeNodeInfoCallback = value; }
		}

		/// <summary>
		/// Native delegate object
		/// </summary>
		internal GatewayClientDll.NodeInfoCallback2 NativeNodeInfoCallback2
		{
			get { return _nativeNodeInfoCallback2; }
			set { _nativeNodeInfoCallback2 = value; }
		}

		/// <summary>
		/// Native delegate object
		/// </summary>
		internal GatewayClientDll.NodeInfoCallback3 NativeNodeInfoCallback3
		{
			get { return _nativeNodeInfoCallback3; }
			set { _nativeNodeInfoCallback3 = value; }
		}

		/// <summary>
		/// set wait handle if it is required
		/// </summary>
		internal void SetWaitHandle()
		{
			lock (this)
			{
				if (_waitHandle != null)
				{
					_waitHandle.Set();
				}
			}
		}

		/// <summary>
		/// check if wait handle is valid
		/// </summary>
		internal bool HasWaitHandle
		{
			get { lock (this) { return _waitHandle != null; } }
		}
	}
}
