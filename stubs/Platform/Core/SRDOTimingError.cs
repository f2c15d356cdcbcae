// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SRDOTimingError
    {
        public PELTELOR.ElreVia.Core.ISRDO SRDO { get; set; }
    }
}
