// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface ICommandInsertionPosition
    {
        PELTELOR.ElreVia.PackageManagement.Where Where { get; set; }

        System.Guid CommandGuid { get; }
    }
}
