// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICFCLineSegment
    {
        IEndPoint EndPoint { get; }

        IStartPoint StartPoint { get; }

        Orientation Orientation { get; }

        IEnumerable<ICFCRoutingConnection> ExistingConnections { get; set; }
    }
}
