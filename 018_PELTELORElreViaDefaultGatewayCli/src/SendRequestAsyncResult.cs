using System;
using PELTELOR.ElreVia.Core.Online;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;


namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Async result for gateway calls.
	/// </summary>
#if WITH_COM
	[CLSCompliant(false)]
#endif
	internal class SendRequestAsyncResult : AbstractAsyncResult
	{
		/// <summary>
		/// Request
		/// </summary>
		internal PDU _pduRequest;

		/// <summary>
		/// Reply
		/// </summary>
		internal PDU _pduReply;


		/// <summary>
		/// ERROR_NO_ERROR or error code
		/// </summary>
		protected ERROR _result;

		/// <summary>
		/// request stream
		/// </summary>
		private NativeHeapOutStream _request;

		/// <summary>
		/// gets the reply to the request 
		/// </summary>
		private NativeHeapInStream _reply;


		/// <summary>
		/// Constructor
		/// </summary>
		internal SendRequestAsyncResult(object state, AsyncCallback callback, NativeHeapOutStream request, Int32 nCommBufferSize)
			: base(state, callback)
		{
			_request = request;
			Debug.Assert(_request != null);

			_pduRequest.data = request.Buffer;
			_pduRequest.nCount = (UInt32)request.Position;

			_pduReply.nCount = (UInt32)nCommBufferSize;
			_pduReply.data = Marshal.AllocHGlobal(nCommBufferSize);
		}

		/// <summary>
		/// Set the result and the completed state
		/// </summary>
		/// <param name="result"></param>
		internal void SetResult(ERROR result, bool bSynchrone)
		{
			lock (this)
			{
				_result = result;
				CompletedSynchronously = bSynchrone;
				IsCompleted = true;

				if (result == ERROR.ERROR_NO_ERROR)
				{
					_reply = new NativeHeapInStream(_pduReply.data, (Int32)_pduReply.nCount);
				}
				else
				{
					// free memory
					Marshal.FreeHGlobal(_pduReply.data);
				}

				_pduReply.data = IntPtr.Zero;
				_pduRequest.data = IntPtr.Zero;

				if (_request != null)
				{
					_request.Close();
				}
				_request = null;
			}
		}


		/// <summary>
		/// Gets the Result of the asynchronous send request operation.
		/// </summary>
		internal ERROR Result
		{
			get { return _result; }
		}


		/// <summary>
		/// Gets the Reply of the asynchronous send request operation.
		/// </summary>
		internal virtual Stream Reply
		{
			get
			{
				return _reply;
			}
		}
	}
}
