// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core
{
    public interface ICustomScanService : System.IDisposable
    {
        void Disconnect();

        List<IScanConnector> ParseScanResult(IServiceReader svcReader);

        IServiceReader OpenScanService(int serviceGroup);

        bool Connect(IDeviceObject master);
    }
}
