// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface ITypeNodeCollector
    {
        void CollectAssignments(ITypeNode templateNode, object topLevelPosition, ref IAssignment[] initAssignments, ref IUpdateAssignment[] updAssignments);
    }
}
