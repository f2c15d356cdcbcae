namespace PELTELOR.ElreVia.POUObject
{
	/// <summary>
	/// The kinds of implicit check functions. The wizard names them after the functions it
	/// creates, the relationship checker after the checks; both names of a kind are one value.
	/// </summary>
	public enum CheckFunctionSelection
	{
		CheckBounds,
		CheckDivDInt,
		CheckDivLInt,
		CheckDivReal,
		CheckDivLReal,
		CheckPointer,
		CheckRangeSigned,
		CheckRangeUnsigned,
		CheckLRangeSigned,
		CheckLRangeUnsigned,

		Bounds = CheckBounds,
		DivInt32 = CheckDivDInt,
		DivInt64 = CheckDivLInt,
		DivReal32 = CheckDivReal,
		DivReal64 = CheckDivLReal,
		Pointer = CheckPointer,
		Range_Signed = CheckRangeSigned,
		Range_Unsigned = CheckRangeUnsigned,
		LRange_Signed = CheckLRangeSigned,
		LRange_Unsigned = CheckLRangeUnsigned
	}
}
