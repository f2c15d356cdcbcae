// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Breakpoints
{
    public enum TagsBreakpoint
    {
        Selector,
        SessionID,
        BPDataAddress,
        BPAddress,
        Status,
        CheckCRC,
        CRC,
        DataBase
    }
}
