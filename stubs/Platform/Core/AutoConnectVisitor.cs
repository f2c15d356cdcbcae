// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AutoConnectVisitor
    {
        public AutoConnectVisitor(PELTELOR.ElreVia.CFCEditor.ICFCViewModel arg0)
        {
        }
        public PELTELOR.ElreVia.CFCObject.ICFCConnection[] AutoConnections { get; set; }
    }
}
