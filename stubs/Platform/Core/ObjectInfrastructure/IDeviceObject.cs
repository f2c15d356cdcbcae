// Stand-in for the platform: the device kind of the object infrastructure, an object of a project
// that a resource (the device object of older projects) is.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.ObjectInfrastructure
{
    public interface IDeviceObject : IObject
    {
    }
}
