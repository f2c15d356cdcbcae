// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDeviceObject12 : PELTELOR.ElreVia.Utilities.IDeviceObject11
    {
        void UpdateScanInformation(PELTELOR.ElreVia.DeviceObject.IScanInformation scaninfo);
    }
}
