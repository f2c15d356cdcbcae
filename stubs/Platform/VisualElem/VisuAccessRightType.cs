// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public enum VisuAccessRightType
    {
        ReadOnly,
        Operable,
        Unlocked,
        AR_NO_ACCESS
    }
}
