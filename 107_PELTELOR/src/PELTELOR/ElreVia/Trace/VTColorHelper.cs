/*
 * Scales the brightness of a System.Drawing color. The sRGB components are linearised and
 * converted to a luma-plus-two-chroma form. The luma is multiplied and capped at 1, and the result
 * is converted back and clamped to 0..255. The two structs only carry the intermediate values
 * between these steps.
 */
using System;
using System.Diagnostics;
using System.Drawing;


namespace PELTELOR.ElreVia.Trace
{
	//https://en.wikipedia.org/wiki/Grayscale
	//https://en.wikipedia.org/wiki/SRGB
	//https://en.wikipedia.org/wiki/YUV

	[DebuggerDisplay( "({y}, {u}, {v}" )]
	internal struct ColYUV
	{

		public double y;
		public double u;
		public double v;

		public ColYUV( double y_, double u_, double v_ )
		{
			this.y = y_;
			this.u = u_;
			this.v = v_;
		}
	}/*ColYUV*/

	[DebuggerDisplay( "({r}, {g}, {b}" )]
	internal struct ColRGBLin
	{
		public double r;
		public double g;
		public double b;
		public ColRGBLin( double r_, double g_, double b_ )
		{
			this.r = r_;
			this.g = g_;
			this.b = b_;
		}
	}/*ColRGBLin*/

	internal static class ColH
	{
		private const double dThresholdLinear = 0.0031308;
		private const double dThresholdSRGB   = 0.04045;
		private const double dA               = 0.055;
		private const double dF               = 12.92;
		private const double dExp             = 2.4;

		public static Color ChangeLuminance( Color col, double dFactor )
		{
			// A factor of 1 keeps the color, below 1 darkens it and above 1 brightens it up to
			// full luma, so white cannot get any brighter.
			if( dFactor < 0 )
				throw new ArgumentException( "Negative factor" );

			ColYUV yuv = FromRGBToYUV( FromSRGBToLin( col ) );

			return FromLinToSRGB( FromYUVToRGB( new ColYUV( Math.Min( 1D, yuv.y * dFactor ), yuv.u, yuv.v ) ) );
		}

		public static ColYUV FromRGBToYUV( ColRGBLin col )
		{
			// Weighted luma, then the blue and red differences from it, each scaled.
			double y = 0.299 * col.r + 0.587 * col.g + 0.114 * col.b;
			double u = (col.b - y) * 0.493;
			double v = (col.r - y) * 0.877;
			return new ColYUV( y, u, v );
		}

		public static ColRGBLin FromYUVToRGB( ColYUV col )
		{
			double b = col.y + col.u / 0.493;
			double r = col.y + col.v / 0.877;
			// Green is solved from the luma sum: (y - 0.299 r - 0.114 b) / 0.587 gives the factors
			// 1.700, 0.509 and 0.194.
			double g = 1.700 * col.y - 0.509 * r - 0.194 * b;
			return new ColRGBLin( r, g, b );
		}

		private static ColRGBLin FromSRGBToLin( Color col )
		{
			return new ColRGBLin( FromSRGBToLinComp( col.R / 255D ), FromSRGBToLinComp( col.G / 255D ), FromSRGBToLinComp( col.B / 255D ) );
		}

		private static Color FromLinToSRGB( ColRGBLin col )
		{
			// Each channel is clamped before scaling because the conversion back can yield values
			// outside 0..1, which Color.FromArgb would reject once scaled to bytes.
			return Color.FromArgb(
				(int)(Math.Round( 255D * Clamp( FromLinearToSRGB( col.r ) ) )),
				(int)(Math.Round( 255D * Clamp( FromLinearToSRGB( col.g ) ) )),
				(int)(Math.Round( 255D * Clamp( FromLinearToSRGB( col.b ) ) )) );
		}

		static private double Clamp( double d )
		{
			return Math.Max( 0D, Math.Min( 1D, d ) );
		}

		private static double FromSRGBToLinComp( double dCSRGB )
		{
			if( dCSRGB <= dThresholdSRGB )
				return dCSRGB / dF;
			// sRGB decoding: e.g. 0.5 becomes ((0.5 + 0.055) / 1.055)^2.4 ≈ 0.214, while values up
			// to 0.04045 are only divided by 12.92.
			return Math.Pow( (dCSRGB + dA) / (1D + dA), dExp );
		}

		private static double FromLinearToSRGB( double dCLinear )
		{
			if( dCLinear <= dThresholdLinear )
				return dF * dCLinear;
			return (1D + dA) * Math.Pow( dCLinear, 1D / dExp ) - dA;
		}

	}/*ColH*/

}
