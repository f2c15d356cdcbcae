// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    public interface IVisualizationProfile2 : IVisualizationProfile
    {
        IRepositoryProfile RepositoryProfile { get; }
    }
}
