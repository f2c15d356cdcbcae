// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfile3 : IVisualizationProfile2
    {
        IProfileInfo2 ProfileInfo2 { get; }

        bool IsInterfaceVersionCompatible(IVisualizationExtension extLoc);
    }
}
