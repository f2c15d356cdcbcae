// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public enum DiagramCompatibilityOption
    {
        CompatibilitySCT,
        CompatibilityNone,
        DoDiagramsMatchVariables,
        Default,
        OwnDiagram,
        FirstDiagram,
        AllDiagrams
    }
}
