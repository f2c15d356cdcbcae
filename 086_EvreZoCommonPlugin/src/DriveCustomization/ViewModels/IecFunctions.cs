/*
 * Static wrappers that expose upper-case IEC-style function names over System.Math, returning the
 * Math result directly, so expressions using these names can be evaluated as ordinary double or
 * int arithmetic.
 */
using System;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
	public class IecFunctions
	{
		public static double ABS(double a)
		{
			return Math.Abs(a);
		}

		public static double ASIN(double a)
		{
			return Math.Asin(a);
		}

		public static double ACOS(double a)
		{
			return Math.Acos(a);
		}

		public static double ATAN(double a)
		{
			return Math.Atan(a);
		}

		public static double COS(double a)
		{
			return Math.Cos(a);
		}

		public static double EXP(double a)
		{
			return Math.Exp(a);
		}

		public static double EXPT(double a, double b)
		{
			return Math.Pow(a, b);
		}

		/// <summary>
		/// Keeps only the remainder from Math.DivRem, which takes the dividend's sign: MOD(-7, 3)
		/// gives -1. A zero divisor throws DivideByZeroException.
		/// </summary>
		public static int MOD(int a, int b)
		{
			int remainder;
			Math.DivRem(a, b, out remainder);
			return remainder;
		}

		/// <summary>
		/// LOG is base 10 and LN is natural log.
		/// </summary>
		public static double LOG(double a)
		{
			return Math.Log10(a);
		}

		public static double LN(double a)
		{
			return Math.Log(a);
		}

		public static double LN(int a)
		{
			return Math.Log(a);
		}

		public static double SIN(double a)
		{
			return Math.Sin(a);
		}

		public static double SQRT(double a)
		{
			return Math.Sqrt(a);
		}

		public static double TAN(double a)
		{
			return Math.Tan(a);
		}

	}
}
