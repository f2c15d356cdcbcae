// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice15 : PELTELOR.ElreVia.Core.Online.IOnlineDevice14
    {
        long MonitoringIntervalTicks { get; }

        bool AreStatusAndMonitoringUpdatesSuspended { get; }

        bool IsConnected { get; }

        void SharedDisconnect(object owner);

        void SharedConnect(object owner);

        System.Collections.Generic.IList<byte> CreateMonitoring2ReadByteCode2(PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo ai, out uint uiSize, out string stErrMsg);

        bool HasProperty(PELTELOR.ElreVia.Core.TargetProperties tarp);

        byte[] CreateReadMonitoringService2(PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo ai, int arg1, out string stErrorMsg);

        PELTELOR.ElreVia.Core.Device.IDeviceTraceManager CreateTraceManager(PELTELOR.ElreVia.Core.ITraceObjectFactory traceObjectFactory);
    }
}
