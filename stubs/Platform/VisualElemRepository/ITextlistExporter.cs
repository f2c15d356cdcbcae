// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface ITextlistExporter
    {
        bool Export(PELTELOR.ElreVia.VisualElemRepository.Localization.IMessageConsumer singleton, PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile profile, string stPath, bool arg3, string stDefaultLanguage);
    }
}
