/*
 * Time resolution of a trace, milliseconds or microseconds, stored in one byte.
 */
namespace PELTELOR.ElreVia.Trace.Configuration
{
	public enum Resolution : byte
	{
		MilliSeconds = 0,
		MicroSeconds = 1,
	}
}
