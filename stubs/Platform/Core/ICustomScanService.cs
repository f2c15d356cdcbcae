// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICustomScanService
    {
        void Disconnect();

        System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.IScanConnector> ParseScanResult(PELTELOR.ElreVia.Core.Online.IServiceReader svcReader);

        PELTELOR.ElreVia.Core.Online.IServiceReader OpenScanService(int arg0);

        bool Connect(PELTELOR.ElreVia.DeviceObject.IDeviceObject master);
    }
}
