// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDiagramCollection : IEnumerable<ITraceDiagram>
    {
        int Count { get; }

        ITraceDiagram this[int iDiag] { get; }
    }
}
