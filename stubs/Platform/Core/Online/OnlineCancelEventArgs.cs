// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineCancelEventArgs : EventArgs
    {
        public OnlineCancelEventArgs(Guid applicationGuid)
        {
        }
        public Exception Exception { get; set; }

        public Guid ObjectGuid { get; set; }

        public void Cancel(object arg0)
        {
            throw new NotImplementedException();
        }
    }
}
