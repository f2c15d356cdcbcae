// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IFlowVarRef
    {
        IAddressInfo AddressInfo { get; }

        bool Reached { get; set; }

        IWatchExpression WatchExpression { get; }

        bool ReadAccess { get; }

        IBreakpoint Breakpoint { get; }
    }
}
