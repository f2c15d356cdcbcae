// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class SafetyConnectionSMP
    {
        public SafetyConnectionSMP()
        {
        }
        public SafetySMPSession AcyclicIn { get; set; }

        public SafetySMPSession AcyclicOut { get; set; }

        public SafetySMPSession CyclicOut { get; set; }

        public SafetySMPSession CyclicIn { get; set; }

        public uint uiIecModId { get; set; }
    }
}
