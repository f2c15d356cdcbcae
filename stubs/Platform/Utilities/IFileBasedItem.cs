// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IFileBasedItem
    {
        PELTELOR.ElreVia.PackageManagement.IPath Path { get; }
    }
}
