// Stand-in for the platform's CAM library: a point of a cam with the values the editor may change.
using System;

namespace PELTELOR.ElreVia.Core
{
    [Serializable]
    public class CAMPoint : ICAMPoint2, ICloneable
    {
        public CAMPoint(double x, double y, double v, double a, double j, bool bXEditable, bool bYEditable, bool bVEditable, bool bAEditable, bool bJEditable)
        {
            X = x;
            Y = y;
            V = v;
            A = a;
            J = j;
            IsXEditable = bXEditable;
            IsYEditable = bYEditable;
            IsVEditable = bVEditable;
            IsAEditable = bAEditable;
            IsJEditable = bJEditable;
        }

        public CAMPoint(double x, double y, double v, double a, double j)
            : this(x, y, v, a, j, true, true, true, true, false)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double V { get; set; }
        public double A { get; set; }
        public double J { get; set; }
        public bool IsXEditable { get; set; }
        public bool IsYEditable { get; set; }
        public bool IsVEditable { get; set; }
        public bool IsAEditable { get; set; }
        public bool IsJEditable { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>Points are equal by their values (a stored cam reads its points back as copies).</summary>
        public override bool Equals(object obj)
        {
            ICAMPoint other = obj as ICAMPoint;
            return other != null && other.X == X && other.Y == Y && other.V == V && other.A == A && other.J == J;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode();
        }
    }
}
