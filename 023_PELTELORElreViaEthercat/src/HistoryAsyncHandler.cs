using System;
using System.Threading;

namespace PELTELOR.ElreVia.Ethercat {
    /// <summary>
    /// Summary description for HistoryAsyncHandler.
    /// </summary>
    public class HistoryAsyncHandler : IAsyncResult {
        /// <summary>
        /// Holds whatever the caller passes in, unchanged, so it can be handed back as the async
        /// state.
        /// </summary>
        private object _objectdata;

        /// <summary>
        /// default ctor
        /// </summary>
        public HistoryAsyncHandler(object data) {
            _objectdata = data;
        }

        #region IAsyncResult Members

        /// <summary>
        /// gets the async state of the connection async call
        /// </summary>
        /// <value>Returns the data passed to the constructor.</value>
        public object AsyncState {
            get {
                return _objectdata;
            }
        }

        /// <summary>
        /// gets the async wait handle
        /// </summary>
        /// <value>For this sample returns null.</value>
        public WaitHandle AsyncWaitHandle {
            // There is never a handle to wait on; callers must rely on IsCompleted instead.
            get {
                return null;
            }
        }

        /// <summary>
        /// was the call completed synchronously
        /// </summary>
        /// <value>For this sample returns true.</value>
        public Boolean CompletedSynchronously {
            // The operation always finishes before this object exists, so both completion flags
            // are constant true.
            get {
                return true;
            }
        }

        /// <summary>
        /// was the call completed
        /// </summary>
        /// <value>For this sample returns true.</value>
        public Boolean IsCompleted {
            get {
                return true;
            }
        }
        #endregion

    }
}
