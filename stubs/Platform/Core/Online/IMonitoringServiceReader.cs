// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IMonitoringServiceReader
    {
        PELTELOR.ElreVia.Core.Online.MonitoringErrorCode ErrorCode { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Online.MonitoringReadResult> GetValues(PELTELOR.ElreVia.Core.Online.IServiceReader reader);

        int GetResultValueSize(PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo ai);
    }
}
