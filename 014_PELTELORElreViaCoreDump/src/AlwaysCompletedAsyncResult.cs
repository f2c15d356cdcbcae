using System;
using System.Threading;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>
    /// Really dumb IAsyncResult that always returns IsCompleted/CompletedSynchronously as true 
    /// and nothing for the other things
    /// </summary>
    internal class AlwaysCompletedAsyncResult : IAsyncResult
    {

        #region IAsyncResult Members

        /// <summary>
        /// Null when built with the parameterless constructor.
        /// </summary>
        object _state;
        public AlwaysCompletedAsyncResult()
        { }
        public AlwaysCompletedAsyncResult(object state)
        {
            _state = state;
        }

        public object AsyncState
        {
            get { return _state; }
        }

        /// <summary>
        /// Returns null, so callers must not wait on this handle; they should check IsCompleted,
        /// which is always true.
        /// </summary>
        public WaitHandle AsyncWaitHandle
        {
            get { return null; }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }

        #endregion
    }
}
