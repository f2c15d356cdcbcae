// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core
{
    public class GfxEdLineCell
    {
        public GfxEdLineCell(ICFCRoutingImplementationObject arg0, ICFCRoutingPath routingPath, int arg2, int y, int x, int y5)
        {
        }
    }
}
