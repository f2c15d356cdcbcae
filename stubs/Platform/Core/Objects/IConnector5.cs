// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IConnector5 : IConnector4
    {
        IIoModuleIterator CreateModuleIterator();
    }
}
