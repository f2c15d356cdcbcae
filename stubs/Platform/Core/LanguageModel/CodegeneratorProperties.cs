// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum CodegeneratorProperties
    {
        RealStackAddresses,
        Code_supports_CDECL_call,
        OldRetainMemoryHandling,
        DirectCallBackend,
        InstancePointerReused,
        DestIsSecondOperand,
        cgNeedsTimer,
        CgpIsStackDisplacementReverse
    }
}
