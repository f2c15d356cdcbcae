// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceCatalogueFactory2 : IDeviceCatalogueFactory
    {
        bool Match(IMetaObjectStub mos, IDeviceDescription device, IRepositorySource source, ref bool bSkipDevice, AddDeviceContext addDeviceContext);
    }
}
