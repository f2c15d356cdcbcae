// Stand-in for the platform's plot library: an axis placed at a position with a length; it maps
// values of its range to positions on the screen and back (an X axis runs to the right, a Y axis
// upwards).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FPlot
{
    public class PlotAxis : IDisposable
    {
        private Interval _range = new Interval(0.0, 1.0);

        public PlotAxis(PlotAxisConfig config, Vector2 pos, double dLength, IDisplayDriver driver)
        {
            ConfigOfAxis = config;
            Pos = pos ?? new Vector2();
            Length = (int)dLength;
        }

        internal PlotAxisConfig ConfigOfAxis { get; set; }

        public IConfig Config { get { return ConfigOfAxis; } }

        public Vector2 Pos { get; set; }

        public PlotAxisConfig.EType Type { get { return ConfigOfAxis.Type; } }

        public int Length { get; set; }

        public Interval Range { get { return _range; } }

        public bool UseTickMarkFixedDistance { get; private set; }

        public void Dispose()
        {
        }

        public Vector2 AxisToGlobal(double dValue)
        {
            double d = _range.Length == 0.0 ? 0.0 : (dValue - _range.Min) / _range.Length * Length;
            return Type == PlotAxisConfig.EType.T ? new Vector2(Pos.x + d, Pos.y) : new Vector2(Pos.x, Pos.y - d);
        }

        public double GlobalToAxis(Vector2 vGlobal)
        {
            double d = Type == PlotAxisConfig.EType.T ? vGlobal.x - Pos.x : Pos.y - vGlobal.y;
            return Length == 0 ? _range.Min : _range.Min + d / Length * _range.Length;
        }

        public void SetUseTickMarkFixedDistance(bool bUse)
        {
            UseTickMarkFixedDistance = bUse;
        }

        public void SetRange(Interval range)
        {
            _range = range.IsIdentity() ? new Interval(0.0, 1.0) : range;
        }
    }
}
