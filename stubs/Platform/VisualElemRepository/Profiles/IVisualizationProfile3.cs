// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfile3 : PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile2
    {
        PELTELOR.ElreVia.VisualElemRepository.Profiles.IProfileInfo2 ProfileInfo2 { get; }

        string Name { get; }

        bool IsInterfaceVersionCompatible(PELTELOR.ElreVia.VisualElemRepository.IVisualizationExtension extLoc);
    }
}
