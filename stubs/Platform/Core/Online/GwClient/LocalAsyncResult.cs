// Stand-in helper of the local gateway: the result of an operation that the in-process gateway
// finished at once. It completes synchronously, so the caller ends it itself and the callback is not
// called.
using System;
using System.Threading;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class LocalAsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent _waitHandle = new ManualResetEvent(true);

        public LocalAsyncResult(object state, object result, Exception exception)
        {
            AsyncState = state;
            Result = result;
            Exception = exception;
        }

        public object AsyncState { get; private set; }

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

        public object Result { get; private set; }

        public Exception Exception { get; private set; }

        /// <summary>The result of the operation, or its exception thrown.</summary>
        public object End()
        {
            if (Exception != null)
                throw Exception;
            return Result;
        }
    }
}
