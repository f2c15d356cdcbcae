// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Breakpoints
{
    public delegate void BPEventHandler(object sender, BPEventArgs e);
}
