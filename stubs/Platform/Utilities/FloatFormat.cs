// Stand-in for the platform (declared from what its callers use): a value with the decimal places
// that its absolute digit position asks for (position -2: two places), or in its shortest form.
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.Utilities
{
    public class FloatFormat
    {
        public static string FixedAbs<T>(object inst, IFormatTraits instance, double dT, int iAbsDigitPos)
        {
            return dT.ToString("F" + Math.Min(Math.Max(0, -iAbsDigitPos), 15), CultureInfo.InvariantCulture);
        }

        public static string Free<T>(IFPTraits<T> traits, IFormatTraits instance, T dT)
        {
            return Convert.ToString(dT, CultureInfo.InvariantCulture);
        }
    }
}
