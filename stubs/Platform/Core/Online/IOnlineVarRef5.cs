// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineVarRef5 : IOnlineVarRef4
    {
        bool FlowControl { get; }

        bool Reached { get; }

        string WatchListExpression { get; set; }
    }
}
