// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.Core
{
    public interface IBuilder7 : IBuilder6
    {
    }
}
