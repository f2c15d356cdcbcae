// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
    public class OnlineState
    {
        public static OnlineState DontKnow { get; set; }

        public static OnlineState Online { get; set; }

        public static OnlineState Offline { get; set; }

        public OnlineState()
        {
        }
        public Guid OnlineApplication { get; set; }

        public string InstancePath { get; set; }
    }
}
