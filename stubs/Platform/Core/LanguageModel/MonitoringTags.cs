// Stand-in for the platform's tag ids of MonitoringTags (ids of complex tags, which hold subtags, have bit 0x80 set).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum MonitoringTags : ushort
    {
        ForceableBitAddress = 0x01,
        AbsoluteAddress = 0x02,
        Error = 0x03,
        VariableResult = 0x04,
        ArrayElementAccess = 0x81,
        OffsetMemberVarAlias = 0x05,
        PropertyAddressRefCall = 0x06,
        PropertyAddress = 0x07,
        ExtPropertyAddress = 0x82,
        ExtPropertyFrameRefCall = 0x08,
        ExtPropertyFrame = 0x09
    }
}
