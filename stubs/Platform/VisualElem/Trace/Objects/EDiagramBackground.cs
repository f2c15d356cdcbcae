// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
    public enum EDiagramBackground
    {
        Undefined,
        HtmlColor,
        Invisible,
        StyleColor,
        DRAW,
        DO_NOT_DRAW
    }
}
