// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualizationExtension : PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile
    {
        string Version { get; }

        string Name { get; }

        string Company { get; }

        string DisplayName { get; }

        string ProfilePathToLink { get; set; }

        PELTELOR.ElreVia.VisualElemRepository.Profiles.IRepositoryProfile RepositoryProfile { get; }
    }
}
