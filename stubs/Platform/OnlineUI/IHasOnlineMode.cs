// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.OnlineUI
{
    public interface IHasOnlineMode
    {
        OnlineState OnlineState { get; set; }
    }
}
