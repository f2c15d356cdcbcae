// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum MonitoringTags
    {
        ForceableBitAddress,
        AbsoluteAddress,
        Error,
        VariableResult,
        ArrayElementAccess,
        OffsetMemberVarAlias,
        PropertyAddressRefCall,
        PropertyAddress,
        ExtPropertyAddress,
        ExtPropertyFrameRefCall,
        ExtPropertyFrame
    }
}
