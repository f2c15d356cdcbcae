// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElementRepository6 : IVisualElementRepository5
    {
        void UninstallElementFromExtension(IRepositorySource source, IVisualizationProfile3 baseProfileOfVisuExtension, IVisualizationExtension extension, IVisualElementIdentification idElem);
    }
}
