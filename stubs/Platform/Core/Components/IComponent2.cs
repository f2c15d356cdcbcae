// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public interface IComponent2 : PELTELOR.ElreVia.PackageManagement.IComponent
    {
        PELTELOR.ElreVia.Core.OnlineHelp.IProfileSelectionList ProfileSelectionList { get; set; }
    }
}
