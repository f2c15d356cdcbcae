// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum VarRefFlag
    {
        Unsupported,
        VarRefFlag_HasArguments,
        VarRefFlag_IsConstant,
        VarRefFlag_IsInterfaceMethodCall,
        VarRefFlag_IsPropertyCall,
        VarRefFlag_IsDirectCall,
        Constant,
        FakeVarRef,
        BreakpointVarRef,
        Persistent,
        VARREF_UNUSABLE,
        OnlineProblem,
        None,
        Invalid,
        MustEvaluateProperty,
        PropertyMonitoringActive,
        ImplicitMonitoringActive,
        Expression,
        Input,
        FirstReachedOnly,
        NORMAL_LOCATION
    }
}
