// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public enum VisualTargetType
    {
        Real,
        TargetNone,
        TargetConditionalOnly,
        Unknown
    }
}
