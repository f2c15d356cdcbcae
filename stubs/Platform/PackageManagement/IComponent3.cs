// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IComponent3 : PELTELOR.ElreVia.Core.Components.IComponent2
    {
    }
}
