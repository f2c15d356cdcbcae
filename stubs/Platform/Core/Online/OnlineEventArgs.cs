// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    public class OnlineEventArgs : EventArgs
    {
        public OnlineEventArgs()
        {
        }

        public OnlineEventArgs(Guid applicationGuid)
        {
            GuidObject = applicationGuid;
        }

        public Guid GuidObject { get; set; }
    }
}
