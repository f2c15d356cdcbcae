// Stand-in for the platform (declared from what its callers use): the online state of an editor, a value
// (the application it is logged in to, the instance it monitors).
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
    public struct OnlineState
    {
        public static OnlineState DontKnow { get; set; }

        public static OnlineState Online { get; set; }

        public static OnlineState Offline { get; set; }

        public Guid OnlineApplication;

        public string InstancePath;
    }
}
