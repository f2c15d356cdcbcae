// Stand-in for the platform's package interfaces: whether there is an update of a package.
namespace PELTELOR.ElreVia.PackageManagement
{
    public enum UpdateType
    {
        NoUpdateAvailable,
        NoUpdate = NoUpdateAvailable,
        UpdateAvailable,
        FreeUpdateAvailable
    }
}
