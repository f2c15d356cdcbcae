// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public interface ITargetDirectoryDefinition2 : PELTELOR.ElreVia.PackageManagement.ITargetDirectoryDefinition
    {
    }
}
