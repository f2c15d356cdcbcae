// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public delegate void DtmStateChangedEventHandler(object sender, FdtEventArgs e);
}
