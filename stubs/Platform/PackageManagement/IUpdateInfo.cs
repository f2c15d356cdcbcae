// Stand-in for the platform's package interfaces: an update of a package.
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IUpdateInfo
    {
        UpdateType UpdateType { get; }

        string Version { get; }

        string Info { get; }

        string UpdateURL { get; }
    }
}
