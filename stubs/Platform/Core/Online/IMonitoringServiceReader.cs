// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IMonitoringServiceReader
    {
        MonitoringErrorCode ErrorCode { get; }

        IEnumerable<MonitoringReadResult> GetValues(IServiceReader reader);

        int GetResultValueSize(IAddressInfo ai);
    }
}
