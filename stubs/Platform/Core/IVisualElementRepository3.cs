// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IVisualElementRepository3 : IVisualElementRepository2
    {
        void UninstallExtensionFromPackage(string stRepository, string stCompany, string stExtension, string stVersion);

        void InstallExtensionFromPackage(string stRepository, string stCompany, string stExtension, string stVersion, string stExtractedLocalPath);

        string GetExtensionDirectory(string stRepository, string stCompany, string stExtension, string stVersion);
    }
}
