// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineEventArgs2 : OnlineEventArgs
    {
        public OnlineEventArgs2(Guid applicationGuid, object allForcesReleased, string stFileName)
        {
        }
        public object Data { get; set; }

        public OnlineEventCause Cause { get; set; }
    }
}
