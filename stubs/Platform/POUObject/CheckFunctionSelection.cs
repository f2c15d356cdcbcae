// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.POUObject
{
    public enum CheckFunctionSelection
    {
        Range_Signed,
        Range_Unsigned,
        Bounds,
        LRange_Signed,
        LRange_Unsigned,
        Pointer,
        DivReal64,
        DivReal32,
        DivInt64,
        DivInt32,
        CheckBounds,
        CheckDivDInt,
        CheckDivLInt,
        CheckDivReal,
        CheckDivLReal,
        CheckPointer,
        CheckRangeSigned,
        CheckRangeUnsigned,
        CheckLRangeSigned,
        CheckLRangeUnsigned
    }
}
