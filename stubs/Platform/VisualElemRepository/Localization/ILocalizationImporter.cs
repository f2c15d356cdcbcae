// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository.Localization
{
    public interface ILocalizationImporter
    {
        bool Import(PELTELOR.ElreVia.VisualElemRepository.Localization.IMessageConsumer singleton, PELTELOR.ElreVia.VisualElemRepository.IRepositorySource src, PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile profile, string stPath);
    }
}
