// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SafetyConnectionSMP
    {
        public SafetyConnectionSMP()
        {
        }
        public PELTELOR.ElreVia.Core.SafetySMPSession AcyclicIn { get; set; }

        public PELTELOR.ElreVia.Core.SafetySMPSession AcyclicOut { get; set; }

        public PELTELOR.ElreVia.Core.SafetySMPSession CyclicOut { get; set; }

        public PELTELOR.ElreVia.Core.SafetySMPSession CyclicIn { get; set; }

        public uint uiIecModId { get; set; }
    }
}
