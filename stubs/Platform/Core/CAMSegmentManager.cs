// Stand-in for the platform's CAM library: the manager of the segment kinds; the polynomial of fifth order is the only kind here.
namespace PELTELOR.ElreVia.Core
{
    public class CAMSegmentManager : ICAMSegmentManager
    {
    }
}
