// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public enum GradientLookType
    {
        Linear,
        SymmetricLinear,
        Radial,
        Round,
        Taffite
    }
}
