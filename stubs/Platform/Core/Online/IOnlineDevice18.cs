// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice18 : IOnlineDevice17
    {
        event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables;
    }
}
