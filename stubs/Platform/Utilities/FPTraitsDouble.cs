// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public class FPTraitsDouble
    {
        public static IFPTraits<double> Inst { get; set; }
    }
}
