// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface IScanResultProvider
    {
        List<ScannerDeviceItem> ReadResult(List<IScanConnector> connectors);
    }
}
