// Stand-in for the platform's CAM library: what a tappet does when the master passes it.
namespace PELTELOR.ElreVia.Core
{
    public enum CAMTappetActionType
    {
        NO_ACTION,
        SWITCH_ON,
        SWITCH_OFF,
        SWITCH_VIA_SIGNAL
    }
}
