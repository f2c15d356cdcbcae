// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    public class CompilerVersionChangingEventArgs : EventArgs
    {
        public Version PreviousCompilerVersion { get; set; }

        public Version NewCompilerVersion { get; set; }

        /// <summary>Cancels the change: the one who changes the version gets this exception.</summary>
        public void Cancel(Exception reason)
        {
            CancelReason = reason;
        }

        public Exception CancelReason { get; private set; }
    }
}
