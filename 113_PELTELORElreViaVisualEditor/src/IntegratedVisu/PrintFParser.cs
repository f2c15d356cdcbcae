/*
 * Printf parsing enums: a size modifier and combinable flag bits; for example 0x11 is Left2Right
 * plus ZeroPadding.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
	internal enum PrintFShortLongIndicator
	{
		None,
		Short,
		Long
	}

	[Flags]
	internal enum PrintFFlags
	{
		None				= 0,
		Left2Right			= 0x00000001,
		Alternate			= 0x00000002,
		PositiveSign		= 0x00000004,
		PositiveSpace		= 0x00000008,
		ZeroPadding			= 0x00000010,
		GroupThousands		= 0x00000020
	}
}
