// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IRepositoryProfile
    {
        PELTELOR.ElreVia.VisualElemRepository.IRepositoryContent2 Content { get; }

        PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile Profile { get; }
    }
}
