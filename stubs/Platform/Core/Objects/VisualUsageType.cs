// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public enum VisualUsageType
    {
        HiddenVisu,
        NumAlphaField,
        TargetVisualization,
        TempTargetVisualization,
        Defined,
        VisualizationElement
    }
}
