
/*
 * Holds the four SMP sessions of a safety connection, acyclic and cyclic in each direction,
 * together with an IEC module id.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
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
