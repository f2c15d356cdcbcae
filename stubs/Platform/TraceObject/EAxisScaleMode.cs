// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public enum EAxisScaleMode
    {
        Auto,
        Length,
        FixedMinMax,
        Dynamic,
        Range,
        MinMax,
        EASM_Dynamic,
        EASM_FixedRange,
        EASM_FixedRangeInterpolated,
        Shift,
        Fixed,
        FixedLength,
        FixScale,
        AutoScroll,
        FixRange,
        AutoAdapt,
        MODE_FIX,
        MODE_AUTO,
        MODE_SAFE,
        All,
        AutoFit,
        ZoomRect,
        Fix,
        MoveLeft,
        AutoAdjust,
        FixedWithFixedRange
    }
}
