using System;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Maps rectangles from a source area into a destination area with one scale factor for both
    /// axes, so aspect ratio is kept.
    /// </summary>
    internal class Transform
    {
		private float m_d;

		private System.Drawing.PointF m_p;

		/// <summary>
		/// Create a new uniform scale and shift of the rectangle "rSrc" to the
		/// rectangle "rDst".
		/// </summary>
		public Transform(System.Drawing.Rectangle rSrc, System.Drawing.Rectangle rDst)
		{
			// The smaller ratio fits the whole source inside the destination. Example: source
			// 640x480 to destination 320x320 gives min(0.5, 0.667) = 0.5. A source with zero width
			// or height yields infinity or NaN.
			m_d = Math.Min((float)rDst.Width / rSrc.Width, (float)rDst.Height / rSrc.Height);
			// Offset chosen so the source origin lands on the destination origin.
			m_p = new System.Drawing.PointF(rDst.X - m_d * rSrc.X, rDst.Y - m_d * rSrc.Y);
		}

		/// <summary>
		/// Apply this transformation to a rectangle.
		/// </summary>
		public System.Drawing.Rectangle Apply(System.Drawing.Rectangle r)
		{
			// Each coordinate is rounded on its own, so adjacent rectangles may gain or lose a
			// pixel between them after scaling.
			return new System.Drawing.Rectangle((int)Math.Round(r.X * m_d + m_p.X), 
                                                (int)Math.Round(r.Y * m_d + m_p.Y), 
                                                (int)Math.Round(r.Width * m_d), 
                                                (int)Math.Round(r.Height * m_d));
		}
    }
}
