// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    public enum EGraphType
    {
        None,
        Dots,
        Cross,
        LineAndLine,
        DotAndLine,
        CrossAndLine,
        LineAndStep,
        DotAndStep,
        CrossAndStep,
        Unchanged,
        Lines,
        Density,
        BrushLines,
        Steps,
        Rectangles,
        BrushSteps,
        Histogram
    }
}
