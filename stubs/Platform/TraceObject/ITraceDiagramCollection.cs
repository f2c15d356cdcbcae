// Stand-in for the platform's trace object interfaces: the diagrams of a trace record, in their
// order, and how the diagrams relate to the variables; CreateDiagram makes a diagram (not yet added).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDiagramCollection : IList<ITraceDiagram>
    {
        DiagramCompatibilityOption CompatibilityOption { get; set; }

        ITraceDiagram CreateDiagram();
    }
}
