// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject3 : PELTELOR.ElreVia.DeviceObject.IDeviceObject2
    {
        bool Disable { get; }

        PELTELOR.ElreVia.Core.ICommunicationSettings CommunicationSettings { get; }

        PELTELOR.ElreVia.DeviceObject.IIoModuleIterator CreateModuleIterator();
    }
}
