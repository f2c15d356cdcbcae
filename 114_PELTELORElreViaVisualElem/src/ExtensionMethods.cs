using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PELTELOR.ElreVia.VisualElem
{
    internal static class ExtensionMethods
    {    
        /// <summary>
        /// Like Graphics.RotateTransform, but it is evaluated immediately instead of waiting for the next graphics method executed.
        /// </summary>
        /// <param name="angle">Angle of the rotation</param>
        internal static void RotateAtTransform(this Graphics g, float angle, PointF point)
        {
            // Reading Transform returns a copy of the matrix. Without setting it back, the
            // rotation would not take effect.
            var matrix = g.Transform;
            matrix.RotateAt(angle, point);
            g.Transform = matrix;
        }

        /// <summary>
        /// Same as RotatedAt(point, angle, (0, 0))
        /// </summary>
        internal static Point Rotated(this Point p, float angle) => RotatedAt(p, angle, new PointF(0, 0));

        /// <summary>
        /// The result is rounded to whole pixels by TransformPoints, so repeated rotations
        /// accumulate error.
        /// </summary>
        internal static Point RotatedAt(this Point p, float angle, PointF point)
        {
            var matrix = new Matrix();
            matrix.RotateAt(angle, point);
            var xformedPoints = new Point[] { p };
            matrix.TransformPoints(xformedPoints);
            return xformedPoints[0];
        }

        internal static DrawingVector Subtract(this Point p, Point point) => new DrawingVector(p.X - point.X, p.Y - point.Y);

        /// <summary>
        /// True for an empty array. Note that Rectangle.Contains excludes the right and bottom
        /// edges.
        /// </summary>
        internal static bool Contains(this Rectangle rect, Point[] points)
        {
            foreach (var point in points)
                if (!rect.Contains(point))
                    return false;
            return true;
        }
    }
}
