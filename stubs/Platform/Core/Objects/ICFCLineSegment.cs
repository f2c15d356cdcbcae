// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICFCLineSegment
    {
        PELTELOR.ElreVia.Core.Objects.IEndPoint EndPoint { get; }

        PELTELOR.ElreVia.Core.Objects.IStartPoint StartPoint { get; }

        PELTELOR.ElreVia.CFCObject.Orientation Orientation { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.ICFCRoutingConnection> ExistingConnections { get; set; }
    }
}
