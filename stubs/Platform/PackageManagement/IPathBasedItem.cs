// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPathBasedItem
    {
        PELTELOR.ElreVia.PackageManagement.IPath Path { get; set; }

        event PELTELOR.ElreVia.Core.OnlineHelp.PathChangedEventHandler PathChanged;
    }
}
