// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IDeviceObject15 : PELTELOR.ElreVia.DeviceObject.IDeviceObject14
    {
        bool UseDeviceApplicationStructure { get; set; }

        bool AllowSymbolicVarAccessInSyncWithIecCycle { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }
    }
}
