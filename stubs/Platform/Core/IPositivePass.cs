// Stand-in for the platform's CAM library: what a tappet does when the master passes it forwards.
namespace PELTELOR.ElreVia.Core
{
    public interface IPositivePass
    {
        CAMTappetActionType ActionType { get; }
    }
}
