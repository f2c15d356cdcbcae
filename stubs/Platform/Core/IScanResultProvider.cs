// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IScanResultProvider
    {
        System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.ScannerDeviceItem> ReadResult(System.Collections.Generic.List<PELTELOR.ElreVia.DeviceObject.IScanConnector> connectors);
    }
}
