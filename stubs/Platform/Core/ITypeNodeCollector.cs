// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITypeNodeCollector
    {
        void CollectAssignments(PELTELOR.ElreVia.VisualElem.ITypeNode templateNode, object topLevelPosition, ref PELTELOR.ElreVia.Core.Components.IAssignment[] initAssignments, ref PELTELOR.ElreVia.Core.IUpdateAssignment[] updAssignments);
    }
}
