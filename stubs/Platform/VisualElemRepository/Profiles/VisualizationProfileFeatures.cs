// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public enum VisualizationProfileFeatures
    {
        AlignmentBaseObjects,
        DynamicPropertyFunction,
        OfflinePainting
    }
}
