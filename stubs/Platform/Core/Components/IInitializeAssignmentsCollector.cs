// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInitializeAssignmentsCollector
    {
        IAssignment[] InitializeAssignments { get; }

        void Initialize(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree tnt);
    }
}
