// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ProjectClosingEventArgs : EventArgs
    {
        public ProjectClosingEventArgs(int nProjectHandle)
        {
            ProjectHandle = nProjectHandle;
        }

        public int ProjectHandle { get; private set; }

        public Exception Exception { get; private set; }

        public void Cancel(Exception ex)
        {
            Exception = ex ?? new CancelledByUserException();
        }
    }
}
