// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.TraceObject
{
    public interface IAxisSettings2 : IAxisSettings
    {
        int TickMarkFixedSubdivisions { get; set; }

        double TickMarkFixedDistance { get; set; }

        bool TickMarkFixedSpacing { get; set; }
    }
}
