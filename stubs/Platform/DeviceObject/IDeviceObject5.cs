// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject5 : PELTELOR.ElreVia.DeviceObject.IDeviceObject4
    {
        PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentificationNoSimulation { get; }

        object DeviceInfo { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }
    }
}
