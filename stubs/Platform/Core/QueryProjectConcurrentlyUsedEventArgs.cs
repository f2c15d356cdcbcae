// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class QueryProjectConcurrentlyUsedEventArgs : EventArgs
    {
        public object MachineName { get; set; }

        public object UserName { get; set; }

        public void CancelOpen()
        {
            throw new NotImplementedException();
        }

        public void ContinueOpen()
        {
            throw new NotImplementedException();
        }
    }
}
