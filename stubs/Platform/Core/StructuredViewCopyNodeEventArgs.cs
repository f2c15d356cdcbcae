// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class StructuredViewCopyNodeEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.Objects.ISVNode SVNode { get; set; }
    }
}
