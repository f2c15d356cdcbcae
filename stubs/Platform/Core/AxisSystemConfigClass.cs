// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AxisSystemConfigClass
    {
        public object pPosition { get; set; }

        public int nPaintArrow { get; set; }

        public object pDirection { get; set; }
    }
}
