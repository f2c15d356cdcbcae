// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.OnlineUI
{
    public class OnlineState
    {
        public static PELTELOR.ElreVia.OnlineUI.OnlineState DontKnow { get; set; }

        public static PELTELOR.ElreVia.OnlineUI.OnlineState Online { get; set; }

        public static PELTELOR.ElreVia.OnlineUI.OnlineState Offline { get; set; }

        public OnlineState()
        {
        }
        public System.Guid OnlineApplication { get; set; }

        public string InstancePath { get; set; }
    }
}
