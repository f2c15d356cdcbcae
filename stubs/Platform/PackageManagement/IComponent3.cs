// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IComponent3 : IComponent2
    {
    }
}
