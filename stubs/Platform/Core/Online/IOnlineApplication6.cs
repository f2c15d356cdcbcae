// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication6 : IOnlineApplication5
    {
        event OnWritingVariablesEventHandler OnWritingVariables;

        event OnForcingVariablesEventHandler OnForcingVariables;
    }
}
