using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Which fields of the directory entries a remote listing retrieves (flags; the members beyond
	/// None are not known from the callers).
	/// </summary>
	[Flags]
	public enum SvnDirEntryItems
	{
		None = 0,
	}
}
