// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication20 : IOnlineApplication19
    {
        event EventHandler<OnlineCancelEventArgs2> BeforeForceVariables;

        event EventHandler<OnlineCancelEventArgs2> BeforeWriteVariables;
    }
}
