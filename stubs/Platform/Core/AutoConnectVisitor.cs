// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core
{
    public class AutoConnectVisitor
    {
        public AutoConnectVisitor(ICFCViewModel arg0)
        {
        }
        public ICFCConnection[] AutoConnections { get; set; }
    }
}
