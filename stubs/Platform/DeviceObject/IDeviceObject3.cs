// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject3 : IDeviceObject2
    {

        IIoModuleIterator CreateModuleIterator();
    }
}
