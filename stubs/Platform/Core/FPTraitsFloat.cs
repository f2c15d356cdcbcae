// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core
{
    public class FPTraitsFloat
    {
        public static IFPTraits<float> Inst { get; set; }
    }
}
