// Stand-in for SciChart.Charting.Model.DataSeries.IXyDataSeries<TX, TY> (the SciChart chart library).
using System.Collections.Generic;

namespace SciChart.Charting.Model.DataSeries
{
    public interface IXyDataSeries<TX, TY> : IDataSeries
    {
        new IList<TX> XValues { get; }
        new IList<TY> YValues { get; }
        void Append(TX x, TY y);
    }
}
