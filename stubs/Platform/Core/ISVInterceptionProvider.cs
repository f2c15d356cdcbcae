// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Lets listeners adjust or refuse the nodes of a structured view being pasted or removed.</summary>
    public interface ISVInterceptionProvider
    {
        event SVNodesPastingInterceptionHandler SVNodesPastingInterception;

        event EventHandler<SVNodesRemovingEventArgs> SVNodesRemovingInterception;

        void RaiseNodesPasting(IStructuredView structuredView, SVNodesPastingEventArgs e);
    }
}
