// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IPathBasedItem
    {
        IPath Path { get; set; }

        event PathChangedEventHandler PathChanged;
    }
}
