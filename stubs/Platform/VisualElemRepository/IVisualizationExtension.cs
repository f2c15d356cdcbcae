// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface IVisualizationExtension : IVisualizationProfile
    {
        string Version { get; }

        string Company { get; }

        string DisplayName { get; }

        string ProfilePathToLink { get; set; }

        IRepositoryProfile RepositoryProfile { get; }
    }
}
