// Stand-in for the platform's controls: the licence state a query found (-2 not available, -1 not
// required, 0 active, 1 inactive, 2 missing).
using System;
using System.ComponentModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class LicenseStateAsyncCompletedEventArgs : AsyncCompletedEventArgs
    {
        public LicenseStateAsyncCompletedEventArgs(int nResult, Exception error, bool bCancelled, object userState)
            : base(error, bCancelled, userState)
        {
            Result = nResult;
        }

        public int Result { get; private set; }
    }
}
