// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ILibraryLicenseInfo
    {
        string NoLicenseText { get; }

        string DetailsText { get; }

        bool CheckLicense();
    }
}
