// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCObject
{
    public enum PageArea
    {
        Left,
        Right,
        WithinMarginsWithInputOutput,
        WithinMarginsWithInputOutput2,
        WithinMargins,
        ExceedingLeftMargin,
        ExceedingRightMargin,
        MarginLeft,
        MarginRight,
        MarginLeftCandidate,
        MarginRightCandidate,
        InputsInMargin,
        OutputsInMargin,
        None,
        Page,
        LeftMargin,
        RightMargin,
        LeftMarginCutThrough,
        RightMarginCutThrough,
        LeftOutside,
        RightOutside,
        Main,
        Dangling,
        Comment,
        Value
    }
}
