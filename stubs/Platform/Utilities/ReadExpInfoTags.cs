// Stand-in for the platform's tag ids of ReadExpInfoTags (ids of complex tags, which hold subtags, have bit 0x80 set).
namespace PELTELOR.ElreVia.Utilities
{
    public enum ReadExpInfoTags : ushort
    {
        ExpId = 0x01,
        AddrInfoBytes = 0x02,
        ExpValueType = 0x03,
        AddrInfoLength = 0x04,
        AddrInfoData = 0x05
    }
}
