// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository.Localization;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public interface ITextlistExporter
    {
        bool Export(IMessageConsumer singleton, IVisualizationProfile profile, string stPath, bool arg3, string stDefaultLanguage);
    }
}
