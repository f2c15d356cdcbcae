// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class PlotConfig
    {
        public PlotConfig(PELTELOR.ElreVia.Controls.IPlotData m_ds, PELTELOR.ElreVia.Utilities.PenConfig arg1, object lt, object pt, PELTELOR.ElreVia.Utilities.WarningLimit arg4, PELTELOR.ElreVia.Utilities.WarningLimit arg5, object arg6)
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
