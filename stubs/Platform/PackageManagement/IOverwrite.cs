// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IOverwrite
    {
        PELTELOR.ElreVia.Core.OnlineHelp.OverwriteOption Option { get; }

        System.Version Version { get; }
    }
}
