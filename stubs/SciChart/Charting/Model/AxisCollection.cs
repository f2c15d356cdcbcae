// Stand-in for SciChart.Charting.Model.AxisCollection (the SciChart chart library).
using System.Collections.ObjectModel;
using SciChart.Charting.Visuals.Axes;

namespace SciChart.Charting.Model
{
    public class AxisCollection : ObservableCollection<IAxis>
    {
    }
}
