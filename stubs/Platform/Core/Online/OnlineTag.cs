// Stand-in for the platform's tag ids of OnlineTag (ids of complex tags, which hold subtags, have bit 0x80 set).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum OnlineTag : ushort
    {
        otFlowControl = 0x01,
        otStatus = 0x02,
        otData = 0x81,
        otClient = 0x03,
        otData2 = 0x82,
        otDataPrepend = 0x04,
        otDataF1 = 0x05,
        otDataF2 = 0x06,
        otDataF3 = 0x07,
        otControlResult = 0x08,
        otData3 = 0x83
    }
}
