// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Breakpoints
{
    public class BPEventArgs : System.EventArgs
    {
        public BPEventArgs(PELTELOR.ElreVia.Core.Objects.GenericObject2 bp)
        {
        }
        public PELTELOR.ElreVia.Breakpoints.IBP Breakpoint { get; set; }
    }
}
