// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class AxisScaleConfig
    {
        public AxisScaleConfig()
        {
        }
        public PELTELOR.ElreVia.Utilities.PenConfig penGrid { get; set; }

        public bool bGrid { get; set; }

        public double dTickMarkLength { get; set; }

        public PELTELOR.ElreVia.Utilities.PenConfig pen { get; set; }
    }
}
