// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElementRepository4 : PELTELOR.ElreVia.Core.IVisualElementRepository3
    {
        PELTELOR.ElreVia.Core.IRepositorySourceCollection Sources { get; }

        string CreatePublicElementInterface(PELTELOR.ElreVia.VisualElemRepository.IRepositorySource repository, string stProfile, string stPrevProfile);

        PELTELOR.ElreVia.Core.CheckPublicElementInterfaceResult CheckPublicElementInterface(PELTELOR.ElreVia.VisualElemRepository.IRepositorySource repository, string stProfile, string stPrevProfile);

        void EndUpdate();

        void BeginUpdate();

        void InstallElementInExtension(PELTELOR.ElreVia.VisualElemRepository.IRepositorySource repository, string stProfileNameToLink, string stCompany, string stExtension, string stVersion, string stLibrary, string stMainLibrary, string stElementPouName);

        void UninstallElement(PELTELOR.ElreVia.VisualElemRepository.IRepositorySource repository, PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile profile, PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification identification);

        void InstallElement(PELTELOR.ElreVia.VisualElemRepository.IRepositorySource result, string stProfile, string stLibrary, string stMainLibrary, string elem);
    }
}
