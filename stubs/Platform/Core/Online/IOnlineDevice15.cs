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

        bool IsConnected { get; }

        void SharedDisconnect(object owner);

        void SharedConnect(object owner);

        IList<byte> CreateMonitoring2ReadByteCode2(IAddressInfo ai, out uint uiSize, out string stErrMsg);

        bool HasProperty(TargetProperties tarp);

        byte[] CreateReadMonitoringService2(IAddressInfo ai, int arg1, out string stErrorMsg);

        IDeviceTraceManager CreateTraceManager(ITraceObjectFactory traceObjectFactory);
    }
}
