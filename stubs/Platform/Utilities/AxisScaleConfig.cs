// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public class AxisScaleConfig
    {
        public AxisScaleConfig()
        {
        }
        public PenConfig penGrid { get; set; }

        public bool bGrid { get; set; }

        public double dTickMarkLength { get; set; }

        public PenConfig pen { get; set; }
    }
}
