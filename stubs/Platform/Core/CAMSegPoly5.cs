// Stand-in for the platform's CAM library: a segment that is a polynomial of fifth order, meeting the position, velocity and
// acceleration of both its points.
using System;

namespace PELTELOR.ElreVia.Core
{
    [Serializable]
    public class CAMSegPoly5 : ICAMSegment2, ICloneable
    {
        const int EXTREME_SAMPLES = 64;
        readonly double[] _c = new double[6];

        public CAMSegPoly5(ICAMPoint startPoint, ICAMPoint endPoint)
        {
            SetPoints(startPoint, endPoint);
        }

        public ICAMPoint StartPoint { get; private set; }
        public ICAMPoint EndPoint { get; private set; }
        public CAMSegmentType Type { get { return CAMSegmentType.POLY5; } }
        public bool DeterminesJ { get { return false; } }
        public bool DeterminesA { get { return false; } }
        public bool DeterminesV { get { return false; } }
        public bool DeterminesY { get { return false; } }

        public bool SetPoints(ICAMPoint startPoint, ICAMPoint endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
            double h = endPoint.X - startPoint.X;
            if (!(h > 0))
            {
                Array.Clear(_c, 0, _c.Length);
                _c[0] = startPoint.Y;
                return false;
            }
            double dy = endPoint.Y - startPoint.Y, v0 = startPoint.V, v1 = endPoint.V, a0 = startPoint.A, a1 = endPoint.A;
            _c[0] = startPoint.Y;
            _c[1] = v0;
            _c[2] = a0 / 2;
            _c[3] = (20 * dy - (8 * v1 + 12 * v0) * h - (3 * a0 - a1) * h * h) / (2 * Math.Pow(h, 3));
            _c[4] = (-30 * dy + (14 * v1 + 16 * v0) * h + (3 * a0 - 2 * a1) * h * h) / (2 * Math.Pow(h, 4));
            _c[5] = (12 * dy - 6 * (v1 + v0) * h - (a0 - a1) * h * h) / (2 * Math.Pow(h, 5));
            return true;
        }

        public bool IsInside(double x)
        {
            return StartPoint.X <= x && x <= EndPoint.X;
        }

        public double GetY(double x)
        {
            double t = x - StartPoint.X;
            return _c[0] + t * (_c[1] + t * (_c[2] + t * (_c[3] + t * (_c[4] + t * _c[5]))));
        }

        public double GetV(double x)
        {
            double t = x - StartPoint.X;
            return _c[1] + t * (2 * _c[2] + t * (3 * _c[3] + t * (4 * _c[4] + t * 5 * _c[5])));
        }

        public double GetA(double x)
        {
            double t = x - StartPoint.X;
            return 2 * _c[2] + t * (6 * _c[3] + t * (12 * _c[4] + t * 20 * _c[5]));
        }

        public double GetJ(double x)
        {
            double t = x - StartPoint.X;
            return 6 * _c[3] + t * (24 * _c[4] + t * 60 * _c[5]);
        }

        public double MinV { get { return Extreme(GetV, Math.Min); } }
        public double MaxV { get { return Extreme(GetV, Math.Max); } }
        public double MinA { get { return Extreme(GetA, Math.Min); } }
        public double MaxA { get { return Extreme(GetA, Math.Max); } }
        public double MinJ { get { return Extreme(GetJ, Math.Min); } }
        public double MaxJ { get { return Extreme(GetJ, Math.Max); } }

        /// <summary>The extreme of the values at equidistant master positions, both ends included.</summary>
        double Extreme(Func<double, double> value, Func<double, double, double> pick)
        {
            double result = value(StartPoint.X);
            for (int i = 1; i <= EXTREME_SAMPLES; i++)
                result = pick(result, value(StartPoint.X + (EndPoint.X - StartPoint.X) * i / EXTREME_SAMPLES));
            return result;
        }

        public object Clone()
        {
            return new CAMSegPoly5(StartPoint, EndPoint);
        }
    }
}
