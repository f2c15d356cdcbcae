/*
 * Integer 2D vector for offsets between drawing points. It converts to and from Point, shifts a
 * Point by itself, and gives a dot product, a rotation through the Point rotation extension, a
 * length, and an angle in whole degrees.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
    internal struct DrawingVector
    {
        public int X;
        public int Y;

        public DrawingVector(int X, int Y)
        {
            this.X = X;
            this.Y = Y;
        }

        public static explicit operator Point(DrawingVector v) => new Point(v.X, v.Y);
        public static explicit operator DrawingVector(Point p) => new DrawingVector(p.X, p.Y);
        /// <summary>
        /// Moves a point by the vector: (10, 10) + (3, -2) gives (13, 8).
        /// </summary>
        public static Point operator +(Point p, DrawingVector v) => new Point(p.X + v.X, p.Y + v.Y);
        public static Point operator -(Point p, DrawingVector v) => new Point(p.X - v.X, p.Y - v.Y);

        /// <returns>Dot product of the 2 vectors</returns>
        public static int operator *(DrawingVector v1, DrawingVector v2) => v1.X * v2.X + v1.Y * v2.Y;

        /// <summary>
        /// Rotates by angle around (0, 0)
        /// </summary>
        public DrawingVector Rotate(int angle) => (DrawingVector)new Point(X, Y).Rotated(angle);

        public double Length()
        {
            // Euclidean length as a double; the vector (3, 4) has length 5.
            return Math.Sqrt(Math.Pow(X, 2) + Math.Pow(Y, 2));
        }

        /// <returns>angle in degrees</returns>
        public int AngleFrom(DrawingVector axis) => (int)(Math.Acos(this * axis / (this.Length() * axis.Length())) * 180 / Math.PI);
    }
}
