// Stand-in helper of the local gateway: the result of an operation of the in-process gateway. One
// that it finished at once completes synchronously, so the caller ends it itself and the callback is
// not called; one that runs on (an enumeration) completes later and then calls the callback.
using System;
using System.Threading;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class LocalAsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent _waitHandle = new ManualResetEvent(true);
        private readonly AsyncCallback _callback;
        private bool _bCompleted = true;

        public LocalAsyncResult(object state, object result, Exception exception)
        {
            AsyncState = state;
            Result = result;
            Exception = exception;
        }

        /// <summary>A result that is pending until Complete.</summary>
        public LocalAsyncResult(object state, AsyncCallback callback)
        {
            AsyncState = state;
            _callback = callback;
            _bCompleted = false;
            CompletedSynchronously = false;
            _waitHandle.Reset();
        }

        /// <summary>Completes a pending result and calls its callback.</summary>
        public void Complete(Exception exception)
        {
            Exception = exception;
            _bCompleted = true;
            _waitHandle.Set();
            if (_callback != null)
                _callback(this);
        }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return _waitHandle; }
        }

        public bool CompletedSynchronously { get; private set; } = true;

        public bool IsCompleted
        {
            get { return _bCompleted; }
        }

        public object Result { get; private set; }

        public Exception Exception { get; private set; }

        /// <summary>The result of the operation, or its exception thrown.</summary>
        public object End()
        {
            _waitHandle.WaitOne();
            if (Exception != null)
                throw Exception;
            return Result;
        }
    }
}
