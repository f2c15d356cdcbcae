// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IConnector5 : PELTELOR.ElreVia.Utilities.IConnector4
    {
        PELTELOR.ElreVia.DeviceObject.IIoModuleIterator CreateModuleIterator();
    }
}
