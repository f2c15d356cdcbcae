// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IArchiveVersionInfo
    {
        System.Version GetTargetVersion(object arg0);
    }
}
