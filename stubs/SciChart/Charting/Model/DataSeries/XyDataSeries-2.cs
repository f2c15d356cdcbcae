// Stand-in for SciChart.Charting.Model.DataSeries.XyDataSeries<TX, TY> (the SciChart chart library):
// x and y values; with a FIFO capacity the oldest points go when more are appended.
using System.Collections;
using System.Collections.Generic;

namespace SciChart.Charting.Model.DataSeries
{
    public class XyDataSeries<TX, TY> : IXyDataSeries<TX, TY>
    {
        private readonly List<TX> xValues;
        private readonly List<TY> yValues;

        public XyDataSeries(int seriesCapacity)
        {
            xValues = new List<TX>(seriesCapacity);
            yValues = new List<TY>(seriesCapacity);
        }

        public string SeriesName { get; set; }
        public int? FifoCapacity { get; set; }
        public IList<TX> XValues => xValues;
        public IList<TY> YValues => yValues;
        IList IDataSeries.XValues => xValues;
        IList IDataSeries.YValues => yValues;
        public bool HasValues => xValues.Count > 0;

        /// <summary>
        /// Unlike SciChart's Append, which raises DataSeriesChanged, this one raises no event, so
        /// nothing hears of added or trimmed points.
        /// </summary>
        public void Append(TX x, TY y)
        {
            xValues.Add(x);
            yValues.Add(y);
            int excess = FifoCapacity.GetValueOrDefault() > 0 ? xValues.Count - FifoCapacity.Value : 0;
            if (excess > 0)
            {
                xValues.RemoveRange(0, excess);
                yValues.RemoveRange(0, excess);
            }
        }

        public void Clear()
        {
            xValues.Clear();
            yValues.Clear();
        }
    }
}
