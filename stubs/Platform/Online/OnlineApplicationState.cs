// Stand-in for the platform (declared from what its callers use): the flags of an online
// application's operating state under the names its callers test them by.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Online
{
    public static class OnlineApplicationState
    {
        /// <summary>Flow control is switched on (the application traces the flow of its code).</summary>
        public const OperatingState FlowControlActive = OperatingState.FlowTraceActive;
    }
}
