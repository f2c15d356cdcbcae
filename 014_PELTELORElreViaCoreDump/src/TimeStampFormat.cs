namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// The format byte written before the time stamp of each device log entry of a dump (the
	/// runtime's log time formats); nothing reads the entries back from the dump.
	/// </summary>
	internal enum TimeStampFormat : byte
	{
		TIMEFORMAT_NONE = 0,
		TIMEFORMAT_UTC = 1,
		TIMEFORMAT_UTC_MS = 2,
		TIMEFORMAT_100NS = 3,
		TIMEFORMAT_RTOS = 4,
	}
}
