// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineCancelEventArgs2
    {
        public OnlineCancelEventArgs2(Guid onlapplobjectguid, IMonitoringExpression[] arg1)
        {
        }
        public object Exception { get; set; }
    }
}
