// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FPTraitsFloat
    {
        public static PELTELOR.ElreVia.Utilities.IFPTraits<float> Inst { get; set; }
    }
}
