// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElementRepository6 : PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository5
    {
        void UninstallElementFromExtension(PELTELOR.ElreVia.VisualElemRepository.IRepositorySource arg0, PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile3 baseProfileOfVisuExtension, PELTELOR.ElreVia.VisualElemRepository.IVisualizationExtension extension, PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification idElem);
    }
}
