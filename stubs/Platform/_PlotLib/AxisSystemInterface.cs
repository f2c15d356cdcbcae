// Stand-in for the platform's plot library (PELTELOR.ElreVia._PlotLib.AxisSystemInterface): one
// axis system of a plot, holding its configuration.
namespace PELTELOR.ElreVia._PlotLib
{
    public class AxisSystemInterface
    {
        private readonly AxisSystemConfigClass _config = new AxisSystemConfigClass();

        public AxisSystemConfigClass GetProperties()
        {
            return _config;
        }
    }
}
