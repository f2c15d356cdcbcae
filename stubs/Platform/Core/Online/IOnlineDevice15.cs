// Stand-in for the platform's IOnlineDevice interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice15 : IOnlineDevice14
    {
        long MonitoringIntervalTicks { get; }

        byte[] CreateReadMonitoringService2(PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo ai, int id, out string stErrorMsg);

        System.Collections.Generic.IList<byte> CreateMonitoring2ReadByteCode2(PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo ai, out uint uiByteSize, out string stErrorMsg);
    }
}
