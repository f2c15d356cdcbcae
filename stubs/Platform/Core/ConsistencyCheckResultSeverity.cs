// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.Core
{
    public class ConsistencyCheckResultSeverity
    {
        /// <summary>The least severe finding that refuses an input action (114's factories).</summary>
        public const Severity Feedback = Severity.Error;
    }
}
