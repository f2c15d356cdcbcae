// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceCatalogueFactory2 : PELTELOR.ElreVia.Core.IDeviceCatalogueFactory
    {
        bool Match(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos, PELTELOR.ElreVia.DeviceObject.IDeviceDescription device, object source, ref bool bSkipDevice, PELTELOR.ElreVia.Core.Device.AddDeviceContext addDeviceContext);
    }
}
