// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject4 : PELTELOR.ElreVia.DeviceObject.IDeviceObject3
    {
        bool SimulationMode { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.Core.ICommunicationSettings CommunicationSettings { get; }
    }
}
