// Stand-in for SciChart.Charting.Model.DataSeries.IDataSeries (the SciChart chart library).
using System.Collections;

namespace SciChart.Charting.Model.DataSeries
{
    public interface IDataSeries
    {
        string SeriesName { get; set; }
        int? FifoCapacity { get; set; }
        IList XValues { get; }
        IList YValues { get; }
        bool HasValues { get; }
        void Clear();
    }
}
