// Stand-in for the platform's CAM library: what a tappet does when the master passes it backwards.
namespace PELTELOR.ElreVia.Core
{
    public interface INegativePass
    {
        CAMTappetActionType ActionType { get; }
    }
}
