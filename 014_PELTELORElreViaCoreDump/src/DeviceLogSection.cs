namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// The device log entries kept in the dump (written by DeviceLogSectionCreator); nothing reads
	/// them back from the dump.
	/// </summary>
	internal class DeviceLogSection : CoreDumpSection
	{
		internal DeviceLogSection(SwappingBinaryReader binReader, TocEntryFlags flags, uint offset, uint size)
			: base(binReader, flags, offset, size)
		{
		}
	}
}
