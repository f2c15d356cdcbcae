// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class FloatFormat
    {
        public static string FixedAbs<T>(object inst, IFormatTraits instance, double dT, int iAbsDigitPos)
        {
            throw new NotImplementedException();
        }

        public static string Free<T>(IFPTraits<T> traits, IFormatTraits instance, T dT)
        {
            throw new NotImplementedException();
        }
    }
}
