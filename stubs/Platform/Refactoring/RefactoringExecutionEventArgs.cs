// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public class RefactoringExecutionEventArgs : EventArgs
    {
        public int DestinationProject { get; set; }

        /// <summary>The object whose part of the refactoring failed, and why; null while none failed.</summary>
        public Exception Failure { get; private set; }

        public Guid FailedObjectGuid { get; private set; }

        public void MarkAsFailure(Guid objectGuid, Exception e)
        {
            FailedObjectGuid = objectGuid;
            Failure = e;
        }
    }
}
