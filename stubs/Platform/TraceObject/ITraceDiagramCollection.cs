// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDiagramCollection : System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.TraceObject.ITraceDiagram>
    {
        int Count { get; }

        PELTELOR.ElreVia.TraceObject.ITraceDiagram this[int iDiag] { get; }
    }
}
