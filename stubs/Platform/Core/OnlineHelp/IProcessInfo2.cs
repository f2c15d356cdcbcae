// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public interface IProcessInfo2 : PELTELOR.ElreVia.PackageManagement.IProcessInfo
    {
    }
}
