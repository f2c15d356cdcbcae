// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public class AlarmClassObject
    {
        public uint InternalID { get; set; }

        public AcknowledgeMethod AcknowledgeMethod { get; set; }
    }
}
