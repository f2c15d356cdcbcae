// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core
{
    public class ConsistencyCheckResultSeverity
    {
        public static Severity Feedback { get; set; }
    }
}
