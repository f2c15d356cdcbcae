// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public delegate void AfterApplicationDownload2EventHandler(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e);
}
