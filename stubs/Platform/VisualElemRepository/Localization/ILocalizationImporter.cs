// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    public interface ILocalizationImporter
    {
        bool Import(IMessageConsumer singleton, IRepositorySource src, IVisualizationProfile profile, string stPath);
    }
}
