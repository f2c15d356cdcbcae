// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A listener may veto the coming change by Cancel; the exception is then thrown.</summary>
    public class ObjectCancelEventArgs : ObjectEventArgs
    {
        public ObjectCancelEventArgs(int nProjectHandle, Guid objectGuid)
            : base(nProjectHandle, objectGuid)
        {
        }

        public Exception Exception { get; private set; }

        public void Cancel(Exception ex)
        {
            Exception = ex ?? new OperationCanceledException();
        }
    }
}
