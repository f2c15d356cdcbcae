// The drive scope's viewport manager: the chart library's default one.
using SciChart.Charting.ViewportManagers;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    public class CustomViewPortManager : DefaultViewportManager
    {
    }
}
