// Stand-in for SciChart.Charting.Model.ChartSeries.LineRenderableSeriesViewModel (the SciChart
// chart library): the view model of a line series, with property change notification.
using System.ComponentModel;
using System.Windows.Media;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Data.Numerics;

namespace SciChart.Charting.Model.ChartSeries
{
    public class LineRenderableSeriesViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setters here never raise PropertyChanged, unlike SciChart, whose series view model
        /// properties notify on change.
        /// </summary>
        public IDataSeries DataSeries { get; set; }
        public BasePointMarker PointMarker { get; set; }
        public string YAxisId { get; set; }
        public ResamplingMode ResamplingMode { get; set; }
        public bool IsVisible { get; set; } = true;
        public int StrokeThickness { get; set; } = 1;
        public Color Stroke { get; set; }
        public LineDrawMode DrawNaNAs { get; set; }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
