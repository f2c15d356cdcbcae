// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElementRepository4 : IVisualElementRepository3
    {
        IRepositorySourceCollection Sources { get; }

        string CreatePublicElementInterface(IRepositorySource repository, string stProfile, string stPrevProfile);

        CheckPublicElementInterfaceResult CheckPublicElementInterface(IRepositorySource repository, string stProfile, string stPrevProfile);

        void EndUpdate();

        void BeginUpdate();

        void InstallElementInExtension(IRepositorySource repository, string stProfileNameToLink, string stCompany, string stExtension, string stVersion, string stLibrary, string stMainLibrary, string stElementPouName);

        void UninstallElement(IRepositorySource repository, IVisualizationProfile profile, IVisualElementIdentification identification);

        void InstallElement(IRepositorySource result, string stProfile, string stLibrary, string stMainLibrary, string elem);
    }
}
