// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core
{
    public delegate void OnForcingVariablesEventHandler(object sender, OnlineEventArgs e);
}
