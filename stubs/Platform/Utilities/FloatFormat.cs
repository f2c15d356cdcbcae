// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class FloatFormat
    {
        public static string FixedAbs<T>(object inst, PELTELOR.ElreVia.Utilities.IFormatTraits instance, double dT, int iAbsDigitPos)
        {
            throw new System.NotImplementedException();
        }

        public static string Free(PELTELOR.ElreVia.Utilities.IFPTraits<object> traits, PELTELOR.ElreVia.Utilities.IFormatTraits instance, object dT)
        {
            throw new System.NotImplementedException();
        }
    }
}
