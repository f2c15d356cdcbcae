/*
 * Qualifier codes for DNP3 requests: Dnp3Qualifier holds the range, all and count choices with
 * localized labels, and Dnp3QualifierDD splits range and count into 8-bit and 16-bit forms.
 */
using CodeBase.DeviceBinding;
using CodeBase.Grid;
using Dnp3.Common;

namespace Dnp3.Client.Bindings
{
	
	public enum Dnp3Qualifier
	{
		[DescriptionLocalized(typeof(Strings), "Dnp3Qualifier_Range")]
		Range = 0,
		[DescriptionLocalized(typeof(Strings), "Dnp3Qualifier_All")]
		All = 6,
		[DescriptionLocalized(typeof(Strings), "Dnp3Qualifier_Count")]
		Count = 7
	}

	public enum Dnp3QualifierDD
	{
		Range8Bits = 0,
		Range16Bits = 1,
		All = 6,
		Count8Bits =7,
		Count16Bits = 8
	}
}
