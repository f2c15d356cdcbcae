// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Utilities
{
    public delegate void BeforeApplicationLoginEventHandler(object sender, OnlineCancelEventArgs e);
}
