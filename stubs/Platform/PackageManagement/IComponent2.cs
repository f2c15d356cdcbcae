// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IComponent2 : IComponent
    {
        IProfileSelectionList ProfileSelectionList { get; set; }
    }
}
