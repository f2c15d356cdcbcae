// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDeviceCatalogueFactory
    {
        bool Match(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos, PELTELOR.ElreVia.DeviceObject.IDeviceDescription devdesc, object source, out bool bDoNotShowDevice);
    }
}
