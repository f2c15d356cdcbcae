// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.Utilities
{
    public class PlotConfig
    {
        public PlotConfig(IPlotData m_ds, PenConfig arg1, object lt, object pt, WarningLimit arg4, WarningLimit arg5, object arg6)
        {
        }
        public class EPointType
        {
        }
        public class ELineType
        {
        }
    }
}
