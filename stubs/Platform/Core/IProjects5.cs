// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IProjects5 : IProjects4
    {
        event EventHandler<QueryProjectConcurrentlyUsedEventArgs> QueryProjectConcurrentlyUsed;
    }
}
