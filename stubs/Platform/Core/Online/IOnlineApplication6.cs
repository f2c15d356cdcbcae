// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication6 : PELTELOR.ElreVia.Core.Online.IOnlineApplication5
    {
        event PELTELOR.ElreVia.Core.OnWritingVariablesEventHandler OnWritingVariables;

        event PELTELOR.ElreVia.Core.OnForcingVariablesEventHandler OnForcingVariables;
    }
}
