// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfileManager4 : PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager3
    {
        void AddNecessaryLibrariesFromNewestProfile(int nProjectHandle, System.Guid empty);
    }
}
