// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public enum OnlineTag
    {
        otFlowControl,
        otStatus,
        otData,
        otClient,
        otData2,
        otDataPrepend,
        otDataF1,
        otDataF2,
        otDataF3,
        otControlResult,
        otData3
    }
}
