using System;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// The pending execution of one service on a device: it holds the request, and after the
	/// channel answered, the reply stream or the exception. The callback is called once on a
	/// completion that came later; on one that completed synchronously the caller ends it itself.
	/// </summary>
	internal class ExecuteServiceAsyncResult : IAsyncResult
	{
		private readonly AsyncCallback _callback;
		private readonly ManualResetEvent _waitHandle = new ManualResetEvent(false);
		private bool _bCompleted;
		private bool _bCompletedSynchronously;

		internal ExecuteServiceAsyncResult(IServiceWriter service, AsyncCallback callback, object state)
		{
			Service = service;
			_callback = callback;
			AsyncState = state;
		}

		internal IServiceWriter Service { get; private set; }

		internal IAsyncResult ChannelAsyncResult { get; set; }

		internal Stream ReplyStream { get; set; }

		internal TargetByteOrder ByteOrder { get; set; }

		internal Exception Exception { get; private set; }

		public object AsyncState { get; private set; }

		public WaitHandle AsyncWaitHandle
		{
			get { return _waitHandle; }
		}

		public bool CompletedSynchronously
		{
			get { return _bCompletedSynchronously; }
		}

		public bool IsCompleted
		{
			get { return _bCompleted; }
		}

		internal void SetComplete(bool bCompletedSynchronously, Exception ex)
		{
			Exception = ex;
			_bCompletedSynchronously = bCompletedSynchronously;
			_bCompleted = true;
			_waitHandle.Set();
			// A call that completed synchronously is ended by its caller, which sees
			// CompletedSynchronously (as the callers of BeginExecuteService do).
			if (_callback != null && !bCompletedSynchronously)
				_callback(this);
		}
	}

	/// <summary>
	/// A reply as a seekable stream: the channel's stream is read to its end once, so the reply
	/// can be read again from the start.
	/// </summary>
	internal class SeekableInputStream : MemoryStream
	{
		internal SeekableInputStream(Stream reply)
			: base(ReadAll(reply), false)
		{
		}

		private static byte[] ReadAll(Stream reply)
		{
			if (reply == null)
				return new byte[0];
			MemoryStream copy = new MemoryStream();
			reply.CopyTo(copy);
			return copy.ToArray();
		}
	}
}
