// Stand-in for the platform's CAM library: the kinds of cam segments.
namespace PELTELOR.ElreVia.Core
{
    public enum CAMSegmentType
    {
        POLY5,
        LINEAR
    }
}
