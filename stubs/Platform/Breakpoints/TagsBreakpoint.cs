// Stand-in for the platform's tag ids of TagsBreakpoint (ids of complex tags, which hold subtags, have bit 0x80 set).
namespace PELTELOR.ElreVia.Breakpoints
{
    public enum TagsBreakpoint : ushort
    {
        Selector = 0x81,
        SessionID = 0x01,
        BPDataAddress = 0x02,
        BPAddress = 0x03,
        Status = 0x04,
        CheckCRC = 0x05,
        CRC = 0x06,
        DataBase = 0x07
    }
}
