// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CAMSegPoly5
    {
        public CAMSegPoly5(object cpLeft, object cp)
        {
        }
    }
}
