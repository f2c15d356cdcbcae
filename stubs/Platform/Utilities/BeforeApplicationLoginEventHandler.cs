// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public delegate void BeforeApplicationLoginEventHandler(object sender, PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs e);
}
