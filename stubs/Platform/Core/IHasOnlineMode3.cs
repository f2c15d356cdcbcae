// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.Core
{
    public interface IHasOnlineMode3 : IHasOnlineMode2
    {
    }
}
