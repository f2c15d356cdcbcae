// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public enum ScaleType
    {
        Standard,
        Scrollable,
        Anisotropic,
        Fixed,
        Isotropic,
        FixedAspectRatio,
        FixedSize,
        Unknown,
        SeparateScaling,
        e_RelativeToStart,
        e_Proportional
    }
}
