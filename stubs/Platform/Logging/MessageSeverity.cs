// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Logging
{
    public class MessageSeverity
    {
        public const LoggerError SEVERITY_INFO = LoggerError.Ok;
    }
}
