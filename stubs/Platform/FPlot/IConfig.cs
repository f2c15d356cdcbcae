// Stand-in for the platform's plot library: what an axis or plot was configured with (the caller's
// tag and how values are written).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
    public interface IConfig
    {
        object tag { get; }

        TValueToStr tValueToStr { get; }
    }
}
