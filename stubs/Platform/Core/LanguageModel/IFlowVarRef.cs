// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IFlowVarRef
    {
        PELTELOR.ElreVia.Core.LanguageModel.IAddressInfo AddressInfo { get; }

        bool Reached { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.IWatchExpression WatchExpression { get; }

        bool ReadAccess { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint Breakpoint { get; }
    }
}
