// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Device
{
    public interface IDeviceCategoryFilterFactory
    {
        bool Match(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos, System.Guid typeGuid, out bool bSkip, PELTELOR.ElreVia.Core.Device.AddDeviceContext addDeviceContext);
    }
}
