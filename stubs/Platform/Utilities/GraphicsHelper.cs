// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace PELTELOR.ElreVia.Utilities
{
    public class GraphicsHelper
    {
        public static Icon IconFromBitmap(Bitmap bmp)
        {
            throw new NotImplementedException();
        }

        public static bool IsWellformedIcon(Stream stream)
        {
            throw new NotImplementedException();
        }

        public static Icon ScaleIcon(Icon icon, int arg1)
        {
            throw new NotImplementedException();
        }
        /// <summary>Draws the outline of a rectangle with corners rounded by a radius.</summary>
        public static void DrawRoundRectangle(Graphics g, Pen pen, Rectangle r, int nRadius)
        {
            using (GraphicsPath path = RoundRectangle(r, nRadius))
                g.DrawPath(pen, path);
        }

        /// <summary>Fills a rectangle with corners rounded by a radius.</summary>
        public static void FillRoundRectangle(Graphics g, Brush brush, Rectangle r, int nRadius)
        {
            using (GraphicsPath path = RoundRectangle(r, nRadius))
                g.FillPath(brush, path);
        }

        private static GraphicsPath RoundRectangle(Rectangle r, int nRadius)
        {
            int d = Math.Max(1, Math.Min(2 * nRadius, Math.Min(r.Width, r.Height)));
            GraphicsPath path = new GraphicsPath();
            path.AddArc(r.Left, r.Top, d, d, 180, 90);
            path.AddArc(r.Right - d, r.Top, d, d, 270, 90);
            path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
            path.AddArc(r.Left, r.Bottom - d, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
