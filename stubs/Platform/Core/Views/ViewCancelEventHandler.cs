// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Views
{
    public delegate void ViewCancelEventHandler(object sender, ViewCancelEventArgs e);
}
