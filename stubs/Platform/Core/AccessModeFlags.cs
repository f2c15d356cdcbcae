// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public enum AccessModeFlags
    {
        Write,
        BitSet,
        BitReset,
        Read,
        AddressToStack,
        Set,
        Reset,
        SysMemBaseIsSP,
        Address,
        Local_Frame
    }
}
