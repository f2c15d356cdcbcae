// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.VisualArea
{
    public enum CursorState
    {
        Modify,
        Edit,
        Hook,
        Outside,
        Over,
        None
    }
}
