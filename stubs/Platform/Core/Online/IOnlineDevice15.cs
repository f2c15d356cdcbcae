// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice15 : IOnlineDevice14
    {
        long MonitoringIntervalTicks { get; }

        bool AreStatusAndMonitoringUpdatesSuspended { get; }

        IList<byte> CreateMonitoring2ReadByteCode2(IAddressInfo ai, out uint uiSize, out string stErrMsg);

        byte[] CreateReadMonitoringService2(IAddressInfo ai, int arg1, out string stErrorMsg);

        IDeviceTraceManager CreateTraceManager(ITraceObjectFactory traceObjectFactory);
    }
}
