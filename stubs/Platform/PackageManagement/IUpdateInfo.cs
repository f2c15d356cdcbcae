// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IUpdateInfo
    {
        object UpdateType { get; }

        string Version { get; }

        string Info { get; }

        string UpdateURL { get; }
    }
}
