// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Platform.Online2
{
    public enum OnlineInstrumentationType
    {
        LastStatusState,
        LastStatusCallback
    }
}
