using System;
using System.Threading;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// The result of a connect to a gateway that failed before it began: completed at once, with
	/// the caller's state.
	/// </summary>
	internal class ConnectFailedAsyncRes : IAsyncResult
	{
		private readonly object _state;
		private readonly ManualResetEvent _waitHandle = new ManualResetEvent(true);

		public ConnectFailedAsyncRes(object state)
		{
			_state = state;
		}

		public object AsyncState
		{
			get { return _state; }
		}

		public WaitHandle AsyncWaitHandle
		{
			get { return _waitHandle; }
		}

		public bool CompletedSynchronously
		{
			get { return true; }
		}

		public bool IsCompleted
		{
			get { return true; }
		}
	}
}
