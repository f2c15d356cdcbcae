// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IInitializeAssignmentsCollector
    {
        PELTELOR.ElreVia.Core.Components.IAssignment[] InitializeAssignments { get; }

        void Initialize(PELTELOR.ElreVia.VisuGenerated.IVisualisationFactoryCreateArguments createArguments, PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt);
    }
}
